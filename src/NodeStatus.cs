/*
 * States a tree node can be in: expanded, collapsed or leaf.
 */
namespace Forguncy.CustomMenu;

public enum NodeStatus
{
    Expanded,
    Collapsed,
    leaf,
}

/*
 * Choices for query result scope: parent, children, both, or only the node.
 */
namespace Forguncy.CustomMenu;

public enum QueryResultMode
{
    ToParent,
    ToChildren,
    ToBoth,
    OnlyQueryNode
}

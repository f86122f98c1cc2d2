/*
 * Chooses fixed or dynamic levels for a tree binding, which decides the checks that
 * BindingTreeLevelViewModel runs.
 */
namespace Forguncy.CustomMenu
{
    public enum TreeBindingMode
    {
        FixLevelMode,
        DynamicLevelMode
    }
}

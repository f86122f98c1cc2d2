/*
 * Menu layout directions with resource-keyed display texts, plus a separate two-member binding
 * mode enum.
 */
namespace Forguncy.CustomMenu
{
    public enum MenuOrientation
    {
        [ResourcesDescription(nameof(Forguncy.CustomMenu.Properties.Resources.MenuCellType_Orientation_Horizontal))]
        Horizontal,
        [ResourcesDescription(nameof(Forguncy.CustomMenu.Properties.Resources.MenuCellType_Orientation_Vertical))]
        Vertical
    }

    /// <summary>
    /// Has the same member names as TreeBindingMode but is a distinct type, so values do not
    /// convert between the two implicitly.
    /// </summary>
    public enum BindingTreeMode
    {
        FixLevelMode,
        DynamicLevelMode
    }
}

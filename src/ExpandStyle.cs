/*
 * Two expand choices for menus. Each member's display text comes from the resource named in its
 * ResourcesDescription attribute.
 */
namespace Forguncy.CustomMenu
{
    public enum ExpandStyle
    {
        [ResourcesDescription(nameof(Forguncy.CustomMenu.Properties.Resources.ExpandStyle_OpenAll))]
        OpenAll,
        [ResourcesDescription(nameof(Forguncy.CustomMenu.Properties.Resources.ExpandStyle_CloseAll))]
        CloseAll
    }
}

/*
 * Expand choices for trees. Between open-all and close-all it adds expanding up to a specified
 * level, and it reuses the open-all and close-all resource texts that ExpandStyle uses.
 */
namespace Forguncy.CustomMenu
{
    public enum ExpandStyleOfTree
    {
        [ResourcesDescription(nameof(Forguncy.CustomMenu.Properties.Resources.ExpandStyle_OpenAll))]
        OpenAll,
        [ResourcesDescription(nameof(Forguncy.CustomMenu.Properties.Resources.ExpandStyle_ExpandSpecifiedLevel))]
        ExpandSpecifiedLevel,
        [ResourcesDescription(nameof(Forguncy.CustomMenu.Properties.Resources.ExpandStyle_CloseAll))]
        CloseAll
    }
}

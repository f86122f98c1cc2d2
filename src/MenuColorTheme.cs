/*
 * Colour themes offered for a menu. Each member is shown with the text of the resource named in
 * its ResourcesDescription attribute.
 */
namespace Forguncy.CustomMenu
{
    public enum MenuColorTheme
    {
        [ResourcesDescription(nameof(Forguncy.CustomMenu.Properties.Resources.MenuColorTheme_Gray))]
        Gray,
        [ResourcesDescription(nameof(Forguncy.CustomMenu.Properties.Resources.MenuColorTheme_Blue))]
        Blue,
        [ResourcesDescription(nameof(Forguncy.CustomMenu.Properties.Resources.MenuColorTheme_Dark))]
        Dark
    }
}

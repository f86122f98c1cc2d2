/*
 * Kinds of editor a binding level serves. IconMenu turns off master-related column handling in
 * menu levels.
 */
namespace Forguncy.CustomMenu
{
    public enum EditorKind
    {
        Menu,
        Tree,
        MobileMenu,
        IconMenu
    }
}

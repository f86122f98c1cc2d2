/*
 * Looks up localized strings by key and returns the key itself when no entry exists.
 */
namespace Forguncy.CustomMenu;

public static class MenuResourceHelper
{
    public static string GetString(string name)
    {
        if(string.IsNullOrEmpty(name))
        {
            return name;
        }
        return Properties.Resources.ResourceManager.GetString(name) ?? name;
    }
}

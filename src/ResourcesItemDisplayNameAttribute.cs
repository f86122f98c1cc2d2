/*
 * Resolves item display names from resources by key. A missing key yields null, not the key.
 */
using GrapeCity.Forguncy.Plugin;

namespace Forguncy.CustomMenu;

public class ResourcesItemDisplayNameAttribute:ItemDisplayNameAttribute
{
    public ResourcesItemDisplayNameAttribute(string displayName) : base(displayName)
    {
    }
#nullable enable
    public override string? DisplayName => Properties.Resources.ResourceManager.GetString(base.DisplayName);
}

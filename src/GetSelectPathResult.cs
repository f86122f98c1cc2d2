/*
 * Result object holding a path array under a localized display name.
 */
using GrapeCity.Forguncy.Plugin;

namespace Forguncy.CustomMenu;

public class GetSelectPathResult
{
    [ResourcesDisplayName("NavMenuCellType_PathArray")]
    public object PathArray { get; set; }
}

/*
 * Equality comparer that treats ItemInfo objects as equal when their Value fields are equal. A
 * null Value hashes to 0.
 */
using System.Collections.Generic;
using GrapeCity.Forguncy.Plugin;

namespace Forguncy.CustomMenu;

public class ItemInfoCompare : IEqualityComparer<ItemInfo>
{
    public bool Equals(ItemInfo x, ItemInfo y)
    {
        return object.Equals(x.Value, y.Value);
    }

    public int GetHashCode(ItemInfo obj)
    {
        return obj.Value?.GetHashCode() ?? 0;
    }
}

/*
 * Flattens a menu item tree into searchable entries for the designer's find feature. For each item
 * the iterator yields four entries: name, value, icon path and notification. Each entry sits under
 * a path built by appending the item's text to the parent path, and the iterator then recurses
 * depth-first into the item's sub items with that extended path. Work is lazy, so nothing is
 * produced until the caller enumerates.
 */
using System.Collections.Generic;
using GrapeCity.Forguncy.Plugin;

namespace Forguncy.CustomMenu
{
    public static class EnumPropertyHelper
    {
        public static IEnumerable<FindResultItem> EnumSearchablePropertyFromItemInfo(List<ItemInfo> items, LocationIndicator location)
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    // Saved so the path can be rewound after this item. Without the reset at the
                    // end of the loop, a sibling B that follows A would be located under A's path
                    // instead of beside it.
                    LocationIndicator previousLocation = location;
                    location = location.AppendProperty(item.Text);

                    yield return new FindResultItem()
                    {
                        Location = location.AppendProperty(Properties.Resources.MenuItemsEditor_NameLabel),
                        Value = item?.Text
                    };
                    yield return new FindResultItem()
                    {
                        Location = location.AppendProperty(Properties.Resources.MenuItemsEditor_ValueLabel),
                        Value = item?.Value?.ToString()
                    };
                    yield return new FindResultItem()
                    {
                        Location = location.AppendProperty(Properties.Resources.MenuItemsEditor_IconPathLabel),
                        Value = item?.IconPath
                    };
                    yield return new FindResultItem()
                    {
                        Location = location.AppendProperty(Properties.Resources.MenuItemEditor_Notification),
                        Value = item?.Notification?.ToString()
                    };

                    if (item.SubItems != null)
                    {
                        foreach(var findResultItem in EnumSearchablePropertyFromItemInfo(item.SubItems, location))
                        {
                            yield return findResultItem;
                        }
                    }

                    location = previousLocation;
                }
            }
        }
    }
}

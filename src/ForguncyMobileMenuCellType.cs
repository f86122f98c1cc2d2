/*
 * Defines the mobile menu cell type, which keeps only two menu levels. ConvertItems clears any
 * third-level items in place, and ConvertBindingMenuLevelInfo cuts the binding level chain after
 * its second level. Orientation and DefaultExpandStyle are hidden in the designer, because the
 * mobile layout does not use them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using ServerDesignerCommon.Common;

namespace Forguncy.CustomMenu
{
    [Icon("pack://application:,,,/Forguncy.CustomMenu;component/Resources/Images/pullupmenu.png")]
    [SupportUsingScope((PageScope)42, ListViewScope.None)]
    [Designer("Forguncy.CustomMenu.ForguncyMobileMenuCellTypeDesigner, Forguncy.CustomMenu")]
    [ResourcesCategory("CellType_Category_Navigation")]
    public class ForguncyMobileMenuCellType : ForguncyMenuCellTypeBase
    {
        public override string ToString()
        {
            return Properties.Resources.MobileMenuCellType_DisplayName;
        }

        /// <summary>
        /// For example, a chain of level 0, then 1, then 2 ends at level 1 once level 1's
        /// SubBindingMenuBaseLevelInfo is set to null. A null input, or a chain with only one
        /// level, is returned unchanged.
        /// </summary>
        protected override BindingMenuBaseLevelInfo ConvertBindingMenuLevelInfo(BindingMenuBaseLevelInfo levelInfo)
        {
            var subItems = levelInfo?.SubBindingMenuBaseLevelInfo;
            if (subItems != null)
            {
                subItems.SubBindingMenuBaseLevelInfo = null;
            }
            return levelInfo;
        }

        /// <summary>
        /// Mutates the given list and returns the same instance. Grandchildren are cleared, but
        /// sub-items themselves are kept.
        /// </summary>
        protected override List<ItemInfo> ConvertItems(List<ItemInfo> items)
        {
            items.ForEach(item =>
            {
                item.SubItems?.ForEach(subItem =>
                {
                    subItem.SubItems?.Clear();
                });
            });

            return items;
        }

        public override bool GetDesignerPropertyVisible(string propertyName)
        {
            if (propertyName == nameof(Orientation) || propertyName == nameof(DefaultExpandStyle))
            {
                return false;
            }
            return base.GetDesignerPropertyVisible(propertyName);
        }
    }
}

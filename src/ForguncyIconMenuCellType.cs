/*
 * Defines the icon menu cell type, a single-level horizontal variant of the shared menu cell type.
 * The constructor fixes the orientation, and the two conversion overrides strip every nested level
 * from both bound and static item data. The designer also hides the orientation and expand-style
 * settings, so the horizontal orientation set in the constructor cannot be changed there.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using ServerDesignerCommon.Common;
using CommonUtilities;
using GrapeCity.Forguncy.Commands;
using System.ComponentModel.Design;

namespace Forguncy.CustomMenu
{
    [ResourcesCategory("CellType_Category_Navigation")]
    [Designer("Forguncy.CustomMenu.ForguncyIconMenuCellTypeDesigner, Forguncy.CustomMenu")]
    [SupportUsingScope((PageScope)42)]
    [Icon("pack://application:,,,/Forguncy.CustomMenu;component/Resources/Images/iconmenu.png")]
    public class ForguncyIconMenuCellType : ForguncyMenuCellTypeBase
    {
        public ForguncyIconMenuCellType()
        {
            this.Orientation = MenuOrientation.Horizontal;
        }

        public override string ToString()
        {
            return Properties.Resources.IconMenuCellType_DisplayName;
        }

        protected override BindingMenuBaseLevelInfo ConvertBindingMenuLevelInfo(BindingMenuBaseLevelInfo levelInfo)
        {
            if (levelInfo != null)
            {
                // Dropping the nested binding info leaves only the top level of bound data.
                levelInfo.SubBindingMenuBaseLevelInfo = null;
            }
            return levelInfo;

        }
        protected override List<ItemInfo> ConvertItems(List<ItemInfo> items)
        {
            // Clears each top-level item's children in place and returns the same list instance,
            // so items must not be null.
            items.ForEach(item => { item.SubItems?.Clear(); });
            return items;
        }

        public override bool GetDesignerPropertyVisible(string propertyName)
        {
            if (propertyName == nameof(Orientation) || propertyName == nameof(DefaultExpandStyle))
                return false;
            return base.GetDesignerPropertyVisible(propertyName);
        }
    }
}

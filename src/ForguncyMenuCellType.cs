/*
 * Defines the standard menu cell type, which adds single-expand behaviour and style template
 * support on top of the shared menu base. Selecting a template key wipes the explicit colours of
 * every configured level and of any default level created afterwards. While a template key is set,
 * level styles therefore keep only their font and size settings. Designer visibility of the expand
 * settings depends on orientation and on the single-expand flag.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using ServerDesignerCommon.Common;

namespace Forguncy.CustomMenu
{
    [ResourcesCategory("CellType_Category_Navigation")]
    [Designer("Forguncy.CustomMenu.ForguncyMenuCellTypeDesigner, Forguncy.CustomMenu")]
    [SupportUsingScope((PageScope)21)]
    [ForguncyMenuCellTypeStyleTemplateSupport]
    [Icon("pack://application:,,,/Forguncy.CustomMenu;component/Resources/Images/menu.png")]
    public class ForguncyMenuCellType : ForguncyMenuCellTypeBase, IStyleTemplateSupport
    {
        string _templateKey;
        public ForguncyMenuCellType() { }

        [ResourcesDisplayName("SingleExpand_Description")]
        [ResourcesCategoryHeader("ExpandSetting")]
        [OrderWeight(11)]
        [DefaultValue(false)]
        public bool IsSingleExpand { get; set; }
        [Browsable(false)]
        [DefaultValue(null)]
        public string TemplateKey
        {
            get => _templateKey;
            // Colours are cleared only when the key actually changes. Assigning the same key again
            // leaves any colours set since then intact.
            set
            {
                if (_templateKey != value)
                {
                    _templateKey = value;
                    foreach (var levelStyle in MenuLevelsStyle)
                    {
                        ClearColorOfStyle(levelStyle);
                    }
                }
            }
        }

        protected override LevelStyle GetDefaultMenuLevelStyle()
        {
            var result = base.GetDefaultMenuLevelStyle();

            if (!string.IsNullOrEmpty(TemplateKey))
            {
                // New levels added while a template key is set start with no colours, matching the
                // levels cleared by the setter.
                ClearColorOfStyle(result);
            }

            return result;
        }

        private void ClearColorOfStyle(LevelStyle style)
        {
            style.BackColor = null;
            style.ForeColor = null;
            style.HoverBackColor = null;
            style.HoverForeColor = null;
            style.SelectedBackColor = null;
            style.SelectedForeColor = null;
        }

        public override bool GetDesignerPropertyVisible(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(IsSingleExpand): 
                    return this.Orientation != MenuOrientation.Horizontal;
                // Shown only for a non-horizontal menu without single expand. For example, a
                // vertical menu with IsSingleExpand set to true hides it.
                case nameof(DefaultExpandStyle):
                    if (this.Orientation == MenuOrientation.Horizontal)
                        return false;
                    else
                        return !IsSingleExpand;
                default: return base.GetDesignerPropertyVisible(propertyName);
            }
        }
    }
}

/*
 * Designer-side behaviour for the standard menu cell type. It supplies the items editor, enabling
 * the expand option only for vertical menus without single expand, and picks a preview size from
 * the orientation. It seeds two default level styles when a cell is created. For style template
 * previews, it strips level colours and trims the item tree in place before drawing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;

namespace Forguncy.CustomMenu
{
    internal class ForguncyMenuCellTypeDesigner : ForguncyMenuCellTypeBaseDesigner, IStyleTemplateCustomDrawingSupport
    {
        public ForguncyMenuCellTypeDesigner()
        {
            this.EditorKind = EditorKind.Menu;
        }

        public override EditorSetting GetEditorSetting(PropertyDescriptor property, IBuilderContext builderContext)
        {
            if (property.Name == "Items")
            {
                var cellType = CellType as ForguncyMenuCellType;
                bool showExpand = cellType.Orientation == MenuOrientation.Vertical && !cellType.IsSingleExpand;
                // The flag is passed on to the items editor dialog that this hyperlink command
                // opens.
                return new HyperlinkEditorSetting(new ItemsEditorSettingsCommand(builderContext, this.EditorKind, showExpand));
            }
            return base.GetEditorSetting(property, builderContext);
        }

        public Size GetPreviewSize()
        {
            if (CellType.Orientation == MenuOrientation.Horizontal)
            {
                // Horizontal previews take their height from the first level style and fall back
                // to 45 when there is no level style.
                double? height = CellType.MenuLevelsStyle.FirstOrDefault()?.Height;
                return new Size(250, height ?? 45);
            }
            return new Size(150, 250);
        }

        public FrameworkElement GetStyleTemplateCustomDrawingControl(ICellInfo cellInfo, IDrawingHelper drawingHelper, string displayText)
        {
            if (CellType.MenuLevelsStyle != null)
            {
                foreach (var levelStyle in CellType.MenuLevelsStyle)
                {
                    levelStyle.BackColor = null;
                    levelStyle.ForeColor = null;
                    levelStyle.HoverBackColor = null;
                    levelStyle.HoverForeColor = null;
                    levelStyle.SelectedBackColor = null;
                    levelStyle.SelectedForeColor = null;
                }
            }

            // Horizontal previews keep only the first two top-level items. Vertical previews keep
            // at most nine items, counted across all levels.
            if (CellType.Orientation == MenuOrientation.Horizontal)
            {
                if (CellType.Items.Count > 2)
                {
                    CellType.Items.RemoveRange(2, CellType.Items.Count - 2);
                }
            }
            else
            {
                int count = 9;
                CellType.Items = TakeLimitedItemsWhenPreview(CellType.Items, ref count);
            }

            return GetDrawingControl(cellInfo, drawingHelper);
        }

        /// <summary>
        /// Trims the tree depth-first to at most count items in total. Because count is passed by
        /// ref, every recursion level draws from one shared budget. Each visited item costs one
        /// before its children are trimmed, and the loop stops once the budget reaches zero. The
        /// trimmed children are computed before the item's SubItems is cleared because the
        /// recursion reads that same list. Example with count 3 and items A (children A1, A2, A3)
        /// and B: A leaves 2, A1 leaves 1, A2 leaves 0 and stops, so the result is A with A1 and
        /// A2, and B is dropped.
        /// </summary>
        private static List<ItemInfo> TakeLimitedItemsWhenPreview(List<ItemInfo> itemInfos, ref int count)
        {
            var result = new List<ItemInfo>();
            if (itemInfos == null || itemInfos.Count == 0)
            {
                return result;
            }
            if (count <= 0)
            {
                return result;
            }

            foreach (var item in itemInfos)
            {
                count--;
                var subItems = TakeLimitedItemsWhenPreview(item.SubItems, ref count);
                item.SubItems.Clear();
                subItems.ForEach(item.SubItems.Add);
                result.Add(item);
                if (count <= 0)
                {
                    break;
                }
            }
            return result;
        }

        public override void InitDefaultPropertyValues(IBuilderContext context)
        {
            base.InitDefaultPropertyValues(context);
            // Replaces any inherited level styles with exactly two colourless levels: the first is
            // bold and uses the level-one defaults, the second uses the defaults for deeper
            // levels.
            CellType.MenuLevelsStyle = new List<LevelStyle>();
            CellType.MenuLevelsStyle.Add(new LevelStyle()
            {
                FontSize = ColorHelper.DefaultFontSize_Level1,
                Height = ColorHelper.DefaultHeight_Level1,
                Width = null,
                IconWidth = ColorHelper.DefaultIconWidthOrHeight_Level1,
                IconHeight = ColorHelper.DefaultIconWidthOrHeight_Level1,
                Bold = true
            });
            CellType.MenuLevelsStyle.Add(new LevelStyle()
            {
                FontSize = ColorHelper.DefaultFontSize_GE_Level2,
                Height = ColorHelper.DefaultHeight_GE_Level2,
                Width = null,
                IconWidth = ColorHelper.DefaultIconWidthOrHeight_GE_Level2,
                IconHeight = ColorHelper.DefaultIconWidthOrHeight_GE_Level2,
                Bold = false
            });
        }
    }
}

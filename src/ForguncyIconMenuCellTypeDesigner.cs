/*
 * Provides the designer side of the icon menu cell type: it draws the cell's preview and fills a
 * new cell with default items. The preview sets the items side by side in equal-width columns,
 * each an icon above its text, coloured from the first menu level style. The defaults create five
 * items from resource names and built-in icon paths, mark the first as the default item and add
 * one level style.
 */
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Forguncy.CustomMenu
{
    internal class ForguncyIconMenuCellTypeDesigner : ForguncyMenuCellTypeBaseDesigner
    {
        public ForguncyIconMenuCellTypeDesigner()
        {
            this.EditorKind = EditorKind.IconMenu;
        }
        public override FrameworkElement GetDrawingControl(ICellInfo cellInfo, IDrawingHelper drawingHelper)
        {
            return GetAllItemControls(this.CellType.Items, drawingHelper);
        }
        private Grid GetAllItemControls(List<ItemInfo> items, IDrawingHelper drawingHelper)
        {
            var rootContentGrid = new Grid();
            // One star-sized column per item, so each of five items takes a fifth of the width.
            for (int i = 0; i < items.Count; i++)
            {
                var columnDefinition = new ColumnDefinition()
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                rootContentGrid.ColumnDefinitions.Add(columnDefinition);
            }

            int controlIndex = 0;
            LevelStyle style = null;
            // Only the first level style is used; when there are no styles, null is passed on
            // instead.
            if (this.CellType.MenuLevelsStyle.Count > 0)
            {
                style = this.CellType.MenuLevelsStyle[0];
            }
            foreach (var itemInfo in items)
            {
                var itemContentGrid = new Grid();
                itemContentGrid.RowDefinitions.Add(new RowDefinition()
                {
                    Height = new GridLength(1, GridUnitType.Auto)
                });
                itemContentGrid.RowDefinitions.Add(new RowDefinition()
                {
                    Height = new GridLength(1, GridUnitType.Auto)
                });
                itemContentGrid.VerticalAlignment = VerticalAlignment.Bottom;

                var iconPath = itemInfo.IconPath;
                var isBuiltInIconPath = itemInfo.IsBuiltInIconPath;
                var iconColor = itemInfo.IconColor;
                // The default item is drawn with its selected icon path, path kind and colour
                // instead of the normal ones.
                if (itemInfo.IsDefaultItem)
                {
                    iconPath = itemInfo.SelectedIconPath;
                    isBuiltInIconPath = itemInfo.IsBuiltInSelectedIconPath;
                    iconColor = itemInfo.SelectedIconColor;
                }
                var iconControl = drawingHelper.GetForguncyImageControl(drawingHelper.GetForguncyImageFullFileName(iconPath, isBuiltInIconPath),
                iconColor);

                // A fixed 30 by 30 icon with a margin of 3, aligned to the bottom of its row so it
                // sits directly above the text.
                iconControl.Height = 30;
                iconControl.Width = 30;
                iconControl.Margin = new System.Windows.Thickness(3);
                iconControl.VerticalAlignment = VerticalAlignment.Bottom;
                itemContentGrid.Children.Add(iconControl);
                Grid.SetRow(iconControl, 0);

                var textControl = new TextBlock()
                {
                    Text = itemInfo.Text,
                    VerticalAlignment = VerticalAlignment.Top,
                    TextAlignment = System.Windows.TextAlignment.Center,
                    Padding = new Thickness(0, 2, 0, 5)
                };
                itemContentGrid.Children.Add(textControl);
                Grid.SetRow(textControl, 1);

                // Colours come from the first level style and depend on the item's IsDefaultItem
                // flag; from the cell font, only the size and style flags are copied to the text.
                SetBackgroundForegroundColors(style, itemContentGrid, textControl, drawingHelper, itemInfo.IsDefaultItem);
                drawingHelper.SetFontInfoToControl(textControl, CopyFontInfoToControlOption.Size | CopyFontInfoToControlOption.StyleBoldEtc);
                rootContentGrid.Children.Add(itemContentGrid);
                // controlIndex advances once per item, so each item lands in the column created
                // for it above.
                Grid.SetColumn(itemContentGrid, controlIndex++);
            }

            return rootContentGrid;
        }
        public override void InitDefaultPropertyValues(IBuilderContext context)
        {
            base.InitDefaultPropertyValues(context);
            var iconMenuItems = Properties.Resources.IconMenuItemsEditor_DefaultNodeName;

            // The five built-in icon paths are taken by index in step with the names from the
            // resource string, so that resource must hold at least five pipe-separated names.
            var iconMenuIconPaths = "Mobile\\381_home_3.svg|Mobile\\383_file_3.svg|Mobile\\442_search_8.svg|Chart\\363_column_chart_2.svg|Application\\053_settings_4.svg";
            this.CellType.Items = new List<ItemInfo>();
            this.CellType.MenuLevelsStyle = new List<LevelStyle>();
            for (int i = 0; i < 5; i++)
            {
                var item = new ItemInfo()
                {
                    Text = iconMenuItems.Split('|')[i],
                    IconPath = iconMenuIconPaths.Split('|')[i],
                    IconColor = "Text 1 50",
                    IsBuiltInIconPath = true,
                    SelectedIconPath = iconMenuIconPaths.Split('|')[i],
                    SelectedIconColor = "Accent 1",
                    IsBuiltInSelectedIconPath = true,
                    IsOldMenuPath = false
                };

                // Each default item grants access to the anonymous role.
                item.CanVisitRoleList.Add(DefaultRoleManager.FGC_Anonymous);

                // Only the first item, with the first icon path, becomes the default item and is
                // drawn with its selected icon.
                if (i == 0)
                {
                    item.IsDefaultItem = true;
                }

                this.CellType.Items.Add(item);
            }

            // A single style is added, and the preview reads it as index 0.
            this.CellType.MenuLevelsStyle.Add(GetDefaultMenuLevelStyle());
        }

        private LevelStyle GetDefaultMenuLevelStyle()
        {
            return new LevelStyle()
            {
                BackColor = "#fcfcfc",
                ForeColor = "#9e9e9e",
                SelectedBackColor = "#fcfcfc",
                SelectedForeColor = "#00a1e9"
            };
        }
    }
}

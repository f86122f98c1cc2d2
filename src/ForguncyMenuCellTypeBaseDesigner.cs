/*
 * Draws the design-time preview of a menu cell and supplies the designer's property editors.
 * GetDrawingControl picks a layout by orientation: horizontal puts each top-level item in its own
 * column of one Grid, while vertical flattens the whole item tree depth-first into a StackPanel
 * and indents each level further. Both layouts build every row with GetSingleMenuItemControl. That
 * method layers three things: defaults computed from the level index and zoom, then the style
 * template part for that level, then the matching LevelStyle from CellType.MenuLevelsStyle.
 * SetCellBackColor then fills the outer panel, and InitDefaultPropertyValues seeds a new cell with
 * three items of two sub-items each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using Colors = System.Windows.Media.Colors;
using ColorConverter = System.Windows.Media.ColorConverter;
using FontFamily = System.Windows.Media.FontFamily;
using Thickness = System.Windows.Thickness;

namespace Forguncy.CustomMenu
{
    internal class ForguncyMenuCellTypeBaseDesigner : CellTypeDesigner<ForguncyMenuCellTypeBase>, ISupportPropertyInitialize, IDependenceCells, IDefaultEditAction
    {
        /// <summary>
        /// Subclasses set this in their constructor (the mobile designer uses MobileMenu). It is
        /// passed to the items, binding-level and level-style editors. If a subclass never sets it,
        /// it keeps the enum's default value.
        /// </summary>
        protected EditorKind EditorKind { get; set; }

        /// <summary>
        /// Four properties get a hyperlink-style editor, each backed by its own command object.
        /// Every other property falls through to the base designer's editor.
        /// </summary>
        public override EditorSetting GetEditorSetting(System.ComponentModel.PropertyDescriptor property, IBuilderContext builderContext)
        {
            if (property.Name == nameof(ForguncyMenuCellTypeBase.Items))
            {
                return new HyperlinkEditorSetting(new ItemsEditorSettingsCommand(builderContext, EditorKind, false));
            }

            if (property.Name == nameof(ForguncyMenuCellTypeBase.BindingMenuLevelInfo))
            {
                return new HyperlinkEditorSetting(new BindingMenuBaseLevelInfoEditorSettingsCommand(builderContext, EditorKind));
            }

            if (property.Name == nameof(ForguncyMenuCellTypeBase.MenuLevelsStyle))
            {
                // The level count is read once, when the editor setting is requested, and handed
                // to the command as a plain number.
                return new HyperlinkEditorSetting(new MenuLevelStyleEditorSettingsCommand(CellType.GetLevelCount(), EditorKind));
            }
            
            if (property.Name == nameof(ForguncyMenuCellTypeBase.ClickCommand))
            {
                return new HyperlinkEditorSetting(new ClickCommandCommand(builderContext, Properties.Resources.EditMenuCommand));
            }
            return base.GetEditorSetting(property, builderContext);
        }

        public override FrameworkElement GetDrawingControl(ICellInfo cellInfo, IDrawingHelper drawingHelper)
        {
            // Horizontal layout draws only the top-level items. Vertical layout draws every level,
            // starting at level index 0.
            if (CellType.Orientation == MenuOrientation.Horizontal)
            {
                var controlGrid = GetAllItemControlsH(cellInfo, CellType.Items, drawingHelper);
                SetCellBackColor(cellInfo, drawingHelper, controlGrid);
                return controlGrid;
            }
            else
            {
                var stackPanel = new StackPanel();
                foreach (var element in GetAllItemControlsV(cellInfo, CellType.Items, 0, drawingHelper))
                {
                    stackPanel.Children.Add(element);
                }
                SetCellBackColor(cellInfo, drawingHelper, stackPanel);
                return stackPanel;
            }
        }

        /// <summary>
        /// An explicit cell background always wins. Otherwise the background comes from the style
        /// template's normal style, and Transparent is used when there is no template. With
        /// vertical orientation and at least two template parts, the second part in dictionary
        /// enumeration order is used; in every other case the first part is used. For example, a
        /// horizontal menu whose template has two parts takes the first part's background.
        /// </summary>
        private void SetCellBackColor(ICellInfo cellInfo, IDrawingHelper drawingHelper, Panel panel)
        {
            // Only a null BackgroundStr falls through to the template. An empty string is still
            // passed to GetBrush.
            if (!Equals(cellInfo.BackgroundStr, null))
            {
                panel.Background = drawingHelper.GetBrush(cellInfo.BackgroundStr);
            }
            else
            {
                Brush background = Brushes.Transparent;
                var templatePartStyles = cellInfo.StyleTemplateInfo?.Select(item => item.Value).ToList();
                if (templatePartStyles != null)
                {
                    if (templatePartStyles.Count > 1 && CellType.Orientation == MenuOrientation.Vertical)
                    {
                        background = drawingHelper.GetBrush(templatePartStyles[1].NormalStyle.Background);
                    }
                    else if (templatePartStyles.Count > 0)
                    {
                        background = drawingHelper.GetBrush(templatePartStyles[0].NormalStyle.Background);
                    }
                }

                panel.Background = background;
            }
        }

        /// <summary>
        /// Builds a pre-order list in which each item is followed at once by all of its
        /// descendants, one level deeper per nesting. For example, items A(A1, A2) and B come out
        /// as A at level 0, A1 at 1, A2 at 1, then B at 0. A level with no entry in MenuLevelsStyle
        /// gets a null style, so its rows keep the computed defaults.
        /// </summary>
        private List<UIElement> GetAllItemControlsV(ICellInfo cellInfo, List<ItemInfo> items, int levelIndex, IDrawingHelper drawingHelper)
        {
            List<UIElement> result = new List<UIElement>();
            LevelStyle currentLevelStyle = null;
            if (levelIndex >= 0 && levelIndex < CellType.MenuLevelsStyle.Count)
            {
                currentLevelStyle = CellType.MenuLevelsStyle[levelIndex];
            }
            foreach (var item in items)
            {
                var menuItem = GetSingleMenuItemControl(cellInfo, item, levelIndex, drawingHelper, currentLevelStyle);
                result.Add(menuItem);
                if (item.SubItems != null && item.SubItems.Count > 0)
                {

                    result.AddRange(GetAllItemControlsV(cellInfo, item.SubItems, levelIndex + 1, drawingHelper));
                }
            }

            return result;
        }

        /// <summary>
        /// The row's border and template styling come from CreateStylePreviewControl, and a Grid
        /// placed inside it holds the content. The Grid's columns are: 0 for indent or padding, 1
        /// for the icon (auto width), 2 for the text (star width) and 3 for the sub-item arrow
        /// (auto width). Columns 2 and 3 are defined after the level style is applied, but they
        /// exist before the Grid is laid out.
        /// </summary>
        private static UIElement GetSingleMenuItemControl(ICellInfo cellInfo, ItemInfo item, int levelIndex,
            IDrawingHelper drawingHelper, LevelStyle currentLevelStyle, bool horizontal = false)
        {
            PartStyleUnit partStyleUnit = null;

            // Template parts are keyed "LEVEL" plus the index, for example "LEVEL1" for level 1. A
            // level with no such key gets a null style unit.
            if (cellInfo.StyleTemplateInfo != null && cellInfo.StyleTemplateInfo.ContainsKey("LEVEL" + levelIndex.ToString()))
            {
                partStyleUnit = cellInfo.StyleTemplateInfo["LEVEL" + levelIndex.ToString()].NormalStyle;
                // A default item shows its normal style merged with the template's selected style,
                // so the preview marks it as the initially selected entry.
                if (item.IsDefaultItem)
                {
                    var selectedPartStyleUnit = cellInfo.StyleTemplateInfo["LEVEL" + levelIndex.ToString()].SelectedStyle;
                    partStyleUnit = partStyleUnit.CombineStyle(selectedPartStyleUnit);
                }
            }

            var container = drawingHelper.CreateStylePreviewControl(partStyleUnit);
            FrameworkElement control = container as FrameworkElement;
            
            var grid = new Grid();
            container.Child = grid;

            grid.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(1, GridUnitType.Star)
            }); 

            if (horizontal)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(8)
                }); 
            }
            else
            {
                // The indent grows with depth: level 0 gets 15 pixels and level 2 gets 45.
                // Horizontal rows always use a fixed 8-pixel spacer instead.
                grid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength((levelIndex + 1) * 15)
                }); 
            }

            grid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = GridLength.Auto
            }); 

            if (!string.IsNullOrEmpty(item.IconPath))
            {
                var iconImage = GetIconSource(drawingHelper, item.IconPath, item.IsBuiltInIconPath, item.IconColor, item.IsOldMenuPath);
                var gridHeight = grid.Height;
                var iconWidth = Math.Max(0, gridHeight - 12);
                var iconHeight = gridHeight;
                // A positive IconWidth or IconHeight on the level style replaces the size derived
                // from the grid height. A value of zero or less leaves the derived size in place.
                if (currentLevelStyle != null && currentLevelStyle.IconWidth > 0)
                {
                    iconWidth = currentLevelStyle.IconWidth;
                }
                if (currentLevelStyle != null && currentLevelStyle.IconHeight > 0)
                {
                    iconHeight = currentLevelStyle.IconHeight;
                }
                iconHeight = iconHeight > gridHeight ? gridHeight : iconHeight;
                // An icon that could not be loaded is skipped.
                if (iconImage != null)
                {
                    iconImage.Width = iconWidth;
                    iconImage.Height = iconHeight;
                    grid.Children.Add(iconImage);
                    Grid.SetColumn(iconImage, 1);
                }
            }

            TextBlock textBlock = new TextBlock();
            textBlock.Text = item.Text;
            textBlock.Margin = new Thickness(10, 0, 0, 0);
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            drawingHelper.SetFontInfoToControl(textBlock, CopyFontInfoToControlOption.NormalFont);

            // The default font shrinks by 3 per level and never goes below 6. At zoom 1, level 2
            // gives 14; level 5 would give 5, which is raised to 6. The row height likewise
            // shrinks by 6 per level from 40, with a floor of 10: level 2 gives 28.
            textBlock.FontSize = Math.Max(6f, (20 - 3 * levelIndex) * drawingHelper.ZoomFactor);

            grid.Height = Math.Max(10f, (40 - 6 * levelIndex) * drawingHelper.ZoomFactor);

            // This must run after the defaults above so that the level style's font size, height
            // and colors override them.
            SetLevelStyleForMenuItem(currentLevelStyle, control, grid, textBlock, drawingHelper, item.IsDefaultItem);

            grid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(1, GridUnitType.Star)
            }); 

            grid.Children.Add(textBlock);
            Grid.SetColumn(textBlock, 2);
            Grid.SetRow(textBlock, 0);

            grid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(1, GridUnitType.Auto)
            }); 

            // An item with sub-items gets an arrow built from the shared points. The arrow is
            // filled with the text's final foreground, which was set just above by the level
            // style, so it matches the text color. In vertical rows the arrow is rotated 90
            // degrees.
            if (item.SubItems != null && item.SubItems.Count > 0)
            {
                var polygon = new System.Windows.Shapes.Polygon();
                polygon.Points = points;
                var viewBox = new Viewbox()
                {
                    Height = 16,
                    Width = 16,
                    Opacity = 0.5,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin=new Thickness(0,0,16,0)
                };
                viewBox.Child = polygon;
                polygon.Fill = textBlock.Foreground;
                if (!horizontal)
                {
                    viewBox.LayoutTransform = new System.Windows.Media.RotateTransform(90);
                }
                grid.Children.Add(viewBox);
                Grid.SetColumn(viewBox, 3);
            }

            return control;
        }

        /// <summary>
        /// Icons from old menus are stored as paths relative to the ForguncyCustomMenu\IconImages
        /// folder under the upload folder, so they are made absolute and treated as non-built-in.
        /// Any exception while resolving or loading the icon makes this return null.
        /// </summary>
        private static Control GetIconSource(IDrawingHelper drawingHelper, string iconPath, bool isBuiltInIconPath, string fill, bool isOldMenuPath)
        {
            try
            {
                if (isOldMenuPath)
                {
                    iconPath = System.IO.Path.Combine(drawingHelper.ForguncyUploadFilesFolderPath, "ForguncyCustomMenu\\IconImages", iconPath);
                    isBuiltInIconPath = false;
                }
                return drawingHelper.GetForguncyImageControl(drawingHelper.GetForguncyImageFullFileName(iconPath, isBuiltInIconPath), fill);
            }
            catch (System.Exception)
            {
                //ignore
            }

            return null;
        }

        //设置菜单级别具体样式
        protected static void SetLevelStyleForMenuItem(LevelStyle currentLevelStyle, FrameworkElement container, Grid gridPanel, TextBlock textBlock, IDrawingHelper drawingHelper, bool isDefaultItem)
        {
            // A null level style leaves every default unchanged. FontSize also sets the inner
            // grid's height to twice the scaled font size: 14 at zoom 1 gives a 28-pixel row.
            // Height is applied to the outer container rather than to the grid. Bold is only ever
            // switched on here; false does not reset the weight.
            if (currentLevelStyle != null)
            {
                if (!string.IsNullOrEmpty(currentLevelStyle.FontFamily))
                {
                    textBlock.FontFamily = new FontFamily(currentLevelStyle.FontFamily);
                }

                if (currentLevelStyle.FontSize.HasValue)
                {
                    textBlock.FontSize = currentLevelStyle.FontSize.Value * drawingHelper.ZoomFactor;
                    gridPanel.Height = currentLevelStyle.FontSize.Value * 2 * drawingHelper.ZoomFactor;
                }

                if (currentLevelStyle.Height > 0)
                {
                    container.Height = currentLevelStyle.Height * drawingHelper.ZoomFactor;
                }

                if (currentLevelStyle.Bold == true)
                {
                    textBlock.FontWeight = System.Windows.FontWeights.Bold;
                }

                SetBackgroundForegroundColors(currentLevelStyle, gridPanel, textBlock, drawingHelper, isDefaultItem);
            }
        }

        /// <summary>
        /// A default item uses the Selected colors and every other item uses the normal ones. The
        /// back color is painted on the grid, and the text's own background is made transparent so
        /// the grid color shows through. If GetBrush returns null, white is used for the background
        /// and black for the foreground. An empty color string leaves the existing brush untouched.
        /// </summary>
        protected static void SetBackgroundForegroundColors(LevelStyle currentLevelStyle, Grid gridPanel, TextBlock textBlock, IDrawingHelper drawingHelper, bool isDefaultItem)
        {
            if (currentLevelStyle != null)
            {
                var backColor = isDefaultItem ? currentLevelStyle.SelectedBackColor : currentLevelStyle.BackColor;
                if (!String.IsNullOrEmpty(backColor))
                {
                    var background = drawingHelper.GetBrush(backColor) ?? new SolidColorBrush(Colors.White);
                    textBlock.Background = new SolidColorBrush(Colors.Transparent);
                    gridPanel.Background = background;
                }

                var foreColor = isDefaultItem ? currentLevelStyle.SelectedForeColor : currentLevelStyle.ForeColor;
                if (!String.IsNullOrEmpty(foreColor))
                {
                    var foreground = drawingHelper.GetBrush(foreColor) ?? new SolidColorBrush(Colors.Black);
                    textBlock.Foreground = foreground;
                }
            }
        }

        /// <summary>
        /// Creates one column per top-level item. If the first level style has a non-zero Width,
        /// each column gets that many pixels; otherwise the columns share the width equally. Every
        /// item is drawn as level 0 with the horizontal layout, so sub-items show only through the
        /// arrow.
        /// </summary>
        private Grid GetAllItemControlsH(ICellInfo cellInfo, List<ItemInfo> items, IDrawingHelper drawingHelper)
        {
            Grid controlGrid = new Grid();
            controlGrid.VerticalAlignment = VerticalAlignment.Top;

            int colIndex = 0;
            LevelStyle firstLevelStyle = null;
            if (CellType.MenuLevelsStyle.Count > 0)
            {
                firstLevelStyle = CellType.MenuLevelsStyle[0];
            }

            for (int i = 0; i < items.Count; i++)
            {
                ColumnDefinition colDef;
                if (firstLevelStyle != null && firstLevelStyle.Width != null && firstLevelStyle.Width != 0)
                {
                    colDef = new ColumnDefinition()
                    {
                        Width = new GridLength(firstLevelStyle.Width.Value, GridUnitType.Pixel)
                    };
                }
                else
                {
                    colDef = new ColumnDefinition()
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    };
                }
                
                controlGrid.ColumnDefinitions.Add(colDef);
            }

            foreach (ItemInfo item in items)
            {
                var control = GetSingleMenuItemControl(cellInfo, item, 0, drawingHelper, firstLevelStyle, true);
                controlGrid.Children.Add(control);
                Grid.SetColumn(control, colIndex++);
            }


            return controlGrid;
        }

        /// <summary>
        /// Replaces any existing items with three top-level items, each holding two sub-items. The
        /// resource format string gives index labels such as 1 and 1_2, and every item is visible
        /// to the anonymous role. Only the top-level items are flagged as using built-in icon
        /// paths. Gray default styles for levels 0 and 1 are then added to MenuLevelsStyle.
        /// </summary>
        public virtual void InitDefaultPropertyValues(IBuilderContext context)
        {
            CellType.Items.Clear();
            CellType.IsBinding = false;
            for (int index = 1; index < 4; index++)
            {
                string defaultNodeName = string.Format(Properties.Resources.MenuItemsEditor_DefaultNodeName, index);
                ItemInfo item = new ItemInfo()
                {
                    Text = defaultNodeName,
                    IsBuiltInIconPath = true,
                    IsBuiltInSelectedIconPath = true
                };
                item.CanVisitRoleList.Add(DefaultRoleManager.FGC_Anonymous);
                for (int subIndex = 1; subIndex < 3; subIndex++)
                {
                    string subDefaultNodeName = string.Format(Properties.Resources.MenuItemsEditor_DefaultNodeName, index.ToString() + "_" + subIndex.ToString());
                    ItemInfo subItem = new ItemInfo()
                    {
                        Text = subDefaultNodeName
                    };
                    subItem.CanVisitRoleList.Add(DefaultRoleManager.FGC_Anonymous);
                    item.SubItems.Add(subItem);
                }
                CellType.Items.Add(item);
            }

            CellType.MenuLevelsStyle.Add(ColorHelper.GetDefaultMenuLevelStyle(MenuColorTheme.Gray, 0));
            CellType.MenuLevelsStyle.Add(ColorHelper.GetDefaultMenuLevelStyle(MenuColorTheme.Gray, 1));
        }

        /// <summary>
        /// Each formula-bearing object of the cell type is expanded into the cells that its formula
        /// depends on, and the results are flattened into one sequence.
        /// </summary>
        public IEnumerable<object> EnumDependenceCells(IBuilderContext context)
        {
            return CellType.GetFormulaReferObjects().Select(i => i.Object).SelectMany(i => context.EnumDependenceCellsFromFormula(i));
        }

        public void OnStartEditStarting(IBuilderContext builderContext, StartEditingEventArgs args)
        {
            // Items和SubItemsItems不用进入编辑状态，改为点击右边点击编辑的超链按钮进行编辑
            args.CancelEdit = true;
            // Names Items as the property that the default edit action targets, since inline
            // editing was cancelled just above.
            args.DefaultActionPropertyName = nameof(CellType.Items);
        }

        /// <summary>
        /// A single collection shared by every arrow polygon drawn by the static row builder.
        /// </summary>
        private static PointCollection points = PointCollection.Parse("23.7562579 9 45.7140959 32.0000268 23.7562579 55.0000535 18.9046897 49.8969226 35.9750221 32.0000268 18.9046897 14.1031309");
    }
}

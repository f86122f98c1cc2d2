/*
 * Designer for the mobile menu cell. It sets EditorKind to MobileMenu and replaces the base
 * preview with a single row of top-level items in equal-width columns. Each cell shows centered
 * text and, when the item has sub-items, a small grey corner mark. Its default values discard the
 * base designer's items and styles and rebuild them with mobile-specific level styles.
 */
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Forguncy.CustomMenu
{
    class ForguncyMobileMenuCellTypeDesigner : ForguncyMenuCellTypeBaseDesigner
    {
        public ForguncyMobileMenuCellTypeDesigner()
        {
            EditorKind = EditorKind.MobileMenu;
        }

        /// <summary>
        /// Hides the base property with a typed view. The `as` cast yields null if the underlying
        /// cell type is not a mobile menu.
        /// </summary>
        private ForguncyMobileMenuCellType CellType
        {
            get
            {
                return base.CellType as ForguncyMobileMenuCellType;
            }
        }

        public override FrameworkElement GetDrawingControl(ICellInfo cellInfo, IDrawingHelper drawingHelper)
        {
            // The preview is built only from the cell type's items and the first level style. The
            // cell's own background and template styles are not consulted here.
            return GetAllItemControlsH(CellType.Items, drawingHelper);
        }

        private Grid GetAllItemControlsH(List<ItemInfo> items, IDrawingHelper drawingHelper)
        {
            Grid controlGrid = new Grid();
            for (int i = 0; i < items.Count; i++)
            {
                ColumnDefinition colDef = new ColumnDefinition()
                {
                    Width = new GridLength(1, GridUnitType.Star)
                };
                controlGrid.ColumnDefinitions.Add(colDef);
            }

            int colIndex = 0;
            LevelStyle firstLevelStyle = null;
            if (CellType.MenuLevelsStyle.Count > 0)
            {
                firstLevelStyle = CellType.MenuLevelsStyle[0];
            }
            foreach (ItemInfo item in items)
            {
                Grid menuGrid = new Grid();
                menuGrid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });

                menuGrid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(1, GridUnitType.Auto)
                });
                menuGrid.VerticalAlignment = VerticalAlignment.Bottom;
                TextBlock textBlock = new TextBlock();
                textBlock.Text = item.Text;
                textBlock.TextAlignment = TextAlignment.Center;
                textBlock.VerticalAlignment = VerticalAlignment.Center;
                drawingHelper.SetFontInfoToControl(textBlock, CopyFontInfoToControlOption.NormalFont);
                menuGrid.Children.Add(textBlock);
                Grid.SetColumn(textBlock, 0);

                // The outer grid is passed as the container, so a positive level-0 Height sizes
                // the whole row; each item sets it again to the same value. The default level 0
                // height of 45 gives a 45-pixel row at zoom 1. FontSize sets each item grid to
                // twice the scaled font: the default 16 gives 32.
                SetLevelStyleForMenuItem(firstLevelStyle, controlGrid, menuGrid, textBlock, drawingHelper, item.IsDefaultItem);

                // The corner mark sits in the auto-width second column, aligned to the bottom
                // edge.
                if (item.SubItems != null && item.SubItems.Count > 0)
                {
                    TextBlock flagTextBlock = new TextBlock();
                    flagTextBlock.Text = "◢";
                    Color themeColor = (Color)ColorConverter.ConvertFromString("#d9d9d9");
                    flagTextBlock.Foreground = new SolidColorBrush(themeColor);
                    flagTextBlock.FontFamily = new System.Windows.Media.FontFamily("Arial");
                    flagTextBlock.FontSize = 14;
                    flagTextBlock.VerticalAlignment = VerticalAlignment.Bottom;
                    menuGrid.Children.Add(flagTextBlock);
                    Grid.SetColumn(flagTextBlock, 1);
                }


                controlGrid.Children.Add(menuGrid);
                Grid.SetColumn(menuGrid, colIndex++);

            }
            return controlGrid;
        }

        /// <summary>
        /// The base call runs first and leaves IsBinding false. Its items and gray level styles are
        /// then thrown away, because both lists are replaced with new ones. Unlike the base
        /// defaults, these items do not set the built-in icon flags.
        /// </summary>
        public override void InitDefaultPropertyValues(IBuilderContext context)
        {
            base.InitDefaultPropertyValues(context);

            CellType.Items = new List<ItemInfo>();
            CellType.MenuLevelsStyle = new List<LevelStyle>();
            for (int index = 1; index < 4; index++)
            {
                string defaultNodeName = string.Format(Properties.Resources.MenuItemsEditor_DefaultNodeName, index);
                ItemInfo item = new ItemInfo()
                {
                    Text = defaultNodeName,
                };
                item.CanVisitRoleList.Add(DefaultRoleManager.FGC_Anonymous);
                for (int subIndex = 1; subIndex < 3; subIndex++)
                {
                    string subDefaultNodeName = string.Format(Properties.Resources.MenuItemsEditor_DefaultNodeName, index.ToString() + "_" + subIndex.ToString());
                    ItemInfo subItem = new ItemInfo()
                    {
                        Text = subDefaultNodeName,
                    };
                    subItem.CanVisitRoleList.Add(DefaultRoleManager.FGC_Anonymous);
                    item.SubItems.Add(subItem);
                }
                CellType.Items.Add(item);
            }

            CellType.MenuLevelsStyle.Add(GetDefaultMenuLevelStyle(0));
            CellType.MenuLevelsStyle.Add(GetDefaultMenuLevelStyle(1));
        }

        /// <summary>
        /// Level 0 gets a #f5f5f5 background and a height of 45. Any other index gets #fff, a
        /// height of 32 and Bold set to false. Every level uses font size 16 and foreground
        /// #333333.
        /// </summary>
        private LevelStyle GetDefaultMenuLevelStyle(int levelIndex)
        {
            LevelStyle levelStyle = new LevelStyle();
            if (levelIndex == 0)
            {
                levelStyle.BackColor = "#f5f5f5";
            }
            else
            {
                levelStyle.BackColor = "#fff";
            }
            levelStyle.ForeColor = "#333333";
            
            if (levelIndex == 0)
            {
                levelStyle.FontSize = 16d;
                levelStyle.Height = 45d;
            }
            else
            {
                levelStyle.FontSize = 16d;
                levelStyle.Height = 32d;
                levelStyle.Bold = false;
            }
            return levelStyle;
        }
    }
    
}

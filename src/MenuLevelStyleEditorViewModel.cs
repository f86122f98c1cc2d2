/*
 * Edits the per-level styles of a menu with a fixed number of levels. The Model setter turns saved
 * LevelStyle records into one MenuLevelStyleViewModel per level and selects the first level. Each
 * level holds a reference back to this editor so its setters can reach the next level. The Model
 * getter turns the level view models back into LevelStyle records, dividing font sizes by PtUnit
 * on load and multiplying by it on save. Validate asks each level in turn and stops at the first
 * one that fails.
 */
using CommonUtilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Forguncy.CustomMenu
{
    public class MenuLevelStyleEditorViewModel : PropertyChangedObjectBase
    {
        /// <summary>
        /// Scale factor between the font size shown in the editor and the stored one: 12 in the
        /// editor is saved as 12 × 1.3333… ≈ 16, and a stored 16 loads back as 12.
        /// </summary>
        public const double PtUnit = 1.3333333333333333;

        /// <summary>
        /// Number of levels the Model setter builds, whatever the length of the list it receives;
        /// fixed at construction.
        /// </summary>
        private int _depth;
        private EditorKind _editorKind;

        private ObservableCollection<MenuLevelStyleViewModel> _menuLevelsStyle;
        private MenuLevelStyleViewModel _selectedMenuLevelStyle;

        public MenuLevelStyleEditorViewModel(int depth, EditorKind editorKind)
        {
            _depth = depth;
            _editorKind = editorKind;
        }

        /// <summary>
        /// 菜单-样式
        /// </summary>
        public ObservableCollection<MenuLevelStyleViewModel> MenuLevelsStyle
        {
            get
            {
                // Created on first read, so the collection is never null; the Model setter clears
                // and refills this same instance rather than replacing it.
                if (_menuLevelsStyle == null)
                {
                    _menuLevelsStyle = new ObservableCollection<MenuLevelStyleViewModel>();
                }
                return _menuLevelsStyle;
            }
        }

        /// <summary>
        /// 选中的菜单样式
        /// </summary>
        public MenuLevelStyleViewModel SelectedMenuLevelStyle
        {
            get
            {
                return _selectedMenuLevelStyle;
            }
            set
            {
                if (_selectedMenuLevelStyle != value)
                {
                    _selectedMenuLevelStyle = value;
                    this.OnPropertyChanged("SelectedMenuLevelStyle");
                }
            }
        }

        public Visibility IconMenuLevelStyleSelectorVisibility
        {
            get
            {
                // The icon style selector is shown only for the mobile menu and the desktop menu
                // kinds; every other kind hides it.
                if (_editorKind == EditorKind.MobileMenu || _editorKind == EditorKind.Menu)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }


        public List<LevelStyle> Model
        {
            get
            {
                // A new list is built on every read, one record per level in collection order, so
                // editing the returned records does not change the view models.
                List<LevelStyle> result = new List<LevelStyle>();

                foreach (var item in MenuLevelsStyle)
                {
                    var newItem = new LevelStyle()
                    {
                        BackColor = item.BackColor.Value,
                        ForeColor = item.ForeColor.Value,
                        SelectedBackColor = item.SelectedBackColor.Value,
                        SelectedForeColor = item.SelectedForeColor.Value,
                        HoverBackColor = item.HoverBackColor.Value,
                        HoverForeColor = item.HoverForeColor.Value,
                        FontFamily = item.FontFamily,
                        Bold = item.Bold,
                    };

                    // Null editor values are skipped, leaving the record's own default; the font
                    // size is scaled back, so an editor size of 12 is saved as about 16.
                    if (item.FontSize.HasValue)
                    {
                        newItem.FontSize = item.FontSize.Value * PtUnit;
                    }

                    if (item.Height.HasValue)
                    {
                        newItem.Height = item.Height.Value;
                    }

                    // Width is copied even when null, so the record's Width must accept null,
                    // unlike Height and the two icon sizes.
                    newItem.Width = item.Width;
                    if (item.IconHeight.HasValue)
                    {
                        newItem.IconHeight = item.IconHeight.Value;
                    }

                    if (item.IconWidth.HasValue)
                    {
                        newItem.IconWidth = item.IconWidth.Value;
                    }

                    result.Add(newItem);
                }

                return result;
            }

            set
            {
                // Cleared first, so a null list leaves the editor with no levels and returns
                // before the selection is touched.
                MenuLevelsStyle.Clear();

                if (value == null)
                {
                    return;
                }

                // Exactly _depth levels are built: with _depth 3 and a one-record list, level 1 is
                // filled from the record and levels 2 and 3 are created empty. Records past _depth
                // are ignored, and level names use one-based numbers.
                for (int i = 0; i < _depth; i++)
                {
                    if (i < value.Count)
                    {
                        // Values go straight into the constructor, which fills fields without the
                        // cascading setters, so loading one level never overwrites the next. Sizes
                        // are rounded to two decimals away from zero, and a stored font size of 16
                        // comes in as 16 / 1.3333… = 12.
                        MenuLevelsStyle.Add(new MenuLevelStyleViewModel(i,
                            string.Format(Properties.Resources.MenuLevelStyleEditor_MenuLevelName, i + 1),
                            this,
                                        value[i].BackColor,
                                        value[i].ForeColor,
                                        value[i].SelectedBackColor,
                                        value[i].SelectedForeColor,
                                        value[i].HoverBackColor,
                                        value[i].HoverForeColor,
                                        value[i].FontFamily,
                            value[i].FontSize == null ? value[i].FontSize : Math.Round(value[i].FontSize.Value / PtUnit, 2, MidpointRounding.AwayFromZero),
                                        value[i].Bold,
                                        Math.Round(value[i].Height, 2, MidpointRounding.AwayFromZero),
                                        value[i].Width == null ? value[i].Width : Math.Round(value[i].Width.Value, 2, MidpointRounding.AwayFromZero),
                                        Math.Round(value[i].IconWidth, 2, MidpointRounding.AwayFromZero),
                                        Math.Round(value[i].IconHeight, 2, MidpointRounding.AwayFromZero),
                                        _editorKind));
                    }
                    else
                    {
                        MenuLevelsStyle.Add(new MenuLevelStyleViewModel(i, string.Format(Properties.Resources.MenuLevelStyleEditor_MenuLevelName, i + 1), this, _editorKind));
                    }
                }

                // With _depth 0 the collection stays empty, and indexing it would throw.
                if (_depth > 0)
                {
                    SelectedMenuLevelStyle = this.MenuLevelsStyle[0];
                }
            }
        }

        internal bool Validate()
        {
            // Each level's Validate shows its own error box, so stopping at the first failure
            // means at most one message appears.
            foreach (var item in MenuLevelsStyle)
            {
                if (!item.Validate())
                {
                    return false;
                }
            }

            return true;
        }
    }
}

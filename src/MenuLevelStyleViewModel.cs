/*
 * Holds the editable style of one menu level: six color slots, font family, size and weight, and
 * item and icon dimensions. The long constructor writes loaded values straight into the fields.
 * The property setters used afterwards push a new value down to the next level in the owner's
 * collection when that level was empty or equal to this level's old value. Because the next
 * level's setter does the same, one change can ripple through several levels. The Visibility
 * properties switch parts of the editor on or off by EditorKind, and Validate checks the font
 * size.
 */
using CommonUtilities;
using System.Collections.Generic;
using System.Windows;

namespace Forguncy.CustomMenu
{
    public class MenuLevelStyleViewModel : PropertyChangedObjectBase
    {
        /// <summary>
        /// Lowest font size Validate accepts, in the editor's units; any smaller value, 0 included,
        /// is rejected.
        /// </summary>
        const double MIN_TEXT_DPI = 0.0034;

        #region 属性

        /// <summary>
        /// Every cascading setter reads the item at _levelIndex + 1 in the owner's MenuLevelsStyle,
        /// so this must equal the level's position in that collection.
        /// </summary>
        private int _levelIndex;
        private string _levelStyleName;
        private EditorKind _editorKind;
        /// <summary>
        /// The editor whose collection holds this level; the cascading setters dereference it, so
        /// it must be set before any of them runs.
        /// </summary>
        private MenuLevelStyleEditorViewModel _owner;

        private ColorViewModel _backColor;
        private ColorViewModel _foreColor;
        private ColorViewModel _selectedBackColor;
        private ColorViewModel _selectedForeColor;
        private ColorViewModel _hoverBackColor;
        private ColorViewModel _hoverForeColor;
        private string _fontFamily;
        private bool? _bold;

        private List<double> _fontSizesList;
        private double? _fontSize;

        private double? _height;
        private double? _width;

        private double? _iconHeight;
        private double? _iconWidth;

        #endregion

        #region constructors
        /// <summary>
        /// Used when loading saved data: values are stored in the fields directly, so nothing
        /// cascades and no change notifications are raised.
        /// </summary>
        public MenuLevelStyleViewModel(int levelIndex,
            string levelStyleName,
            MenuLevelStyleEditorViewModel owner,
            string backColor,
            string foreColor,
            string selectedBackColor,
            string selectedForeColor,
            string hoverBackColor,
            string hoverForeColor,
            string fontFamily,
            double? fontSize,
            bool? bold,
            double? height,
            double? width,
            double? iconWidth,
            double? iconHeight,
            EditorKind editorKind) : this(levelIndex, levelStyleName, owner, editorKind)
        {
            _backColor = new ColorViewModel(backColor);
            _foreColor = new ColorViewModel(foreColor);
            _selectedBackColor = new ColorViewModel(selectedBackColor);
            _selectedForeColor = new ColorViewModel(selectedForeColor);
            _hoverBackColor = new ColorViewModel(hoverBackColor);
            _hoverForeColor = new ColorViewModel(hoverForeColor);
            _fontFamily = fontFamily;
            _fontSize = fontSize;
            _bold = bold;
            _height = height;
            _width = width;
            _iconWidth = iconWidth;
            _iconHeight = iconHeight;
        }

        /// <summary>
        /// Creates a level with every style value unset; the color properties create empty
        /// ColorViewModels on first read.
        /// </summary>
        public MenuLevelStyleViewModel(int levelIndex,
            string levelStyleName,
            MenuLevelStyleEditorViewModel owner,
            EditorKind editorKind)
        {
            _levelIndex = levelIndex;
            _levelStyleName = levelStyleName;
            _owner = owner;
            _editorKind = editorKind;
        }
        #endregion

        #region 显示

        public bool IsNotForguncyMenuCellType
        {
            get
            {
                // Despite its name, this is true only for the desktop menu kind.
                return _editorKind == EditorKind.Menu;
            }
        }

        public Visibility OnlyIconMenu
        {
            get
            {
                if (_editorKind == EditorKind.IconMenu)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Visible for every kind except Menu, the exact opposite of OnlyPC.
        /// </summary>
        public Visibility OnlyMobile
        {
            get
            {
                return _editorKind != EditorKind.Menu ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility OnlyMobileMenu
        {
            get
            {
                if (_editorKind== EditorKind.MobileMenu)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        public Visibility OnlyPC
        {
            get
            {
                return _editorKind == EditorKind.Menu ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Visible for the Menu and MobileMenu kinds and hidden for every other kind, IconMenu
        /// included.
        /// </summary>
        public Visibility PCAndMobileMenu
        {
            get
            {
                return _editorKind == EditorKind.Menu || _editorKind == EditorKind.MobileMenu ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion

        /// <summary>
        /// Makes the level appear as its one-based level name wherever it is turned into text.
        /// </summary>
        public override string ToString()
        {
            return _levelStyleName;
        }

        #region 绑定
        public ColorViewModel BackColor
        {
            get
            {
                // Created empty on first read, so the setters' comparisons never meet a null color
                // object on this level or the next.
                if (_backColor == null)
                {
                    _backColor = new ColorViewModel();
                }
                return _backColor;
            }
            set
            {
                if (_backColor != value)
                {
                    // The cascade runs before _backColor is replaced, so BackColor.Value still
                    // reads the old color. If levels 0 to 2 are all red and level 0 gets a blue
                    // object, level 1 is updated, and its own setter then updates level 2; a level
                    // with a different color stops the ripple. The next level receives the same
                    // ColorViewModel instance, so later edits to that instance's Value change both
                    // levels. The last level has no next level and skips this step.
                    if (_levelIndex < _owner.MenuLevelsStyle.Count - 1)
                    {
                        var nextLevelStyle = _owner.MenuLevelsStyle[this._levelIndex + 1];
                        if (string.IsNullOrEmpty(nextLevelStyle.BackColor.Value) || nextLevelStyle.BackColor.Value == BackColor.Value)
                        {
                            nextLevelStyle.BackColor = value;
                        }
                    }

                    _backColor = value;
                    this.OnPropertyChanged("BackColor");
                }
            }
        }

        public ColorViewModel ForeColor
        {
            get
            {
                if (_foreColor == null)
                {
                    _foreColor = new ColorViewModel();
                }
                return _foreColor;
            }
            set
            {
                if (_foreColor != value)
                {
                    // Cascades like BackColor: the next level takes the new instance when its
                    // foreground color is empty or equals this level's current one.
                    if (_levelIndex < _owner.MenuLevelsStyle.Count - 1)
                    {
                        var nextLevelStyle = _owner.MenuLevelsStyle[this._levelIndex + 1];
                        if (string.IsNullOrEmpty(nextLevelStyle.ForeColor.Value) || nextLevelStyle.ForeColor.Value == ForeColor.Value)
                        {
                            nextLevelStyle.ForeColor = value;
                        }
                    }

                    _foreColor = value;
                    this.OnPropertyChanged("ForeColor");
                }
            }
        }

        public ColorViewModel SelectedBackColor
        {
            get
            {
                if (_selectedBackColor == null)
                {
                    _selectedBackColor = new ColorViewModel();
                }
                return _selectedBackColor;
            }
            set
            {
                if (_selectedBackColor != value)
                {
                    // Same cascade as BackColor, applied to the selected background color.
                    if (_levelIndex < _owner.MenuLevelsStyle.Count - 1)
                    {
                        var nextLevelStyle = _owner.MenuLevelsStyle[this._levelIndex + 1];
                        if (string.IsNullOrEmpty(nextLevelStyle.SelectedBackColor.Value) || nextLevelStyle.SelectedBackColor.Value == SelectedBackColor.Value)
                        {
                            nextLevelStyle.SelectedBackColor = value;
                        }
                    }

                    _selectedBackColor = value;
                    this.OnPropertyChanged("SelectedBackColor");
                }
            }
        }

        public ColorViewModel SelectedForeColor
        {
            get
            {
                if (_selectedForeColor == null)
                {
                    _selectedForeColor = new ColorViewModel();
                }
                return _selectedForeColor;
            }
            set
            {
                if (_selectedForeColor != value)
                {
                    // Same cascade as BackColor, applied to the selected foreground color.
                    if (_levelIndex < _owner.MenuLevelsStyle.Count - 1)
                    {
                        var nextLevelStyle = _owner.MenuLevelsStyle[this._levelIndex + 1];
                        if (string.IsNullOrEmpty(nextLevelStyle.SelectedForeColor.Value) || nextLevelStyle.SelectedForeColor.Value == SelectedForeColor.Value)
                        {
                            nextLevelStyle.SelectedForeColor = value;
                        }
                    }

                    _selectedForeColor = value;
                    this.OnPropertyChanged("SelectedForeColor");
                }
            }
        }

        public ColorViewModel HoverBackColor
        {
            get
            {
                if (_hoverBackColor == null)
                {
                    _hoverBackColor = new ColorViewModel();
                }
                return _hoverBackColor;
            }
            set
            {
                if (_hoverBackColor != value)
                {
                    // Same cascade as BackColor, applied to the hover background color.
                    if (_levelIndex < _owner.MenuLevelsStyle.Count - 1)
                    {
                        var nextLevelStyle = _owner.MenuLevelsStyle[this._levelIndex + 1];
                        if (string.IsNullOrEmpty(nextLevelStyle.HoverBackColor.Value) || nextLevelStyle.HoverBackColor.Value == HoverBackColor.Value)
                        {
                            nextLevelStyle.HoverBackColor = value;
                        }
                    }

                    _hoverBackColor = value;
                    this.OnPropertyChanged("HoverBackColor");
                }
            }
        }

        public ColorViewModel HoverForeColor
        {
            get
            {
                if (_hoverForeColor == null)
                {
                    _hoverForeColor = new ColorViewModel();
                }
                return _hoverForeColor;
            }
            set
            {
                if (_hoverForeColor != value)
                {
                    // Same cascade as BackColor, applied to the hover foreground color.
                    if (_levelIndex < _owner.MenuLevelsStyle.Count - 1)
                    {
                        var nextLevelStyle = _owner.MenuLevelsStyle[this._levelIndex + 1];
                        if (string.IsNullOrEmpty(nextLevelStyle.HoverForeColor.Value) || nextLevelStyle.HoverForeColor.Value == HoverForeColor.Value)
                        {
                            nextLevelStyle.HoverForeColor = value;
                        }
                    }

                    _hoverForeColor = value;
                    this.OnPropertyChanged("HoverForeColor");
                }
            }
        }

        public string FontFamily
        {
            get
            {
                return _fontFamily;
            }
            set
            {
                if (_fontFamily != value)
                {
                    // Compares the next level with the old _fontFamily before it is assigned, so a
                    // next level that is null, empty or equal to the old family follows this one.
                    if (_levelIndex < _owner.MenuLevelsStyle.Count - 1)
                    {
                        var nextLevelStyle = _owner.MenuLevelsStyle[this._levelIndex + 1];
                        if (string.IsNullOrEmpty(nextLevelStyle.FontFamily) || nextLevelStyle.FontFamily == _fontFamily)
                        {
                            nextLevelStyle.FontFamily = value;
                        }
                    }
                    _fontFamily = value;
                    this.OnPropertyChanged("FontFamily");
                }
            }
        }

        public bool? Bold
        {
            get
            {
                return _bold;
            }
            set
            {
                // The only style setter here with no cascade: changing bold affects this level
                // alone.
                if (_bold != value)
                {
                    _bold = value;
                    this.OnPropertyChanged("Bold");
                }
            }
        }

        public List<double> FontSizesList
        {
            get
            {
                // Preset sizes built once per level on first read; FontSize still accepts any
                // value, not just these.
                if (_fontSizesList == null)
                {
                    _fontSizesList = new List<double>()
                    {
                        6, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72
                    };
                }
                return _fontSizesList;
            }
        }

        public double? FontSize
        {
            get
            {
                return _fontSize;
            }
            set
            {
                if (_fontSize != value)
                {
                    // An unset size on the next level is overwritten too. Example: sizes 12, 12,
                    // 14; setting level 0 to 16 changes level 1, which equalled the old 12. Level
                    // 1's own setter then leaves level 2 at 14.
                    if (_levelIndex < _owner.MenuLevelsStyle.Count - 1)
                    {
                        var nextLevelStyle = _owner.MenuLevelsStyle[this._levelIndex + 1];
                        if (!nextLevelStyle.FontSize.HasValue || nextLevelStyle.FontSize == _fontSize)
                        {
                            nextLevelStyle.FontSize = value;
                        }
                    }

                    _fontSize = value;
                    this.OnPropertyChanged("FontSize");
                }
            }
        }

        public double? Height
        {
            get
            {
                return _height;
            }
            set
            {
                if (_height != value)
                {
                    // Cascades before the negative check below, so a negative value reaches the
                    // next level as given, and that level's own setter turns it into null as well.
                    if (_levelIndex < _owner.MenuLevelsStyle.Count - 1)
                    {
                        var nextLevelStyle = _owner.MenuLevelsStyle[this._levelIndex + 1];
                        if (!nextLevelStyle.Height.HasValue || nextLevelStyle.Height == _height)
                        {
                            nextLevelStyle.Height = value;
                        }
                    }

                    _height = value;
                    // A negative height means unset: setting -5 stores null. A null value compares
                    // false here and is kept as null.
                    if (_height < 0)
                    {
                        _height = null;
                    }

                    this.OnPropertyChanged("Height");
                }
            }
        }

        public double? Width
        {
            get
            {
                return _width;
            }
            set
            {
                if (_width != value)
                {
                    // Same cascade-then-clear as Height: the next level gets the raw value, and a
                    // negative width is stored as null.
                    if (_levelIndex < _owner.MenuLevelsStyle.Count - 1)
                    {
                        var nextLevelStyle = _owner.MenuLevelsStyle[this._levelIndex + 1];
                        if (!nextLevelStyle.Width.HasValue || nextLevelStyle.Width == _width)
                        {
                            nextLevelStyle.Width = value;
                        }
                    }

                    _width = value;
                    if (_width < 0)
                    {
                        _width = null;
                    }

                    this.OnPropertyChanged("Width");
                }
            }
        }

        public double? IconHeight
        {
            get
            {
                return _iconHeight;
            }
            set
            {
                if (_iconHeight != value)
                {
                    // Same cascade-then-clear as Height, applied to the icon height.
                    if (_levelIndex < _owner.MenuLevelsStyle.Count - 1)
                    {
                        var nextLevelStyle = _owner.MenuLevelsStyle[this._levelIndex + 1];
                        if (!nextLevelStyle.IconHeight.HasValue || nextLevelStyle.IconHeight == _iconHeight)
                        {
                            nextLevelStyle.IconHeight = value;
                        }
                    }

                    _iconHeight = value;
                    if (_iconHeight < 0)
                    {
                        _iconHeight = null;
                    }

                    this.OnPropertyChanged("IconHeight");
                }
            }
        }

        public double? IconWidth
        {
            get
            {
                return _iconWidth;
            }
            set
            {
                if (_iconWidth != value)
                {
                    // Same cascade-then-clear as Height, applied to the icon width.
                    if (_levelIndex < _owner.MenuLevelsStyle.Count - 1)
                    {
                        var nextLevelStyle = _owner.MenuLevelsStyle[this._levelIndex + 1];
                        if (!nextLevelStyle.IconWidth.HasValue || nextLevelStyle.IconWidth == _iconWidth)
                        {
                            nextLevelStyle.IconWidth = value;
                        }
                    }

                    _iconWidth = value;
                    if (_iconWidth < 0)
                    {
                        _iconWidth = null;
                    }

                    this.OnPropertyChanged("IconWidth");
                }
            }
        }

        #endregion

        /// <summary>
        /// 校验输入
        /// </summary>
        internal bool Validate()
        {
            // A null size passes. Otherwise the size must lie between MIN_TEXT_DPI and 408
            // inclusive, so 0 and 500 both fail, and each failure shows an error box before
            // returning false.
            if (FontSize != null)
            {
                if (FontSize < MIN_TEXT_DPI)
                {
                    MessageBoxHelper.ShowErrorMessageBox(Properties.Resources.MenuLevelStyleEditor_FontSizeError);
                    return false;
                }
                // 文本的最大尺寸为 408pt
                if (FontSize > 408)
                {
                    MessageBoxHelper.ShowErrorMessageBox(Properties.Resources.MenuLevelStyleEditor_FontSizeExceedMaxError);
                    return false;
                }
            }

            return true;
        }
    }
}

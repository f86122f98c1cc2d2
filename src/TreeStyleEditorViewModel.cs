/*
 * Exposes a LevelStyle as two bindable color view models for the tree style editor. Setting Model
 * replaces both color view models, raising change notifications. Reading Model builds a new
 * LevelStyle from their current values each time.
 */
using CommonUtilities;

namespace Forguncy.CustomMenu
{
    public class TreeStyleEditorViewModel : PropertyChangedObjectBase
    {
        public LevelStyle Model
        {
            get
            {
                return new LevelStyle()
                {
                    SelectedBackColor = this.SelectedBackColor.Value,
                    SelectedForeColor = this.SelectedForeColor.Value
                };
            }
            set
            {
                // A null style leaves the current colors in place rather than clearing them.
                if (value == null)
                    return;
                this.SelectedBackColor = new ColorViewModel(value.SelectedBackColor);
                this.SelectedForeColor = new ColorViewModel(value.SelectedForeColor);
            }
        }

        private ColorViewModel _selectedBackColor;
        public ColorViewModel SelectedBackColor
        {
            get
            {
                // Lazy creation lets the Model getter read Value even when Model was never set.
                if (_selectedBackColor == null)
                {
                    _selectedBackColor = new ColorViewModel();
                }
                return _selectedBackColor;
            }
            set
            {
                // The comparison is by reference, so assigning a new ColorViewModel always
                // notifies, even if it holds the same color.
                if (_selectedBackColor != value)
                {
                    _selectedBackColor = value;
                    OnPropertyChanged(nameof(SelectedBackColor));
                }
            }
        }

        private ColorViewModel _selectedForeColor;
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
                    _selectedForeColor = value;
                    OnPropertyChanged(nameof(SelectedForeColor));
                }
            }
        }

        public TreeStyleEditorViewModel()
        {
        }
    }

    }

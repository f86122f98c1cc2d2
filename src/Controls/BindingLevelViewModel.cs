/*
 * Holds the editable settings of one level in a tree of data-binding levels: a display name, a
 * selection flag, and the name, value and master-related column names. Each setter raises a change
 * notification only when the new value differs, so reassigning the same value is silent. A level
 * keeps its parent (null for a root) and the builder context it was made with, and it owns a
 * lazily created collection of child levels. Subclasses decide how a child is created and how a
 * level and its subtree are validated.
 */
using System.Collections.ObjectModel;
using GrapeCity.Forguncy.CellTypes;


namespace Forguncy.CustomMenu.Controls
{
    public abstract class BindingLevelViewModel : CommonUtilities.PropertyChangedObjectBase, IViewModelProvider<BindingLevelViewModel>
    {
        /// <summary>
        /// Null marks a root level. Subclasses read it to decide whether the master-related column
        /// is shown and required.
        /// </summary>
        public BindingLevelViewModel? ParentViewModel { get; }

        public IBuilderContext BuilderContext { get; }

        public BindingLevelViewModel(BindingLevelViewModel? parentViewModel, IBuilderContext context)
        {
            ParentViewModel = parentViewModel;
            BuilderContext = context;
        }

        string _levelName;

        public string LevelName
        {
            get { return _levelName; }
            set
            {
                // String comparison by value, so setting an equal string raises no
                // PropertyChanged.
                if (_levelName != value)
                {
                    _levelName = value;
                    OnPropertyChanged("LevelName");
                }
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        string _nameColumn;
        private bool _isSelected;

        public string NameColumn
        {
            get { return _nameColumn; }
            set
            {
                if (_nameColumn != value)
                {
                    _nameColumn = value;
                    OnPropertyChanged("NameColumn");
                }
            }
        }

        string _valueColumn;

        public string ValueColumn
        {
            get { return _valueColumn; }
            set
            {
                if (_valueColumn != value)
                {
                    _valueColumn = value;
                    OnPropertyChanged("ValueColumn");
                }
            }
        }

        string _masterReletedColumn;

        public string MasterReletedColumn
        {
            get { return _masterReletedColumn; }
            set
            {
                if (_masterReletedColumn != value)
                {
                    _masterReletedColumn = value;
                    OnPropertyChanged("MasterReletedColumn");
                }
            }
        }

        ObservableCollection<BindingLevelViewModel>? _childBindingLevels;

        /// <summary>
        /// The getter never returns null despite the nullable type, because the first read creates
        /// an empty collection and every later read returns that same instance.
        /// </summary>
        public ObservableCollection<BindingLevelViewModel>? ChildBindingLevels
        {
            get
            {
                if (_childBindingLevels == null)
                {
                    _childBindingLevels = new ObservableCollection<BindingLevelViewModel>();
                }

                return _childBindingLevels;
            }
        }

        /// <summary>
        /// With hasParent false, the new level gets a null parent and is treated as a root by
        /// visibility and validation.
        /// </summary>
        public abstract BindingLevelViewModel? CreateChild(bool hasParent);

        public abstract bool Validate();
    }
}

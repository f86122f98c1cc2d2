/*
 * Holds the root levels of a binding tree and tracks which level is selected. CurrentBindingLevel
 * is the selection or, when nothing is selected, the first root level. Derived editors fill
 * BindingLevels through their Model setters, and the tree view writes SelectedBindingLevel back
 * when its selection changes.
 */
using CommonUtilities;
using Forguncy.CustomMenu.Controls;
using GrapeCity.Forguncy.CellTypes;
using System.Collections.ObjectModel;

namespace Forguncy.CustomMenu
{
    public class BindingLevelsEditorViewModel : PropertyChangedObjectBase
    {
        private ObservableCollection<BindingLevelViewModel> _bindingLevels;
        private BindingLevelViewModel _selectedBindingLevel;
        protected IBuilderContext BuilderContext { get; }
        public BindingLevelsEditorViewModel(IBuilderContext builderContext)
        {
            BuilderContext = builderContext;
        }

        /// <summary>
        /// Created on first read, so it is never null. The derived Model setters clear and refill
        /// this same instance rather than replacing it.
        /// </summary>
        public ObservableCollection<BindingLevelViewModel> BindingLevels
        {
            get
            {
                if (_bindingLevels == null)
                {
                    _bindingLevels = new ObservableCollection<BindingLevelViewModel>();

                }
                return _bindingLevels;
            }
        }

        public BindingLevelViewModel SelectedBindingLevel
        {
            get
            {
                return _selectedBindingLevel;
            }

            set
            {
                if (_selectedBindingLevel != value)
                {
                    _selectedBindingLevel = value;
                    this.OnPropertyChanged("SelectedBindingLevel");
                    // The level pane shows CurrentBindingLevel, which follows the selection.
                    this.OnPropertyChanged("CurrentBindingLevel");
                }
            }
        }
        public BindingLevelViewModel CurrentBindingLevel
        {
            get
            {
                // Falling back to the first root level needs at least one level to exist; the
                // derived Model setters add one whenever the loaded model is empty.
                var result = BindingLevels[0];
                if (SelectedBindingLevel != null)
                {
                    result = SelectedBindingLevel;
                }
                return result;
            }
        }
    }
}

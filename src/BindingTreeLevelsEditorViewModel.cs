/*
 * Converts between a saved BindingTreeLevelInfo chain and the editable tree of
 * BindingTreeLevelViewModel objects, with a choice between fixed-level and dynamic-level binding.
 * In fixed mode each depth is saved as a nested SubBindingTreeLevelInfo and every top-level entry
 * is validated. In dynamic mode only the root level is saved, and it must name a master related
 * column. Loading picks the mode from whether the root has that column, and the mode is copied
 * onto the level that CurrentBindingLevel returns.
 */
using Forguncy.CustomMenu.Controls;
using Forguncy.CustomMenu.Properties;
using GrapeCity.Forguncy.CellTypes;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Forguncy.CustomMenu
{
    public class BindingTreeLevelsEditorViewModel : BindingLevelsEditorViewModel
    {
        TreeBindingMode _treeBindingMode;
        private Dictionary<TreeBindingMode, string> _bindingModes;
        public BindingTreeLevelsEditorViewModel(IBuilderContext builderContext) : base(builderContext)
        {

        }

        public TreeBindingMode TreeBindingMode
        {
            get
            {
                return this._treeBindingMode;
            }
            set
            {
                if (this._treeBindingMode != value)
                {
                    this._treeBindingMode = value;
                    // CurrentBindingLevel is raised as well because its getter copies the mode
                    // onto the level, so that level must be read again.
                    this.OnPropertyChanged("CurrentBindingLevel");
                    this.OnPropertyChanged("TreeBindingMode");
                }
            }
        }

        /// <summary>
        /// Built once on first read; it maps each of the two modes to its resource text.
        /// </summary>
        public Dictionary<TreeBindingMode, string> BindingModes
        {
            get
            {
                if (_bindingModes == null)
                {
                    _bindingModes = new Dictionary<TreeBindingMode, string>();
                    _bindingModes.Add(TreeBindingMode.FixLevelMode, Resources.BindingTreeItemEditor_BindingMode_FixLevelMode);
                    _bindingModes.Add(TreeBindingMode.DynamicLevelMode, Resources.BindingTreeItemEditor_BindingMode_DynamicLevelMode);
                }
                return _bindingModes;
            }
        }

        public new BindingTreeLevelViewModel CurrentBindingLevel
        {
            get
            {
                // The base getter returns the selected level or the first root level. The mode is
                // copied onto it on every read, so the returned level carries the editor's current
                // mode.
                var result = base.CurrentBindingLevel as BindingTreeLevelViewModel;
                result.TreeBindingMode = TreeBindingMode;
                return result;
            }
        }
        public BindingTreeLevelInfo Model
        {
            get
            {
                var result = ConvertItemsInfo(this.BindingLevels);
                // In fixed mode the root's master column is dropped from the saved model, so
                // loading that model later selects fixed mode again.
                if (this.TreeBindingMode == TreeBindingMode.FixLevelMode)
                {
                    result.MasterTableReletedColumn = null;
                }
                return result;
            }
            set
            {
                BindingLevels.Clear();
                if (value != null)
                {
                    this.BindingLevels.Add(ConvertBindingTreeLevelViewModel(value, null));
                }

                if (BindingLevels.Count == 0)
                {
                    BindingLevels.Add(new BindingTreeLevelViewModel(null, BuilderContext)
                    {
                        LevelName = string.Format(Resources.BindingTreeItemEditor_DefaultNodeName, 1)
                    });
                }

                BindingLevels[0].IsSelected = true;

                // The mode comes from the loaded root: an empty master column gives fixed mode and
                // any value gives dynamic mode, matching what the Model getter saves in each mode.
                if (string.IsNullOrEmpty(BindingLevels[0].MasterReletedColumn))
                {
                    TreeBindingMode = TreeBindingMode.FixLevelMode;
                }
                else
                {
                    TreeBindingMode = TreeBindingMode.DynamicLevelMode;
                }
            }
        }

        private BindingTreeLevelInfo ConvertItemsInfo(ObservableCollection<BindingLevelViewModel> levelsViewModel)
        {
            if (levelsViewModel.FirstOrDefault() is BindingTreeLevelViewModel treeLevelViewModel)
            {
                var result = new BindingTreeLevelInfo()
                {
                    TableName = treeLevelViewModel.TableName,
                    ValueColumn = treeLevelViewModel.ValueColumn,
                    NameColumn = treeLevelViewModel.NameColumn,
                    LevelName = treeLevelViewModel.LevelName,
                    MasterTableReletedColumn = treeLevelViewModel.MasterReletedColumn,
                    QueryCondition = treeLevelViewModel.QueryCondition,
                    SortCondition = treeLevelViewModel.SortCondition
                };

                // Dynamic mode saves the root alone, with no sub levels, even when the tree still
                // holds child levels.
                if (this.TreeBindingMode == TreeBindingMode.DynamicLevelMode)
                {
                    return result;
                }

                // Fixed mode recurses into the first child of each level, giving one nested info
                // per depth and ending with null.
                result.SubBindingTreeLevelInfo = ConvertItemsInfo(treeLevelViewModel.ChildBindingLevels);
                return result;
            }

            return null;
        }

        private BindingTreeLevelViewModel ConvertBindingTreeLevelViewModel(BindingTreeLevelInfo levelInfo, BindingTreeLevelViewModel parentViewModel)
        {
            BindingTreeLevelViewModel levelViewModel = new BindingTreeLevelViewModel(parentViewModel, BuilderContext)
            {
                TableName = levelInfo.TableName,
                ValueColumn = levelInfo.ValueColumn,
                NameColumn = levelInfo.NameColumn,
                LevelName = levelInfo.LevelName,
                MasterReletedColumn = levelInfo.MasterTableReletedColumn,
                QueryCondition = levelInfo.QueryCondition,
                SortCondition = levelInfo.SortCondition
            };
            if (levelInfo.SubBindingTreeLevelInfo != null)
            {
                levelViewModel.ChildBindingLevels.Add(ConvertBindingTreeLevelViewModel(levelInfo.SubBindingTreeLevelInfo, levelViewModel));
            }
            return levelViewModel;
        }

        internal bool Validate()
        {
            if (this.TreeBindingMode == TreeBindingMode.DynamicLevelMode)
            {
                // Dynamic mode requires the root's master column. Without it an error box is shown
                // and validation fails before the level itself is checked.
                if (string.IsNullOrEmpty(BindingLevels[0].MasterReletedColumn))
                {
                    MessageBoxHelper.ShowErrorMessageBox(Resources.BindingTreeItemEditor_Error_MasterTableReletedColumnCantEmptyInDynamicLevelMode);
                    return false;
                }

                return BindingLevels[0].Validate();
            }

            foreach (var level in this.BindingLevels)
            {
                if (!level.Validate())
                {
                    return false;
                }
            }

            return true;
        }
    }
}

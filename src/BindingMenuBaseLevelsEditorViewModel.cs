/*
 * Converts between a saved BindingMenuBaseLevelInfo chain and the editable tree of
 * BindingMenuBaseLevelViewModel objects. Reading Model walks the first root level and the first
 * child at each depth into nested SubBindingMenuBaseLevelInfo objects. Writing Model rebuilds that
 * chain, parents each level to the one above it and selects the root. The editor kind decides
 * which columns are kept when saving and is handed to every level view model created here.
 */
using Forguncy.CustomMenu.Controls;
using GrapeCity.Forguncy.CellTypes;
using System.Collections.ObjectModel;
using System.Linq;

namespace Forguncy.CustomMenu
{
    public class BindingMenuBaseLevelsEditorViewModel:BindingLevelsEditorViewModel
    {
        public EditorKind EditorKind { get;}
        public BindingMenuBaseLevelsEditorViewModel(IBuilderContext builderContext, EditorKind editorKind) : base(builderContext)
        {
            EditorKind = editorKind;
        }
        public BindingMenuBaseLevelInfo Model
        {
            get
            {
                var result = ConvertItemsInfo(this.BindingLevels);
                // Only the root's master column is cleared; deeper levels keep the value that
                // ConvertItemsInfo copied.
                result.MasterListViewReletedColumn = null;
                return result;
            }
            set
            {
                BindingLevels.Clear();
                if (value != null)
                {
                    this.BindingLevels.Add(ConvertBindingMenuBaseLevelViewModel(value, null));
                }

                // A null or empty model still leaves one root level named with index 1, so the
                // tree and CurrentBindingLevel have a node to show.
                if (BindingLevels.Count == 0)
                {
                    BindingLevels.Add(new BindingMenuBaseLevelViewModel(null, this.BuilderContext,this.EditorKind)
                    {
                        LevelName = string.Format(Properties.Resources.BindingTreeItemEditor_DefaultNodeName, 1)
                    });
                }

                BindingLevels[0].IsSelected = true;
            }
        }
     
        private BindingMenuBaseLevelInfo ConvertItemsInfo(ObservableCollection<BindingLevelViewModel> levelsViewModel)
        {
            // Only the first entry of each collection is read, so siblings after the first are not
            // saved. An empty collection, or a first entry of another type, ends the chain with
            // null.
            if (levelsViewModel.FirstOrDefault() is BindingMenuBaseLevelViewModel menuBaseViewModel)
            {
                // Columns that the current editor kind does not use are written as null, so the
                // icon column is saved for every kind except mobile menus, the selected icon
                // column only for icon menus, and the expand column only for the desktop menu.
                var result = new BindingMenuBaseLevelInfo()
                {
                    ListViewName = menuBaseViewModel.ListViewName,
                    NameColumn = menuBaseViewModel.NameColumn,
                    ValueColumn = menuBaseViewModel.ValueColumn,
                    IconColumn = this.EditorKind != EditorKind.MobileMenu?menuBaseViewModel.IconColumn:null,
                    // 给图标菜单的使用的
                    SelectedIconColumn = this.EditorKind == EditorKind.IconMenu ? menuBaseViewModel.SelectedIconColumn:null,
                    LevelName = menuBaseViewModel.LevelName,
                    NotificationInfoColumn = menuBaseViewModel.NotifycationColumn,
                    IsExpandColumn = this.EditorKind == EditorKind.Menu ? menuBaseViewModel.IsExpandColumn:null,
                    MasterListViewReletedColumn = menuBaseViewModel.MasterReletedColumn
                };
                // Recursing into the children builds one nested info per depth. For example, root,
                // child and grandchild give three objects, and the last one has a null
                // SubBindingMenuBaseLevelInfo.
                result.SubBindingMenuBaseLevelInfo = ConvertItemsInfo(menuBaseViewModel.ChildBindingLevels);
                return result;
            }

            return null;
        }
        private BindingMenuBaseLevelViewModel ConvertBindingMenuBaseLevelViewModel(BindingMenuBaseLevelInfo levelInfo, BindingMenuBaseLevelViewModel parentViewModel)
        {
            BindingMenuBaseLevelViewModel levelViewModel = new BindingMenuBaseLevelViewModel(parentViewModel, BuilderContext,this.EditorKind)
            {
                ListViewName = levelInfo.ListViewName,
                NameColumn = levelInfo.NameColumn,
                ValueColumn = levelInfo.ValueColumn,
                LevelName = levelInfo.LevelName,
                IconColumn = levelInfo.IconColumn,
                SelectedIconColumn = levelInfo.SelectedIconColumn,
                NotifycationColumn = levelInfo.NotificationInfoColumn,
                IsExpandColumn = levelInfo.IsExpandColumn,
                MasterReletedColumn = levelInfo.MasterListViewReletedColumn,
            };
            // At most one child is rebuilt per level, mirroring the single
            // SubBindingMenuBaseLevelInfo that saving writes.
            if (levelInfo.SubBindingMenuBaseLevelInfo != null)
            {
                levelViewModel.ChildBindingLevels.Add(ConvertBindingMenuBaseLevelViewModel(levelInfo.SubBindingMenuBaseLevelInfo, levelViewModel));
            }
            return levelViewModel;
        }

        /// <summary>
        /// Checks only the top-level entries and stops at the first one whose Validate returns
        /// false.
        /// </summary>
        internal bool Validate()
        {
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

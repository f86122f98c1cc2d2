/*
 * Binding-level settings for menu-style editors, where each level reads its rows from a list view
 * on the current page rather than from a table. The required and optional column lists are built
 * from the chosen list view on first read and then cached. Setting ListViewName clears both caches
 * and notifies, so bound lists fetch fresh columns. EditorKind changes behaviour: icon menus hide
 * the master-related column and skip that check and child validation. Validate checks the required
 * fields in a fixed order, shows the first failure in a message box, then recurses into the
 * children.
 */
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using System.Windows.Controls;

namespace Forguncy.CustomMenu.Controls
{
    public class BindingMenuBaseLevelViewModel : BindingLevelViewModel
    {
        public BindingMenuBaseLevelViewModel(BindingMenuBaseLevelViewModel? parentViewModel, IBuilderContext context, EditorKind editorKind) : base(parentViewModel, context)
        {
            this.EditorKind = editorKind;
        }

        public EditorKind EditorKind { get; }

        /// <summary>
        /// Cache for the required column list. Null means it must be rebuilt on the next read.
        /// </summary>
        List<string>? _bindingListViewRequiredColList;

        public List<string>? BindingListViewRequiredColList
        {
            get
            {
                if (_bindingListViewRequiredColList == null)
                {
                    // When no list view is chosen, the list holds one blank entry so bound pickers
                    // still have an item.
                    if (string.IsNullOrEmpty(ListViewName))
                    {
                        _bindingListViewRequiredColList = new List<string>() { "" };
                        return _bindingListViewRequiredColList;
                    }

                    // Each list view is identified by the ListViewName of its first template cell,
                    // looked up among the list views of the builder's current page.
                    var selectedListViewInfo = BuilderContext.EnumAllListViewInfos(BuilderContext.PageName)
                        .FirstOrDefault(l => l.EnumAllTemplateCells().First().ListViewInfo.ListViewName == ListViewName);

                    // If no list view matches the chosen name, the cache becomes an empty list,
                    // not null.
                    _bindingListViewRequiredColList = selectedListViewInfo?.GetAllColumnNames() ??
                                                      new List<string>();
                }

                return _bindingListViewRequiredColList;
            }
        }

        List<string>? _bindingListViewOptionalColList;

        public List<string>? BindingListViewOptionalColList
        {
            get
            {
                if (_bindingListViewOptionalColList == null)
                {
                    // Copies the required list and puts a blank at index 0 so optional columns can
                    // be left unset; for example, required ["Id","Title"] gives optional
                    // ["","Id","Title"].
                    _bindingListViewOptionalColList = BindingListViewRequiredColList.ToList();

                    _bindingListViewOptionalColList.Insert(0, "");
                }

                return _bindingListViewOptionalColList;
            }
        }

        /// <summary>
        /// Filled once on first read and never cleared, so list views added to the page later are
        /// not seen by this instance.
        /// </summary>
        IEnumerable<string>? _listViewList;

        public IEnumerable<string>? ListViewList
        {
            get
            {
                if (_listViewList == null)
                {
                    _listViewList = BuilderContext.EnumAllListViewInfos(BuilderContext.PageName)
                        .Select(listViewInfos => listViewInfos.EnumAllTemplateCells().First().ListViewInfo.ListViewName) ??
                                    new List<string>();
                }

                return _listViewList;
            }
        }

        string _listViewName;

        public string ListViewName
        {
            get { return _listViewName; }
            set
            {
                if (_listViewName != value)
                {
                    _listViewName = value;
                    OnPropertyChanged("ListViewName");

                    // Both caches are cleared before the notifications fire, so the bound getters
                    // rebuild from the newly chosen list view instead of returning stale columns.
                    _bindingListViewRequiredColList = default;
                    _bindingListViewOptionalColList = default;

                    OnPropertyChanged("BindingListViewRequiredColList");
                    OnPropertyChanged("BindingListViewOptionalColList");
                }
            }
        }


        string _iconColumn;

        public string IconColumn
        {
            get { return _iconColumn; }
            set
            {
                if (_iconColumn != value)
                {
                    _iconColumn = value;
                    OnPropertyChanged("IconColumn");
                }
            }
        }

        string _selectedIconColumn;

        public string SelectedIconColumn
        {
            get { return _selectedIconColumn; }
            set
            {
                if (_selectedIconColumn != value)
                {
                    _selectedIconColumn = value;
                    OnPropertyChanged("SelectedIconColumn");
                }
            }
        }

        string _notifycationColumn;

        public string NotifycationColumn
        {
            get { return _notifycationColumn; }
            set
            {
                if (_notifycationColumn != value)
                {
                    _notifycationColumn = value;
                    OnPropertyChanged("NotifycationColumn");
                }
            }
        }

        string _isExpandColumn;

        public string IsExpandColumn
        {
            get { return _isExpandColumn; }
            set
            {
                if (_isExpandColumn != value)
                {
                    _isExpandColumn = value;
                    OnPropertyChanged("IsExpandColumn");
                }
            }
        }

        /// <summary>
        /// Collapsed for icon menus and for root levels, because only a child level in the other
        /// editor kinds relates to a master level.
        /// </summary>
        public Visibility ReletedColumnVisibility
        {
            get
            {
                if (EditorKind == EditorKind.IconMenu || ParentViewModel == null)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        public override BindingLevelViewModel? CreateChild(bool hasParent)
        {
            // The child shares this level's builder context and editor kind, so a whole tree stays
            // in one editor mode.
            return new BindingMenuBaseLevelViewModel(hasParent ? this : default, BuilderContext, this.EditorKind);
        }

        public override bool Validate()
        {
            // Checks run in order and stop at the first failure, so the user sees one message at a
            // time.
            if (string.IsNullOrEmpty(LevelName))
            {
                MessageBoxHelper.ShowErrorMessageBox(Properties.Resources.Error_LevelNameCanNottEmpty);
                return false;
            }

            if (string.IsNullOrEmpty(ListViewName))
            {
                MessageBoxHelper.ShowErrorMessageBox(Properties.Resources.Error_ListviewNameCannotEmpty);
                return false;
            }

            if (string.IsNullOrEmpty(NameColumn))
            {
                MessageBoxHelper.ShowErrorMessageBox(Properties.Resources.Error_NameColumnCannottEmpty);
                return false;
            }

            if (string.IsNullOrEmpty(ValueColumn))
            {
                MessageBoxHelper.ShowErrorMessageBox(Properties.Resources.Error_ValueColumnCannotEmpty);
                return false;
            }

            // Icon menus end validation here, so their levels skip the master-related check and
            // their children are not checked.
            if (EditorKind == EditorKind.IconMenu)
            {
                return true;
            }

            // A root level has no master, so only non-root levels must name the master-related
            // column.
            if (string.IsNullOrEmpty(MasterReletedColumn) && ParentViewModel != null)
            {
                MessageBoxHelper.ShowErrorMessageBox(Properties.Resources.BindingTreeItemEditor_Error_MasterTableReletedColumnCantEmpty);
                return false;
            }

            // Children are validated depth first; the first invalid descendant stops the walk and
            // fails the whole level.
            if (ChildBindingLevels != null)
            {
                foreach (var bindingLevel in ChildBindingLevels)
                {
                    if (!bindingLevel.Validate())
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}

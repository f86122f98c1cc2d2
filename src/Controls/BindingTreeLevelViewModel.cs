/*
 * Binding-level settings for tree editors, where each level reads its rows from a table chosen by
 * name. The column list follows the chosen table. Changing the table refreshes that list and drops
 * the query and sort conditions. TreeBindingMode decides whether the master-related column is
 * shown and required, and whether child levels are validated. CreateChild builds more levels of
 * the same kind that share the builder context.
 */
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Forguncy.CustomMenu.Controls
{
    public class BindingTreeLevelViewModel : BindingLevelViewModel
    {
        public BindingTreeLevelViewModel(BindingTreeLevelViewModel? parentViewModel, IBuilderContext context) : base(parentViewModel, context)
        {
        }

        TreeBindingMode _treeBindingMode;

        public TreeBindingMode TreeBindingMode
        {
            get { return _treeBindingMode; }
            set
            {
                if (_treeBindingMode != value)
                {
                    _treeBindingMode = value;
                    OnPropertyChanged("TreeBindingMode");
                    OnPropertyChanged("ReletedColumnVisibility");
                }
            }
        }

        /// <summary>
        /// Enumerates the builder's tables again on every read; nothing is cached here.
        /// </summary>
        public IEnumerable<string> TablesList => BuilderContext.EnumAllTableInfos()
            .Select(t => t.TableName) ?? new List<string>();

        public IEnumerable<string> ColumnsList
        {
            get
            {
                if (string.IsNullOrEmpty(TableName))
                {
                    return new List<string>();
                }

                // Calculated columns are left out. An unknown table name, or a table with no
                // columns, yields an empty list.
                return BuilderContext.EnumAllTableInfos()
                    .FirstOrDefault(t => t.TableName == TableName)?.Columns
                    ?.Where(c => c.ColumnKind != TableColumnKind.Calculated)
                    .Select(c => c.ColumnName) ?? new List<string>();
            }
        }

        public Visibility ReletedColumnVisibility
        {
            get
            {
                // Hidden only for a root level in fixed-level mode. The TreeBindingMode setter
                // also raises a change for this property, so the visibility follows mode changes.
                if (_treeBindingMode == TreeBindingMode.FixLevelMode && ParentViewModel == null)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        string _tableName;

        public string TableName
        {
            get { return _tableName; }
            set
            {
                if (_tableName != value)
                {
                    _tableName = value;
                    OnPropertyChanged("TableName");
                    OnPropertyChanged("ColumnsList");

                    // Clearing both conditions means ones built for the previous table are not
                    // carried over to the new one.
                    QueryCondition = null;
                    SortCondition = null;
                }
            }
        }

        /// <summary>
        /// Opaque values that come back from the builder's query-condition window and are handed to
        /// it again on the next edit.
        /// </summary>
        public object? QueryCondition { get; set; }

        public object? SortCondition { get; set; }


        public override BindingLevelViewModel? CreateChild(bool hasParent)
        {
            return new BindingTreeLevelViewModel(hasParent ? this : default, BuilderContext);
        }

        public override bool Validate()
        {
            if (string.IsNullOrEmpty(LevelName))
            {
                MessageBoxHelper.ShowErrorMessageBox(Properties.Resources
                    .BindingTreeItemEditor_Error_LevelNameCantEmpty);
                return false;
            }

            if (string.IsNullOrEmpty(TableName))
            {
                MessageBoxHelper.ShowErrorMessageBox(Properties.Resources
                    .BindingTreeItemEditor_Error_TableNameCantEmpty);
                return false;
            }


            if (string.IsNullOrEmpty(NameColumn))
            {
                MessageBoxHelper.ShowErrorMessageBox(Properties.Resources
                    .BindingTreeItemEditor_Error_NameColumnCantEmpty);
                return false;
            }

            if (string.IsNullOrEmpty(ValueColumn))
            {
                MessageBoxHelper.ShowErrorMessageBox(Properties.Resources
                    .BindingTreeItemEditor_Error_ValueColumnCantEmpty);
                return false;
            }


            if (string.IsNullOrEmpty(MasterReletedColumn))
            {
                // In dynamic-level mode every level needs the master-related column. In
                // fixed-level mode only non-root levels need it.
                if (TreeBindingMode == TreeBindingMode.DynamicLevelMode || ParentViewModel != null)
                {
                    MessageBoxHelper.ShowErrorMessageBox(Properties.Resources
                        .BindingTreeItemEditor_Error_MasterTableReletedColumnCantEmpty);
                    return false;
                }
            }

            // Dynamic-level mode returns here, so its child levels are never validated.
            if (TreeBindingMode == TreeBindingMode.DynamicLevelMode)
            {
                return true;
            }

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

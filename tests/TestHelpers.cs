using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace Forguncy.CustomMenu.Tests
{
    /// <summary>
    /// The designer's builder context as the editors see it: a page with list views and an
    /// application with tables. Windows are not opened in these tests.
    /// </summary>
    internal class TestBuilderContext : IBuilderContext
    {
        /// <summary>
        /// EnumAllTableInfos returns this list as is, so tables a test adds are seen by any later
        /// enumeration.
        /// </summary>
        public List<TableInfo> Tables { get; } = new List<TableInfo>();

        /// <summary>
        /// The key is the list view name and the value its column names; EnumAllListViewInfos
        /// ignores its pageName argument, so every page sees the same list views.
        /// </summary>
        public Dictionary<string, List<string>> ListViews { get; } = new Dictionary<string, List<string>>();

        public AuthenticationMode AuthenticationMode => AuthenticationMode.Combine;

        public UserServiceInfo UserServiceInfo { get; } = new UserServiceInfo();

        public string ForguncyUploadFilesFolderPath => "";

        public string PageName => "Page1";

        public IEnumerable<IListViewInfo> EnumAllListViewInfos(string pageName)
        {
            // Each call builds new TestListView objects, but each one keeps the dictionary's own
            // column list, so later edits to that list show through GetAllColumnNames.
            return ListViews.Select(listView => new TestListView(listView.Key, listView.Value));
        }

        public IEnumerable<TableInfo> EnumAllTableInfos()
        {
            return Tables;
        }

        /// <summary>
        /// Throwing here makes any code path that needs dependence cells or opens a window fail the
        /// test at once.
        /// </summary>
        public IEnumerable<object> EnumDependenceCells(object value) => throw new NotSupportedException();

        public IEnumerable<object> EnumDependenceCellsFromFormula(object formula) => throw new NotSupportedException();

        public ICommandWindow GetCommandWindow(CommandScope commandScope) => throw new NotSupportedException();

        public IQueryConditionWindow GetQueryConditionWindow(object queryCondition, string tableName) => throw new NotSupportedException();

        public ISortConditionWindow GetSortConditionWindow(object sortCondition, string tableName) => throw new NotSupportedException();

        public void HideParentDialog(object child) => throw new NotSupportedException();

        public void ShowParentDialog(object child) => throw new NotSupportedException();

        /// <summary>
        /// The list view serves as its own only template cell, so all of its columns appear under
        /// that one cell.
        /// </summary>
        private class TestListView : IListViewInfo, IListViewTemplateCell
        {
            private readonly List<string> _columns;

            public TestListView(string name, List<string> columns)
            {
                ListViewInfo = new ListViewCellInfo { ListViewName = name };
                _columns = columns;
            }

            public ListViewCellInfo ListViewInfo { get; }

            public IEnumerable<IListViewTemplateCell> EnumAllTemplateCells()
            {
                yield return this;
            }

            public List<string> GetAllColumnNames()
            {
                return _columns;
            }
        }
    }

    /// <summary>
    /// A query condition as the host stores it: a column of a table compared with a cell.
    /// </summary>
    internal class TestQueryCondition : IReferenceTable, IReferenceFormula, IPropertySearchable
    {
        public string TableName { get; set; }

        public string ColumnName { get; set; }

        public CellReference Cell { get; set; }

        public IEnumerable<LocatedObject<TableCheckInfo>> GetTableInfo(LocationIndicator location)
        {
            // One TableCheckInfo holding a single column is reported at the caller's location,
            // with no extra path segment added.
            var info = new TableCheckInfo(TableName);
            info.AddColumns(ColumnName);
            yield return new LocatedObject<TableCheckInfo>(info, location);
        }

        public void RenameTableColumnName(string tableName, string oldName, string newName)
        {
            // The column is renamed only when both the table and the column match, so a same-named
            // column in another table is left alone.
            if (TableName == tableName && ColumnName == oldName)
            {
                ColumnName = newName;
            }
        }

        public void RenameTableName(string oldName, string newName)
        {
            // A table rename updates only TableName; the column keeps its name.
            if (TableName == oldName)
            {
                TableName = newName;
            }
        }

        public IEnumerable<LocatedObject<object>> GetFormulaReferObjects(LocationIndicator location)
        {
            // The cell is reported even when it is null, as one formula reference at the given
            // location.
            yield return new LocatedObject<object>(Cell, location);
        }

        public IEnumerable<FindResultItem> EnumSearchableProperty(LocationIndicator location)
        {
            // Search reports only the column name; the table name and the cell are not searchable
            // here.
            yield return new FindResultItem { Location = location, Value = ColumnName };
        }
    }

    /// <summary>
    /// The tests import this class with using static, so nested items read as Item("Parent",
    /// Item("Child")).
    /// </summary>
    internal static class Items
    {
        /// <summary>
        /// An item with the given text and sub-items.
        /// </summary>
        public static ItemInfo Item(string text, params ItemInfo[] subItems)
        {
            var item = new ItemInfo { Text = text };
            // Sub-items are appended in argument order; with no arguments the params array is
            // empty and nothing is added.
            item.SubItems.AddRange(subItems);
            return item;
        }

        public static List<ItemInfo> List(params ItemInfo[] items)
        {
            return items.ToList();
        }
    }
}

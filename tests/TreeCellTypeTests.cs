/*
 * Tests ForguncyTreeCellType through its designer-facing members: binding mode, table, formula and
 * search enumeration, renames, command-list migration, style reset, property visibility and
 * generated cells. BoundTree builds the shared fixture, a two-level binding of Departments over
 * Employees with a query condition on each level. Its optional argument becomes the top level's
 * MasterTableReletedColumn, which chooses fixed or dynamic mode. Expected location paths are built
 * from resource strings, so they follow whatever text those resources hold.
 */
using System.Collections.Generic;
using System.Linq;
using Forguncy.CustomMenu.Properties;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using Xunit;
using static Forguncy.CustomMenu.Tests.Items;

namespace Forguncy.CustomMenu.Tests
{
    public class TreeCellTypeTests
    {
        /// <summary>
        /// Each level's condition points at a different cell, A1 or B1, so the tests can check the
        /// order of formula references. The sub level relates to its master through DepartmentID.
        /// </summary>
        private static ForguncyTreeCellType BoundTree(string topRelatedColumn = null)
        {
            return new ForguncyTreeCellType
            {
                IsBinding = true,
                BindingTreeLevelInfo = new BindingTreeLevelInfo
                {
                    LevelName = "Department",
                    TableName = "Departments",
                    ValueColumn = "ID",
                    NameColumn = "Name",
                    MasterTableReletedColumn = topRelatedColumn,
                    QueryCondition = new TestQueryCondition { TableName = "Departments", ColumnName = "Name", Cell = new CellReference { CellName = "A1" } },
                    SubBindingTreeLevelInfo = new BindingTreeLevelInfo
                    {
                        LevelName = "Employee",
                        TableName = "Employees",
                        ValueColumn = "ID",
                        NameColumn = "FullName",
                        MasterTableReletedColumn = "DepartmentID",
                        QueryCondition = new TestQueryCondition { TableName = "Employees", ColumnName = "DepartmentID", Cell = new CellReference { CellName = "B1" } }
                    }
                }
            };
        }

        [Fact]
        public void BindingModeFollowsTheTopLevelsRelatedColumn()
        {
            // An unbound default tree and an empty related column both give FixLevelMode; only a
            // non-empty column such as ParentID switches to DynamicLevelMode.
            Assert.Equal(TreeBindingMode.FixLevelMode, new ForguncyTreeCellType().TreeBindingMode);
            Assert.Equal(TreeBindingMode.FixLevelMode, BoundTree("").TreeBindingMode);
            Assert.Equal(TreeBindingMode.DynamicLevelMode, BoundTree("ParentID").TreeBindingMode);
        }

        [Fact]
        public void TableReferencesAppendLevelNamesInFixedModeOnly()
        {
            var root = new LocationIndicator();
            // Path prefix shared by every location reported from the bound levels.
            string bound = $"{Resources.TreeCellType_DisplayName} > {Resources.TreeCellTyoe_EditBindingTreeNodes}";

            var fixedTables = BoundTree().GetTableInfo(root).ToList();
            // Fixed mode yields four entries. Entries 0 and 1 are the level tables, top then sub.
            // Entry 3 is reported at the Department level's location.
            Assert.Equal(new[] { "Departments", "Employees", "Employees", "Departments" }, fixedTables.Select(t => t.Object.TableName));
            Assert.Equal(new[] { "ID", "Name" }, fixedTables[0].Object.Columns);
            // The sub level lists its related column after ID and FullName. The top level's
            // related column is null in fixed mode, so it adds none.
            Assert.Equal(new[] { "ID", "FullName", "DepartmentID" }, fixedTables[1].Object.Columns);
            Assert.Equal(bound + " > Department", fixedTables[0].Location.ToString());
            Assert.Equal(bound + " > Employee", fixedTables[1].Location.ToString());
            Assert.Equal(bound + " > Department", fixedTables[3].Location.ToString());

            // In dynamic mode, no entry gets a level name appended, and the top level lists
            // ParentID as its third column.
            var dynamicTables = BoundTree("ParentID").GetTableInfo(root).ToList();
            Assert.All(dynamicTables, t => Assert.Equal(bound, t.Location.ToString()));
            Assert.Equal(new[] { "ID", "Name", "ParentID" }, dynamicTables[0].Object.Columns);

            var unbound = BoundTree();
            // Turning binding off removes all table references, although the levels are still set.
            unbound.IsBinding = false;
            Assert.Empty(unbound.GetTableInfo(root));
        }

        [Fact]
        public void RenamesReachEveryLevelAndEveryCondition()
        {
            var tree = BoundTree();
            var top = tree.BindingTreeLevelInfo;
            var sub = top.SubBindingTreeLevelInfo;
            // Binding is turned off before renaming, to show that renames still reach the binding
            // levels while they are unused.
            tree.IsBinding = false;

            // The column rename below names the table Staff, so it only matches if this table
            // rename has already reached the sub level and its condition.
            tree.RenameTableName("Employees", "Staff");
            tree.RenameTableColumnName("Staff", "DepartmentID", "DeptID");
            // ID becomes Code only in the Departments level; the Employees level keeps ID, and the
            // top condition's Name column is untouched.
            tree.RenameTableColumnName("Departments", "ID", "Code");

            Assert.Equal("Departments", top.TableName);
            Assert.Equal("Staff", sub.TableName);
            Assert.Equal("Staff", ((TestQueryCondition)sub.QueryCondition).TableName);
            Assert.Equal("DeptID", sub.MasterTableReletedColumn);
            Assert.Equal("DeptID", ((TestQueryCondition)sub.QueryCondition).ColumnName);
            Assert.Equal("Code", top.ValueColumn);
            Assert.Equal("ID", sub.ValueColumn);
            Assert.Equal("Name", ((TestQueryCondition)top.QueryCondition).ColumnName);
        }

        [Fact]
        public void ALoadedCommandListMovesIntoTheTreeClickCommand()
        {
            var tree = new ForguncyTreeCellType();
            var commands = new List<Command> { new PlainCommand { Name = "Run" } };

            // After the list is set and then null is assigned, the list is expected on
            // TreeClickCommand while CommandList reads null. The null assignment must not clear
            // the list that moved.
            tree.CommandList = commands;
            tree.CommandList = null;

            Assert.Same(commands, tree.TreeClickCommand.CommandList);
            Assert.Null(tree.CommandList);
            // GetCommandList reports the moved list once, under the click-command path.
            var located = tree.GetCommandList(new LocationIndicator()).Single();
            Assert.Same(commands, located.Object);
            Assert.Equal($"{Resources.TreeCellType_DisplayName} > {Resources.EditTreeCommand} > {Resources.TreeCellType_EditCommand}", located.Location.ToString());
        }

        [Fact]
        public void ANewTemplateKeyDropsTheTreeStyle()
        {
            var tree = new ForguncyTreeCellType { TemplateKey = "_RS_Normal_Style1", TreeStyleInfo = new LevelStyle { SelectedBackColor = "#eeeeee" } };

            // Assigning the same key keeps the style; only a different key clears it.
            tree.TemplateKey = "_RS_Normal_Style1";
            Assert.NotNull(tree.TreeStyleInfo);

            tree.TemplateKey = "Other";
            Assert.Null(tree.TreeStyleInfo);
        }

        [Fact]
        public void DesignerShowsEachTreePropertyOnlyWhereItApplies()
        {
            // On an unbound default tree, Items and TreeClickCommand are shown, while the binding,
            // CommandList, style and expanded-level properties are hidden.
            var tree = new ForguncyTreeCellType();
            Assert.True(tree.GetDesignerPropertyVisible(nameof(tree.Items)));
            Assert.False(tree.GetDesignerPropertyVisible(nameof(tree.BindingTreeLevelInfo)));
            Assert.False(tree.GetDesignerPropertyVisible(nameof(tree.CommandList)));
            Assert.False(tree.GetDesignerPropertyVisible(nameof(tree.TreeStyleInfo)));
            Assert.False(tree.GetDesignerPropertyVisible(nameof(tree.SpecifyExpandedLevel)));
            Assert.True(tree.GetDesignerPropertyVisible(nameof(tree.TreeClickCommand)));

            // Binding swaps Items for BindingTreeLevelInfo, and ExpandSpecifiedLevel reveals
            // SpecifyExpandedLevel.
            tree.IsBinding = true;
            tree.DefaultExpandStyle = ExpandStyleOfTree.ExpandSpecifiedLevel;
            Assert.False(tree.GetDesignerPropertyVisible(nameof(tree.Items)));
            Assert.True(tree.GetDesignerPropertyVisible(nameof(tree.BindingTreeLevelInfo)));
            Assert.True(tree.GetDesignerPropertyVisible(nameof(tree.SpecifyExpandedLevel)));
        }

        [Fact]
        public void TreeFindsFormulasAndSearchInItemsConditionsAndClickCommand()
        {
            var tree = BoundTree();
            var child = Item("Child");
            child.Value = "c";
            tree.Items = List(Item("Parent", child));
            tree.TreeClickCommand.LevelTo = new CellReference { CellName = "D4" };
            var root = new LocationIndicator();
            string bound = $"{Resources.TreeCellType_DisplayName} > {Resources.TreeCellTyoe_EditBindingTreeNodes}";

            var formulas = tree.GetFormulaReferObjects(root).ToList();
            // Formula references come in this order: top condition, sub condition, then the click
            // command's LevelTo. Each prints as its cell name prefixed with "=".
            Assert.Equal(new[] { "=A1", "=B1", "=D4" }, formulas.Select(f => f.Object.ToString()));
            Assert.Equal(bound + " > Employee", formulas[1].Location.ToString());
            Assert.Equal($"{Resources.TreeCellType_DisplayName} > {Resources.EditTreeCommand} > {Resources.Node_LevelIndex}", formulas[2].Location.ToString());

            var search = tree.EnumSearchableProperty(root).ToList();
            // Search entry 5 is the child item's Value, found under the path of item texts.
            Assert.Equal($"Parent > Child > {Resources.MenuItemsEditor_ValueLabel}", search[5].Location.ToString());
            Assert.Equal("c", search[5].Value);
            // Bound levels nest in fixed mode.
            Assert.Equal($"{Resources.TreeCellTyoe_EditBindingTreeNodes} > Department > Employee", search[9].Location.ToString());
            Assert.Equal("DepartmentID", search[9].Value);
            Assert.Equal("=D4", search.Last().Value);

            // Without binding, both condition cells drop out of the formulas, leaving only D4, and
            // the search count shrinks to 11.
            tree.IsBinding = false;
            Assert.Single(tree.GetFormulaReferObjects(root));
            Assert.Equal(11, tree.EnumSearchableProperty(root).Count());
        }

        [Fact]
        public void TreeGeneratesCellsAndDocumentsItsClickCommand()
        {
            var tree = new ForguncyTreeCellType();
            // NameTo is a CellReference, but ValueTo is a plain string, so only E5 is expected
            // among the force-generated cells.
            tree.TreeClickCommand.NameTo = new CellReference { CellName = "E5" };
            tree.TreeClickCommand.ValueTo = "E6";

            Assert.Equal("E5", tree.GetForceGenerateCells().Single().CellName);
            var properties = tree.GetDocProperties(default, default, default);
            // The document property is keyed by the command and node-name resource texts joined by
            // "-", and it holds the same NameTo object.
            Assert.Same(tree.TreeClickCommand.NameTo, properties.Single(p => p.Item1 == Resources.EditTreeCommand + "-" + Resources.Node_Name).Item2);
        }
    }
}

/*
 * Drives the designer's editor view models the way their dialogs do. Each test assigns Model,
 * changes the bound properties, then reads Model back to see what would be saved. A shared test
 * context supplies two list views and one table so that the binding editors have columns to offer.
 * The tests cover level style editors, menu and tree binding level editors, the helpers that add
 * and delete levels, the click command and tree style editors, and the role grid.
 */
using System.Collections.Generic;
using System.Linq;
using Forguncy.CustomMenu.Controls;
using Forguncy.CustomMenu.Properties;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using Xunit;

namespace Forguncy.CustomMenu.Tests
{
    public class EditorViewModelTests
    {
        /// <summary>
        /// Builds a fresh context on each call so that tests never share lists; the calculated Age
        /// column shows that such columns are left out of column lists.
        /// </summary>
        private static TestBuilderContext Context()
        {
            var context = new TestBuilderContext();
            context.ListViews.Add("Categories", new List<string> { "ID", "Name", "Icon" });
            context.ListViews.Add("Products", new List<string> { "ID", "Title", "CategoryID" });
            context.Tables.Add(new TableInfo
            {
                TableName = "Employees",
                Columns =
                {
                    new ColumnInfo { ColumnName = "ID" },
                    new ColumnInfo { ColumnName = "FullName" },
                    new ColumnInfo { ColumnName = "Age", ColumnKind = TableColumnKind.Calculated }
                }
            });
            return context;
        }

        [Fact]
        public void LevelStyleEditorPadsToTheDepthShowsPointsAndSavesPixels()
        {
            // Depth 3 with a single saved style, so the editor pads its rows to three.
            var editor = new MenuLevelStyleEditorViewModel(3, EditorKind.Menu);
            editor.Model = new List<LevelStyle> { new LevelStyle { FontSize = 16, Height = 45, BackColor = "#111111" } };

            Assert.Equal(new[] { "Level 1", "Level 2", "Level 3" }, editor.MenuLevelsStyle.Select(l => l.ToString()));
            Assert.Same(editor.MenuLevelsStyle[0], editor.SelectedMenuLevelStyle);
            // The model's 16 px font is shown as 12 points (16 × 0.75).
            Assert.Equal(12, editor.MenuLevelsStyle[0].FontSize);
            // Padded rows start with nothing set.
            Assert.Null(editor.MenuLevelsStyle[1].FontSize);

            editor.MenuLevelsStyle[0].FontSize = 9;
            var saved = editor.Model;
            Assert.Equal(3, saved.Count);
            // The 9 points typed in are saved back as 12 pixels (9 ÷ 0.75); the precision argument
            // of 6 allows for floating-point rounding in the conversion.
            Assert.Equal(12, saved[0].FontSize.Value, 6);
            Assert.Equal(45, saved[0].Height);
            Assert.Equal("#111111", saved[0].BackColor);
            // Padded levels are saved as well, so the saved list has three entries, and the
            // colours that were never set stay null.
            Assert.Null(saved[2].BackColor);

            // A null model yields no rows rather than padded defaults.
            editor.Model = null;
            Assert.Empty(editor.MenuLevelsStyle);
        }

        [Fact]
        public void LevelStyleChangesPassDownToDeeperLevelsThatFollowButNotToOnesSetOnTheirOwn()
        {
            // In the mobile kind at depth 3, the first two levels differ in height while all three
            // share one fore colour.
            var editor = new MenuLevelStyleEditorViewModel(3, EditorKind.MobileMenu);
            editor.Model = new List<LevelStyle>
            {
                new LevelStyle { ForeColor = "black", Height = 40 },
                new LevelStyle { ForeColor = "black", Height = 30 },
                new LevelStyle { ForeColor = "black" }
            };
            var levels = editor.MenuLevelsStyle;

            levels[0].ForeColor = new ColorViewModel("white");
            levels[0].Height = 50;
            levels[0].FontFamily = "Arial";
            levels[0].Bold = true;

            // Fore colour and font family reached the deeper levels whose value matched level 1
            // before the change.
            Assert.Equal(new[] { "white", "white", "white" }, levels.Select(l => l.ForeColor.Value));
            // The new height 50 stopped at level 2, whose own 30 differed from the old 40, and
            // level 3, saved without a height, reads 0 rather than 50.
            Assert.Equal(new double?[] { 50, 30, 0 }, levels.Select(l => l.Height));
            Assert.Equal(new[] { "Arial", "Arial", "Arial" }, levels.Select(l => l.FontFamily));
            // Bold set on level 1 stays on level 1 only.
            Assert.Equal(new bool?[] { true, null, null }, levels.Select(l => l.Bold));

            levels[2].Width = -5;
            // A negative width is rejected, so the level reads as unset.
            Assert.Null(levels[2].Width);

            var padded = new MenuLevelStyleEditorViewModel(2, EditorKind.Menu);
            padded.Model = new List<LevelStyle>();
            padded.MenuLevelsStyle[1].BackColor = new ColorViewModel("red");
            // Level 2 was set to red first, so it no longer matches level 1 and keeps red when
            // level 1 turns blue.
            padded.MenuLevelsStyle[0].BackColor = new ColorViewModel("blue");
            Assert.Equal(new[] { "blue", "red" }, padded.MenuLevelsStyle.Select(l => l.BackColor.Value));
        }

        [Fact]
        public void BoundMenuLevelsSaveTheColumnsOfTheirEditorKind()
        {
            // One info object is run through each editor kind; the root carries a master column it
            // has no use for, and the sub level carries a real one.
            var info = new BindingMenuBaseLevelInfo
            {
                LevelName = "Category", ListViewName = "Categories", NameColumn = "Name", ValueColumn = "ID",
                IconColumn = "Icon", SelectedIconColumn = "Icon", NotificationInfoColumn = "Name", IsExpandColumn = "ID", MasterListViewReletedColumn = "X",
                SubBindingMenuBaseLevelInfo = new BindingMenuBaseLevelInfo { LevelName = "Product", ListViewName = "Products", MasterListViewReletedColumn = "CategoryID" }
            };

            // Loads the info into a new editor of the given kind and returns what that editor
            // would save.
            BindingMenuBaseLevelInfo Save(EditorKind kind)
            {
                var editor = new BindingMenuBaseLevelsEditorViewModel(Context(), kind);
                editor.Model = info;
                return editor.Model;
            }

            var menu = Save(EditorKind.Menu);
            // The menu kind keeps the icon, expand and notification columns but drops the selected
            // icon column.
            Assert.Equal(("Icon", (string)null, "ID", "Name"), (menu.IconColumn, menu.SelectedIconColumn, menu.IsExpandColumn, menu.NotificationInfoColumn));
            // The root's master column is dropped, while the sub level keeps its link to its
            // parent list view.
            Assert.Null(menu.MasterListViewReletedColumn);
            Assert.Equal("CategoryID", menu.SubBindingMenuBaseLevelInfo.MasterListViewReletedColumn);
            var icon = Save(EditorKind.IconMenu);
            // The icon menu kind keeps both icon columns but not the expand column.
            Assert.Equal(("Icon", "Icon", (string)null), (icon.IconColumn, icon.SelectedIconColumn, icon.IsExpandColumn));
            var mobile = Save(EditorKind.MobileMenu);
            // The mobile kind drops all three columns.
            Assert.Equal(((string)null, (string)null, (string)null), (mobile.IconColumn, mobile.SelectedIconColumn, mobile.IsExpandColumn));

            var empty = new BindingMenuBaseLevelsEditorViewModel(Context(), EditorKind.Menu);
            empty.Model = null;
            // With no model, the editor starts a single level named by formatting the default-name
            // resource with 1, and selects it.
            Assert.Equal(string.Format(Resources.BindingTreeItemEditor_DefaultNodeName, 1), empty.BindingLevels.Single().LevelName);
            Assert.True(empty.BindingLevels[0].IsSelected);
        }

        [Fact]
        public void BoundMenuLevelOffersTheColumnsOfItsListView()
        {
            // A level with no parent lists every list view in the context.
            var level = new BindingMenuBaseLevelViewModel(null, Context(), EditorKind.Menu);
            Assert.Equal(new[] { "Categories", "Products" }, level.ListViewList);

            level.ListViewName = "Categories";
            Assert.Equal(new[] { "ID", "Name", "Icon" }, level.BindingListViewRequiredColList);
            // The required list holds exactly the chosen view's columns; the optional list adds a
            // leading empty entry meaning no column.
            Assert.Equal(new[] { "", "ID", "Name", "Icon" }, level.BindingListViewOptionalColList);

            level.ListViewName = "Products";
            // Changing the list view refreshes the lists.
            Assert.Equal(new[] { "", "ID", "Title", "CategoryID" }, level.BindingListViewOptionalColList);
        }

        [Fact]
        public void BoundTreeLevelsReadTheModeFromTheFirstLevelAndSaveByMode()
        {
            // A root with a master column, a query condition and one sub level.
            var info = new BindingTreeLevelInfo
            {
                LevelName = "Employee", TableName = "Employees", ValueColumn = "ID", NameColumn = "FullName", MasterTableReletedColumn = "ManagerID",
                QueryCondition = new TestQueryCondition(),
                SubBindingTreeLevelInfo = new BindingTreeLevelInfo { LevelName = "Task", TableName = "Tasks", MasterTableReletedColumn = "EmployeeID" }
            };
            var editor = new BindingTreeLevelsEditorViewModel(Context());

            editor.Model = info;
            // Because the first level names a master column, the editor opens in dynamic level
            // mode, and the current level reports that mode too.
            Assert.Equal(TreeBindingMode.DynamicLevelMode, editor.TreeBindingMode);
            Assert.Equal(TreeBindingMode.DynamicLevelMode, editor.CurrentBindingLevel.TreeBindingMode);
            var dynamicModel = editor.Model;
            // Dynamic mode saves the root with its master column and the same condition object,
            // but with no sub levels.
            Assert.Equal("ManagerID", dynamicModel.MasterTableReletedColumn);
            Assert.Same(info.QueryCondition, dynamicModel.QueryCondition);
            Assert.Null(dynamicModel.SubBindingTreeLevelInfo);

            // Switching to fixed mode keeps the sub level and clears the root's master column.
            editor.TreeBindingMode = TreeBindingMode.FixLevelMode;
            var fixedModel = editor.Model;
            Assert.Null(fixedModel.MasterTableReletedColumn);
            Assert.Equal("EmployeeID", fixedModel.SubBindingTreeLevelInfo.MasterTableReletedColumn);

            info.MasterTableReletedColumn = null;
            // Without a master column on the first level, the same info loads in fixed mode.
            editor.Model = info;
            Assert.Equal(TreeBindingMode.FixLevelMode, editor.TreeBindingMode);
        }

        [Fact]
        public void BoundTreeLevelOffersStoredColumnsAndANewTableClearsTheConditions()
        {
            var level = new BindingTreeLevelViewModel(null, Context()) { TableName = "Employees" };
            level.QueryCondition = new TestQueryCondition();
            level.SortCondition = new object();

            // Only tables are offered, and the calculated Age column is left out of the columns.
            Assert.Equal(new[] { "Employees" }, level.TablesList);
            Assert.Equal(new[] { "ID", "FullName" }, level.ColumnsList);

            // Reassigning the same table keeps the conditions. A different table clears both
            // conditions and, because the context has no such table, leaves no columns.
            level.TableName = "Employees";
            Assert.NotNull(level.QueryCondition);
            level.TableName = "Other";
            Assert.Null(level.QueryCondition);
            Assert.Null(level.SortCondition);
            Assert.Empty(level.ColumnsList);
        }

        [Fact]
        public void SelectingALevelRaisesTheCurrentLevel()
        {
            var editor = new BindingTreeLevelsEditorViewModel(Context());
            editor.Model = null;
            var raised = new List<string>();
            // The handler is attached after loading, so only the notifications raised by the
            // selection are recorded.
            editor.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);

            editor.SelectedBindingLevel = editor.BindingLevels[0];

            Assert.Contains("CurrentBindingLevel", raised);
        }

        [Fact]
        public void LevelsAreAddedUnderTheDeepestAndAFreshRootFollowsTheLastDelete()
        {
            var editor = new BindingMenuBaseLevelsEditorViewModel(Context(), EditorKind.Menu);
            // A null model leaves one root level to build on.
            editor.Model = null;
            var levels = editor.BindingLevels;

            // Each call adds one child under the deepest level, names it with the next number and
            // selects it.
            TreeViewOption.AddChildNodeToLastLevel(levels);
            TreeViewOption.AddChildNodeToLastLevel(levels);
            var second = levels[0].ChildBindingLevels.Single();
            var third = second.ChildBindingLevels.Single();
            Assert.Equal(new[] { "Level 1", "Level 2", "Level 3" }, new[] { levels[0], second, third }.Select(l => l.LevelName));
            Assert.True(third.IsSelected);
            Assert.Same(second, third.ParentViewModel);

            // The predicate is given the deepest level; when it returns true, as it does here for
            // a level that has a parent, no child is added.
            TreeViewOption.AddChildNodeToLastLevel(levels, last => last.ParentViewModel != null);
            Assert.Empty(third.ChildBindingLevels);

            second.LevelName = "Products";
            TreeViewOption.DeleteNode(levels, third);
            TreeViewOption.AddChildNodeToLastLevel(levels);
            // After level 2 is renamed and level 3 is deleted, the new level is named "Level 2"
            // rather than "Level 3", so the number does not follow the depth.
            Assert.Equal("Level 2", second.ChildBindingLevels.Single().LevelName);

            var root = levels[0];
            // Deleting the only root would leave the list empty, so a new root is built in its
            // place.
            TreeViewOption.DeleteNode(levels, root);
            var fresh = Assert.IsType<BindingMenuBaseLevelViewModel>(levels.Single());
            Assert.NotSame(root, fresh);
            Assert.Equal("Level 1", fresh.LevelName);
            Assert.True(fresh.IsSelected);
            Assert.Null(fresh.ParentViewModel);
            // The replacement keeps the editor kind of the deleted root.
            Assert.Equal(EditorKind.Menu, fresh.EditorKind);
        }

        [Fact]
        public void ClickCommandTargetsAndClonedCommandsRoundTrip()
        {
            var command = new PlainCommand { Name = "Open" };
            // ValueTo is a cell reference, NameTo is empty and LevelTo is a plain number.
            var setting = new ClickCommandSetting { ValueTo = new CellReference { CellName = "A1" }, LevelTo = 2 };
            setting.CommandList.Add(command);
            var viewModel = new ClickCommandViewModel();

            viewModel.Model = setting;
            // NameTo is edited through its own sub view model.
            viewModel.NameTo.Value = "B2";
            var saved = viewModel.Model;

            // The untouched target is saved as the very same instance.
            Assert.Same(setting.ValueTo, saved.ValueTo);
            Assert.Equal("B2", saved.NameTo);
            Assert.Equal(2, saved.LevelTo);
            var savedCommand = Assert.IsType<PlainCommand>(saved.CommandList.Single());
            // Commands are saved as copies of the loaded ones, not as the same objects.
            Assert.NotSame(command, savedCommand);
            Assert.Equal("Open", savedCommand.Name);
        }

        [Fact]
        public void TreeStyleEditorKeepsTheSelectedColours()
        {
            var viewModel = new TreeStyleEditorViewModel();
            viewModel.Model = new LevelStyle { SelectedBackColor = "#eeeeee", SelectedForeColor = "#333333", BackColor = "#ffffff" };
            // A null model does not clear the selected colours loaded before it.
            viewModel.Model = null;
            viewModel.SelectedForeColor = new ColorViewModel("#000000");

            var saved = viewModel.Model;
            // The selected colours are saved, but the plain background loaded first is not.
            Assert.Equal(("#eeeeee", "#000000", (string)null), (saved.SelectedBackColor, saved.SelectedForeColor, saved.BackColor));
        }

        [Fact]
        public void RoleRowsFollowTheAuthenticationModeAndTheAllRolesBox()
        {
            // In login mode with anonymous and Sales allowed, the first row is the login user
            // role, and it counts as allowed because anonymous is.
            var login = new RoleAuthorityViewModel(new[] { "Sales", "Admin" }, new List<string> { DefaultRoleManager.FGC_Anonymous, "Sales" }, AuthenticationMode.Login);
            Assert.Equal(new[] { DefaultRoleManager.FGC_LoginUser, "Sales", "Admin" }, login.RoleList.Select(r => r.RoleValue));
            Assert.Equal(new[] { true, true, false }, login.RoleList.Select(r => r.CanVisit));
            // Mixed rows leave the all-roles box indeterminate.
            Assert.Null(login.AllRoleCanVisit);

            login.AllRoleCanVisit = true;
            Assert.All(login.RoleList, r => Assert.True(r.CanVisit));
            // Unticking one row sets the box back to indeterminate.
            login.RoleList[2].CanVisit = false;
            Assert.Null(login.AllRoleCanVisit);

            // Combine mode lists both the anonymous and the login user roles, and with nothing
            // allowed the box is unticked.
            var combine = new RoleAuthorityViewModel(new string[0], new List<string>(), AuthenticationMode.Combine);
            Assert.Equal(new[] { DefaultRoleManager.FGC_Anonymous, DefaultRoleManager.FGC_LoginUser }, combine.RoleList.Select(r => r.RoleValue));
            Assert.False(combine.AllRoleCanVisit);
        }
    }
}

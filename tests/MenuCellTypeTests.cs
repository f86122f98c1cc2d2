/*
 * Exercises the menu cell types the designer hosts. The tests cover how level styles follow the
 * items or the bound levels, how a template resets colours, which properties the designer shows,
 * and how icon and mobile menus trim depth. They also check how commands, formulas, searchable
 * text, permissions, icon files, forced cells and document properties are gathered. Location paths
 * are checked against the resource strings they are built from, and two helpers build and measure
 * chains of bound levels.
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
    public class MenuCellTypeTests
    {
        /// <summary>
        /// Builds from the innermost level outwards, so L1/View1 is the root and Chain(3) nests L1
        /// → L2 → L3; a depth of 0 gives null.
        /// </summary>
        private static BindingMenuBaseLevelInfo Chain(int depth)
        {
            BindingMenuBaseLevelInfo level = null;
            for (int i = depth; i > 0; i--)
            {
                level = new BindingMenuBaseLevelInfo { LevelName = "L" + i, ListViewName = "View" + i, SubBindingMenuBaseLevelInfo = level };
            }
            return level;
        }

        private static int Depth(BindingMenuBaseLevelInfo level)
        {
            // Counts levels by following the sub level links; null counts as 0.
            return level == null ? 0 : 1 + Depth(level.SubBindingMenuBaseLevelInfo);
        }

        [Fact]
        public void ItemsDeeperThanTheStylesPadTheLevelStylesWithCopiesOfTheDeepest()
        {
            var menu = new ForguncyMenuCellType();
            menu.MenuLevelsStyle.Add(new LevelStyle { BackColor = "#111111", FontSize = 12 });

            // With items three deep and one style, the list is padded to three.
            menu.Items = List(Item("A", Item("B", Item("C"))));

            Assert.Equal(3, menu.GetLevelCount());
            Assert.Equal(3, menu.MenuLevelsStyle.Count);
            Assert.All(menu.MenuLevelsStyle, style => Assert.Equal("#111111", style.BackColor));
            // The added styles are copies of the deepest one, not the same object.
            Assert.NotSame(menu.MenuLevelsStyle[0], menu.MenuLevelsStyle[2]);
        }

        [Fact]
        public void LevelStylesFollowOnlyTheSourceOfTheActiveModeAndNeverShrink()
        {
            var menu = new ForguncyMenuCellType();
            menu.BindingMenuLevelInfo = Chain(3);
            // The menu is not bound yet, so the binding chain adds no styles.
            Assert.Empty(menu.MenuLevelsStyle);

            menu.IsBinding = true;
            // GetLevelCount follows the chain once bound, but switching IsBinding alone adds no
            // styles, as the count of 2 below shows.
            Assert.Equal(3, menu.GetLevelCount());
            menu.BindingMenuLevelInfo = Chain(2);
            Assert.Equal(2, menu.MenuLevelsStyle.Count);
            menu.BindingMenuLevelInfo = Chain(1);
            // A shorter chain does not remove styles.
            Assert.Equal(2, menu.MenuLevelsStyle.Count);

            // With no style to copy, a new level starts from the gray theme.
            Assert.Equal(ColorHelper.GetDefaultMenuLevelStyle(MenuColorTheme.Gray, 0).BackColor, menu.MenuLevelsStyle[0].BackColor);
        }

        [Fact]
        public void ANewTemplateKeyClearsEveryLevelsColoursAndKeepsFontsAndSizes()
        {
            var menu = new ForguncyMenuCellType();
            menu.MenuLevelsStyle.Add(ColorHelper.GetDefaultMenuLevelStyle(MenuColorTheme.Dark, 0));
            menu.MenuLevelsStyle.Add(ColorHelper.GetDefaultMenuLevelStyle(MenuColorTheme.Dark, 1));

            // A new key clears all six colour properties on every level.
            menu.TemplateKey = "_RS_Dark_ThemeStyle2";

            Assert.All(menu.MenuLevelsStyle, style =>
            {
                Assert.Null(style.BackColor);
                Assert.Null(style.ForeColor);
                Assert.Null(style.HoverBackColor);
                Assert.Null(style.HoverForeColor);
                Assert.Null(style.SelectedBackColor);
                Assert.Null(style.SelectedForeColor);
            });
            Assert.Equal(ColorHelper.DefaultFontSize_Level1, menu.MenuLevelsStyle[0].FontSize);
            Assert.Equal(ColorHelper.DefaultHeight_GE_Level2, menu.MenuLevelsStyle[1].Height);

            menu.MenuLevelsStyle[0].BackColor = "#123456";
            // Setting the same key again keeps a colour set afterwards, so only a changed key
            // clears the colours.
            menu.TemplateKey = "_RS_Dark_ThemeStyle2";
            Assert.Equal("#123456", menu.MenuLevelsStyle[0].BackColor);

            // Levels added under a template start without colours too.
            menu.Items = List(Item("A", Item("B", Item("C"))));
            Assert.Null(menu.MenuLevelsStyle[2].BackColor);
            Assert.Equal(ColorHelper.DefaultFontSize_GE_Level2, menu.MenuLevelsStyle[2].FontSize);
        }

        [Fact]
        public void DesignerShowsEachMenuPropertyOnlyWhereItApplies()
        {
            var menu = new ForguncyMenuCellType { Orientation = MenuOrientation.Horizontal };
            // A horizontal menu hides both expand options.
            Assert.False(menu.GetDesignerPropertyVisible(nameof(menu.IsSingleExpand)));
            Assert.False(menu.GetDesignerPropertyVisible(nameof(menu.DefaultExpandStyle)));

            menu.Orientation = MenuOrientation.Vertical;
            Assert.True(menu.GetDesignerPropertyVisible(nameof(menu.IsSingleExpand)));
            Assert.True(menu.GetDesignerPropertyVisible(nameof(menu.DefaultExpandStyle)));
            menu.IsSingleExpand = true;
            // Single expand hides the default expand style.
            Assert.False(menu.GetDesignerPropertyVisible(nameof(menu.DefaultExpandStyle)));

            Assert.True(menu.GetDesignerPropertyVisible(nameof(menu.Items)));
            Assert.False(menu.GetDesignerPropertyVisible(nameof(menu.BindingMenuLevelInfo)));
            Assert.False(menu.GetDesignerPropertyVisible(nameof(menu.ClickCommand)));
            menu.IsBinding = true;
            Assert.False(menu.GetDesignerPropertyVisible(nameof(menu.Items)));
            Assert.True(menu.GetDesignerPropertyVisible(nameof(menu.BindingMenuLevelInfo)));
            Assert.True(menu.GetDesignerPropertyVisible(nameof(menu.ClickCommand)));
            // Once the menu is bound, the items are hidden and the binding levels and click
            // command are shown; IsBinding itself then reads as hidden.
            Assert.False(menu.GetDesignerPropertyVisible(nameof(menu.IsBinding)));
            Assert.True(menu.GetDesignerPropertyVisible(nameof(menu.MenuLevelsStyle)));

            // Icon and mobile menus hide orientation and expand style but show their items.
            ForguncyMenuCellTypeBase[] bars = { new ForguncyIconMenuCellType(), new ForguncyMobileMenuCellType() };
            Assert.All(bars, bar =>
            {
                Assert.False(bar.GetDesignerPropertyVisible(nameof(bar.Orientation)));
                Assert.False(bar.GetDesignerPropertyVisible(nameof(bar.DefaultExpandStyle)));
                Assert.True(bar.GetDesignerPropertyVisible(nameof(bar.Items)));
            });
        }

        [Fact]
        public void IconMenuItemsAndBoundLevelsLoseTheirNestedLevels()
        {
            var menu = new ForguncyIconMenuCellType();
            menu.Items = List(Item("A", Item("A1")), Item("B"));
            menu.BindingMenuLevelInfo = Chain(3);

            // The icon menu reports horizontal without being set and keeps one level: sub items
            // are dropped and the chain is cut to its root.
            Assert.Equal(MenuOrientation.Horizontal, menu.Orientation);
            Assert.All(menu.Items, item => Assert.Empty(item.SubItems));
            Assert.Equal(1, Depth(menu.BindingMenuLevelInfo));
        }

        [Fact]
        public void MobileMenuDropsAThirdItemLevelOrBoundLevel()
        {
            var menu = new ForguncyMobileMenuCellType();
            menu.Items = List(Item("A", Item("A1", Item("A1a"))));
            menu.BindingMenuLevelInfo = Chain(3);

            // The mobile menu keeps two levels of items and of bound levels.
            Assert.Equal("A1", menu.Items[0].SubItems.Single().Text);
            Assert.Empty(menu.Items[0].SubItems[0].SubItems);
            Assert.Equal(2, Depth(menu.BindingMenuLevelInfo));

            menu.BindingMenuLevelInfo = null;
            // A null chain stays null.
            Assert.Null(menu.BindingMenuLevelInfo);
        }

        [Fact]
        public void BoundMenuCountsItsChainAndTakesCommandsFormulasAndSearchFromTheClickCommand()
        {
            var menu = new ForguncyMenuCellType { IsBinding = true, BindingMenuLevelInfo = Chain(3) };
            menu.Items = List(Item("Hand-edited") );
            menu.Items[0].CommandList = new List<Command> { new PlainCommand() };
            menu.ClickCommand.ValueTo = new CellReference { CellName = "B2" };
            menu.ClickCommand.CommandList.Add(new PlainCommand { Name = "Open" });
            var root = new LocationIndicator();

            // The level count comes from the three-level chain, not from the hand-edited item.
            Assert.Equal(3, menu.GetLevelCount());

            // While bound, only the click command's list is reported, and the item's own commands
            // are skipped.
            var commands = menu.GetCommandList(root).Single();
            Assert.Same(menu.ClickCommand.CommandList, commands.Object);
            Assert.Equal($"{Resources.MenuCellType_DisplayName} > {Resources.EditMenuCommand} > {Resources.TreeCellType_EditCommand}", commands.Location.ToString());

            var formula = menu.GetFormulaReferObjects(root).Single();
            Assert.Same(menu.ClickCommand.ValueTo, formula.Object);
            Assert.Equal($"{Resources.MenuCellType_DisplayName} > {Resources.EditMenuCommand} > {Resources.Node_Value}", formula.Location.ToString());

            var search = menu.EnumSearchableProperty(root).ToList();
            // Three entries come from the click command: the cell reference target, shown as =B2,
            // and two with no value.
            Assert.Equal(new[] { "=B2", null, null }, search.Select(s => s.Value));
            Assert.Equal($"{Resources.EditMenuCommand} > {Resources.Node_Name}", search[1].Location.ToString());
        }

        [Fact]
        public void HandEditedMenuFindsCommandsFormulasAndSearchPerItemWithLocationsByItemText()
        {
            var child = Item("Child");
            child.CommandList = new List<Command> { new PlainCommand() };
            // Notification holds formula text, and Value holds a number.
            child.Notification = "3";
            child.Value = 7;
            var parent = Item("Parent", child);
            var menu = new ForguncyMenuCellType { Items = List(parent, Item("Other")) };
            var root = new LocationIndicator();

            var commands = menu.GetCommandList(root).Single();
            Assert.Same(child.CommandList, commands.Object);
            // The command location is named by the item's text.
            Assert.Equal($"{Resources.MenuCellType_FindReference_MenuItem} > Child > {Resources.MenuCellType_FindReference_CommandSettings}", commands.Location.ToString());

            var formula = menu.GetFormulaReferObjects(root).Single();
            // The notification text is the formula object, located by the path of item texts under
            // the display name.
            Assert.Equal("3", formula.Object);
            Assert.Equal($"{Resources.MenuCellType_DisplayName} > Parent > Child", formula.Location.ToString());

            var search = menu.EnumSearchableProperty(root).ToList();
            // Four entries for each of Parent, Child and Other make 12; index 5 is Child's second
            // entry, its value, with 7 turned into text.
            Assert.Equal(12, search.Count);
            Assert.Equal($"Parent > Child > {Resources.MenuItemsEditor_ValueLabel}", search[5].Location.ToString());
            Assert.Equal("7", search[5].Value);
            // The next sibling is not nested under the previous item.
            Assert.Equal($"Other > {Resources.MenuItemsEditor_NameLabel}", search[8].Location.ToString());
        }

        [Fact]
        public void UIPermissionsAreReadFromTheItemsAndWrittenBackByItemTextNested()
        {
            var child = Item("Child");
            child.CanVisitRoleList.Add("Sales");
            var parent = Item("Parent", child);
            parent.CanVisitRoleList.Add(DefaultRoleManager.FGC_LoginUser);
            var untouched = Item("Untouched");
            untouched.CanVisitRoleList.Add("Admin");
            var menu = new ForguncyMobileMenuCellType { Items = List(parent, untouched) };

            // One root permission for the item scope, ignored and allowing anonymous, with one
            // child for each item.
            var root = menu.UIPermissions.Single();
            Assert.Equal(UIPermissionScope.Items, root.Scope);
            Assert.True(root.Ignore);
            Assert.Equal(new[] { DefaultRoleManager.FGC_Anonymous }, root.AllowRoles);
            Assert.Equal("Sales", root.Children[0].Children.Single().AllowRoles.Single());
            // An item without sub items has null children rather than an empty list.
            Assert.Null(root.Children[1].Children);

            root.Children[0].AllowRoles = new List<string> { "Managers" };
            root.Children[0].Children[0].AllowRoles = null;
            root.Children.RemoveAt(1);
            // Writing back matches permissions to items by text, nested: Parent gets Managers, a
            // null role list empties Child, and Untouched keeps Admin because its entry was
            // removed.
            menu.UIPermissions = new List<UIPermission> { root };

            Assert.Equal(new[] { "Managers" }, parent.CanVisitRoleList);
            Assert.Empty(child.CanVisitRoleList);
            Assert.Equal(new[] { "Admin" }, untouched.CanVisitRoleList);

            // A null assignment changes nothing.
            menu.UIPermissions = null;
            Assert.Equal(new[] { "Managers" }, parent.CanVisitRoleList);
        }

        [Fact]
        public void IconFilesAreKeptOnSaveAndCopiedOnImportByKindOfPath()
        {
            // Items that leave IsOldMenuPath unset are treated here as old paths.
            var oldPath = new ItemInfo { Text = "Old", IconPath = "old.png", SelectedIconPath = "old-selected.png" };
            oldPath.SubItems.Add(new ItemInfo { Text = "OldChild", IconPath = "old-child.png" });
            var builtIn = new ItemInfo { Text = "BuiltIn", IconPath = "Mobile\\home.svg", IsOldMenuPath = false };
            var uploaded = new ItemInfo { Text = "Uploaded", IconPath = "up.png", IsBuiltInIconPath = false, SelectedIconPath = "up-selected.png", IsBuiltInSelectedIconPath = false, IsOldMenuPath = false };
            uploaded.SubItems.Add(new ItemInfo { Text = "OldUnderNew", IconPath = "hidden.png" });
            var noIcon = new ItemInfo { Text = "NoIcon", SelectedIconPath = "never.png", IsBuiltInSelectedIconPath = false, IsOldMenuPath = false };
            var menu = new ForguncyMenuCellType { Items = List(oldPath, builtIn, uploaded, noIcon) };
            var context = new FolderFileUploadContext("/imported", "/document");

            // On save, only the icons of old-path items are listed, including an old-path item
            // under an uploaded one; built-in and uploaded icons are not listed.
            var saved = menu.GetUploadFileInfosWhenSaveFile(context);
            Assert.Equal(System.IO.Path.Combine("/document", "UploadFiles", "ForguncyCustomMenu", "IconImages"), saved.UploadFileFolder);
            Assert.Equal(new[] { "old.png", "old-selected.png", "old-child.png", "hidden.png" }, saved.AllUsedUploadFilePaths);

            var copies = menu.GetAllFileSourceAndTargetPathsWhenImportForguncyFile(context);
            // On import, old-path items copy only their icon and not the selected icon, while
            // uploaded items copy both; the built-in item and the item with no icon are skipped.
            Assert.Equal(new[] { "old.png", "old-child.png", "up.png", "up-selected.png", "hidden.png" }, copies.Select(c => c.SourceFileName));
            // Old-path icons come from the plug-in's own icon folder and uploaded ones from the
            // shared images folder, each under the imported folder and the current document
            // folder.
            Assert.Equal(System.IO.Path.Combine("/imported", "UploadFiles", "ForguncyCustomMenu", "IconImages"), copies[0].SourceFileFolder);
            Assert.Equal(System.IO.Path.Combine("/document", "UploadFiles", "ForguncyCustomMenu", "IconImages"), copies[0].TargetFileFolder);
            Assert.Equal(System.IO.Path.Combine("/imported", "UploadFiles", "Images"), copies[2].SourceFileFolder);
            Assert.Equal(System.IO.Path.Combine("/document", "UploadFiles", "Images"), copies[3].TargetFileFolder);
        }

        [Fact]
        public void ItemsWithEqualValuesCompareAsTheSameItem()
        {
            var items = new[] { new ItemInfo { Text = "A", Value = 1 }, new ItemInfo { Text = "B", Value = 1 } };
            // Items with the same Value count as one, even when their text differs.
            Assert.Single(items.Distinct(new ItemInfoCompare()));
        }

        [Fact]
        public void CellsToGenerateComeFromClickCommandTargetsThatAreCellReferences()
        {
            var menu = new ForguncyMenuCellType();
            menu.ClickCommand.ValueTo = new CellReference { CellName = "A1" };
            menu.ClickCommand.NameTo = "not a cell";
            menu.ClickCommand.LevelTo = new CellReference { CellName = "C3" };

            // Only targets that are cell references are returned, ValueTo before LevelTo.
            Assert.Equal(new[] { "A1", "C3" }, menu.GetForceGenerateCells().Select(c => c.CellName));

            menu.ClickCommand = new ClickCommandSetting { ValueTo = 5, NameTo = "x" };
            // Plain values yield no cells.
            Assert.Empty(menu.GetForceGenerateCells());
        }

        [Fact]
        public void DocPropertiesListTheClickCommandOnlyWhereItIsShown()
        {
            var menu = new ForguncyMenuCellType();
            menu.ClickCommand.NameTo = new CellReference { CellName = "B2" };
            // Doc property keys join the command and field resource names with a hyphen.
            string nameKey = Resources.EditMenuCommand + "-" + Resources.Node_Name;

            // An unbound menu does not list the click command.
            Assert.DoesNotContain(menu.GetDocProperties(default, default, default), p => p.Item1 == nameKey);

            menu.IsBinding = true;
            var properties = menu.GetDocProperties(default, default, default);
            // Once bound, the entry holds the NameTo object itself.
            Assert.Same(menu.ClickCommand.NameTo, properties.Single(p => p.Item1 == nameKey).Item2);
        }
    }
}

/*
 * Round-trips a list of cell types through JsonUtilities: the list is written to text and read
 * back as List<CellType>. The test then checks what survives the trip: menu orientation, template
 * key, level styles, nested items with their roles and commands, the click command target and the
 * tree cell's commands.
 */
using System.Collections.Generic;
using System.Linq;
using CommonUtilities;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using Xunit;
using static Forguncy.CustomMenu.Tests.Items;

namespace Forguncy.CustomMenu.Tests
{
    public class JsonTests
    {
        [Fact]
        public void ACellSavedAndLoadedAsTheHostDoesKeepsItsItemsRolesAndLevelStyles()
        {
            var child = Item("Child");
            child.CanVisitRoleList.Add("Sales");
            child.CommandList = new List<Command> { new PlainCommand { Name = "Open" } };
            var parent = Item("Parent", child);
            parent.Value = "p";
            parent.IsBuiltInIconPath = false;
            var menu = new ForguncyMenuCellType { Orientation = MenuOrientation.Horizontal, Items = List(parent) };
            menu.MenuLevelsStyle[1].FontSize = 20;
            menu.TemplateKey = "_RS_Dark_ThemeStyle2";
            menu.ClickCommand.NameTo = new CellReference { CellName = "B2" };
            var cells = new List<CellType> { menu, new ForguncyTreeCellType { CommandList = new List<Command> { new PlainCommand() } } };

            string json = JsonUtilities.ToJsonString(cells);
            var loaded = JsonUtilities.FromJsonString<List<CellType>>(json);

            // UIPermissions and IsBinding are left out of the saved text; the quotes make the
            // check match only a key named exactly IsBinding.
            Assert.DoesNotContain("UIPermissions", json);
            Assert.DoesNotContain("\"IsBinding\"", json);
            var loadedMenu = Assert.IsType<ForguncyMenuCellType>(loaded[0]);
            Assert.Equal(MenuOrientation.Horizontal, loadedMenu.Orientation);
            Assert.Equal("_RS_Dark_ThemeStyle2", loadedMenu.TemplateKey);
            // Two styles, one per item level, with the font size set on level 2 kept.
            Assert.Equal(2, loadedMenu.MenuLevelsStyle.Count);
            Assert.Equal(20, loadedMenu.MenuLevelsStyle[1].FontSize);
            var loadedParent = loadedMenu.Items.Single();
            Assert.Equal("p", loadedParent.Value);
            Assert.False(loadedParent.IsBuiltInIconPath);
            // The loaded item reports an old menu icon path.
            Assert.True(loadedParent.IsOldMenuPath);
            Assert.Equal(new[] { "Sales" }, loadedParent.SubItems.Single().CanVisitRoleList);
            Assert.Equal("Open", ((PlainCommand)loadedParent.SubItems[0].CommandList.Single()).Name);
            Assert.Equal("B2", ((CellReference)loadedMenu.ClickCommand.NameTo).CellName);

            var loadedTree = Assert.IsType<ForguncyTreeCellType>(loaded[1]);
            // The tree's plain command list is moved into its click command on load, and the plain
            // list comes back null.
            Assert.Single(loadedTree.TreeClickCommand.CommandList);
            Assert.Null(loadedTree.CommandList);
        }
    }
}

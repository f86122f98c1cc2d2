using System.Collections.Generic;
using Forguncy.CustomMenu;
using Xunit;

namespace Forguncy.CustomMenu.Tests
{
    public class MenuCellTypeTests
    {
        [Fact]
        public void ItemsDeeperThanTheStylesPadTheLevelStylesWithCopiesOfTheDeepest()
        {
            var menu = new ForguncyMenuCellType();
            menu.MenuLevelsStyle.Add(new LevelStyle { BackColor = "#111111", FontSize = 12 });
            var item = new ItemInfo { Text = "A" };
            var child = new ItemInfo { Text = "B" };
            child.SubItems.Add(new ItemInfo { Text = "C" });
            item.SubItems.Add(child);

            menu.Items = new List<ItemInfo> { item };

            Assert.Equal(3, menu.GetLevelCount());
            Assert.Equal(3, menu.MenuLevelsStyle.Count);
            Assert.All(menu.MenuLevelsStyle, style => Assert.Equal("#111111", style.BackColor));
            Assert.NotSame(menu.MenuLevelsStyle[0], menu.MenuLevelsStyle[2]);
        }
    }
}

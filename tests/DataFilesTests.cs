/*
 * Checks that the plug-in's shipped data files load: each style template attribute finds a preset
 * under its default key with a background for every template part, and each cell type's icon path
 * names a resource packed into the plug-in assembly.
 */
using System.Collections;
using System.Linq;
using System.Resources;
using Forguncy.CustomMenu;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using Xunit;

namespace Forguncy.CustomMenu.Tests
{
    public class DataFilesTests
    {
        [Fact]
        public void PresetTemplatesLoadFromTheShippedFilesWithTheirDefaultKeys()
        {
            CellTypeStyleTemplateSupportAttribute[] attributes =
            {
                new ForguncyMenuCellTypeStyleTemplateSupportAttribute(),
                new ForguncyTreeCellTypeStyleTemplateSupportAttribute()
            };

            foreach (var attribute in attributes)
            {
                // Single throws when no preset, or more than one, carries the default key, so the
                // key must be unique among the presets.
                var template = attribute.PresetTemplates.Single(t => t.Key == attribute.DefaultTemplateKey);
                Assert.All(attribute.TemplateParts, part => Assert.NotNull(template.Styles[part.Name].NormalStyle.Background));
            }
        }

        [Fact]
        public void EveryIconIsAResourceOfThePlugInAssembly()
        {
            var assembly = typeof(ForguncyMenuCellType).Assembly;
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream("Forguncy.CustomMenu.g.resources")))
            {
                var names = reader.Cast<DictionaryEntry>().Select(entry => (string)entry.Key).ToList();
                var icons = new[] { typeof(ForguncyMenuCellType), typeof(ForguncyIconMenuCellType), typeof(ForguncyMobileMenuCellType), typeof(ForguncyTreeCellType) }
                    .Select(t => t.GetCustomAttributes(typeof(IconAttribute), false).Cast<IconAttribute>().Single().Path);

                // The part after ";component/" (11 characters) is lowercased before the lookup, so
                // a path such as "/Asm;component/Images/Menu.png" is looked up as
                // "images/menu.png".
                Assert.All(icons, icon => Assert.Contains(icon.Substring(icon.IndexOf(";component/") + 11).ToLowerInvariant(), names));
            }
        }
    }
}

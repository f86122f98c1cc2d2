/*
 * Provides localised metadata attributes plus the style template support used by the menu and tree
 * cell types. The Resources* attributes treat their constructor argument as a resource key and
 * resolve it through the plugin's resource manager when the text is read. The template support
 * attributes declare the stylable parts of each cell type. Through the shared base, they load
 * their preset templates once from a script file named after the cell type, located beside the
 * plugin assembly.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CommonUtilities;
using GrapeCity.Forguncy.CellTypes;

namespace Forguncy.CustomMenu
{
    public class ResourcesDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        public ResourcesDisplayNameAttribute(string displayName) : base(displayName) { }

        public override string DisplayName
        {
            get
            {
                // The stored value is the resource key, and ResourceManager.GetString returns null
                // when the key is missing.
                return Properties.Resources.ResourceManager.GetString(base.DisplayName);
            }
        }
    }

    public class ResourcesDescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        public ResourcesDescriptionAttribute(string description) : base(description) { }

        public override string Description
        {
            get
            {
                return Properties.Resources.ResourceManager.GetString(base.Description);
            }
        }
    }

    public class ResourcesCategoryHeaderAttribute : CategoryHeaderAttribute
    {
        public ResourcesCategoryHeaderAttribute(string categoryHeader) : base(categoryHeader) { }

        public override string CategoryHeader
        {
            get
            {
                return Properties.Resources.ResourceManager.GetString(base.CategoryHeader);
            }
        }
    }

    public class ResourcesCategoryAttribute : System.ComponentModel.CategoryAttribute
    {
        public ResourcesCategoryAttribute(string category) : base(category) { }

        protected override string GetLocalizedString(string value)
        {
            return Properties.Resources.ResourceManager.GetString(value);
        }
    }

    public class ForguncyMenuCellTypeStyleTemplateSupportAttribute : StyleTemplateSupportAttributeBase
    {
        private const SupportStyles DefaultSupportStyles = (SupportStyles)7279;

        public ForguncyMenuCellTypeStyleTemplateSupportAttribute()
        {
            // Four parts, one per menu level from LEVEL0 to LEVEL3, all sharing the same states
            // and style flags.
            TemplateParts = new List<TemplatePart>()
            {
                new TemplatePart() { Name = "LEVEL0", SupportStates = SupportStates, SupportStyles = DefaultSupportStyles },
                new TemplatePart() { Name = "LEVEL1", SupportStates = SupportStates, SupportStyles = DefaultSupportStyles },
                new TemplatePart() { Name = "LEVEL2", SupportStates = SupportStates, SupportStyles = DefaultSupportStyles },
                new TemplatePart() { Name = "LEVEL3", SupportStates = SupportStates, SupportStyles = DefaultSupportStyles },
            };
        }

        public override List<TemplatePart> TemplateParts { get; }

        public override string DefaultTemplateKey => "_RS_Dark_ThemeStyle2";

        protected override string StyleFileName => "ForguncyMenu";
    }

    public class ForguncyTreeCellTypeStyleTemplateSupportAttribute : StyleTemplateSupportAttributeBase
    {
        private SupportStyles DefaultSupportStyles = (SupportStyles)1135;

        public ForguncyTreeCellTypeStyleTemplateSupportAttribute()
        {
            // The tree exposes a single template part named Tree.
            TemplateParts = new List<TemplatePart>()
            {
                new TemplatePart() { Name = "Tree", SupportStates = SupportStates, SupportStyles = DefaultSupportStyles },
            };
        }

        public override List<TemplatePart> TemplateParts { get; }

        public override string DefaultTemplateKey => "_RS_Normal_Style1";

        protected override string StyleFileName => "ForguncyTree";
    }

    public class StyleTemplateSupportAttributeBase : CellTypeStyleTemplateSupportAttribute
    {
        protected const CellStates SupportStates = (CellStates)35;

        private List<CellTypeStyleTemplate> _presetTemplates;

        /// <summary>
        /// Built on first access and cached for the life of this attribute instance, so the preset
        /// file is read at most once per instance.
        /// </summary>
        public override List<CellTypeStyleTemplate> PresetTemplates
        {
            get
            {
                if (_presetTemplates == null)
                {
                    _presetTemplates = MakePresetStyleTemplates();
                }
                return _presetTemplates;
            }
        }

        public override List<TemplatePart> TemplateParts { get; }

        public override string DefaultTemplateKey { get; }

        /// <summary>
        /// Selects which preset file MakePresetStyleTemplates reads. The base leaves it null, so
        /// each derived attribute supplies a name.
        /// </summary>
        protected virtual string StyleFileName { get; }

        /// <summary>
        /// Reads Resources/StyleTemplate/&lt;StyleFileName&gt;.js from the directory of the
        /// executing assembly and parses the text as a JSON list of templates. A missing file makes
        /// File.ReadAllText throw.
        /// </summary>
        private List<CellTypeStyleTemplate> MakePresetStyleTemplates()
        {
            var assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var content = File.ReadAllText(Path.GetFullPath(Path.Combine(assemblyDirectory, "Resources", "StyleTemplate", StyleFileName + ".js")));
            var endIndex = content.LastIndexOf("];");
            if (endIndex > 0)
            {
                // Removes the semicolon after the last "];" so the text parses as JSON; for
                // example, text ending in "];" plus a newline becomes "]" plus the newline. When
                // the marker is absent or sits at index 0, the text is left as it is.
                content = content.Substring(0, endIndex + 1) + content.Substring(endIndex + 2, content.Length - endIndex - 2);
            }
            return JsonUtilities.FromJsonString<List<CellTypeStyleTemplate>>(content);
        }
    }
}

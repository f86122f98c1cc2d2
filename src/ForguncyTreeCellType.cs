/*
 * Defines a tree cell type whose nodes come either from a static Items list or, when IsBinding is
 * set, from a chain of BindingTreeLevelInfo levels, plus a ClickCommandSetting for node clicks.
 * IsBinding decides which node source the designer shows and which one the table checks and
 * formula scans visit. The designer-facing interfaces mostly forward to BindingTreeLevelInfo and
 * TreeClickCommand, adding this cell's labels to each location. TreeBindingMode, derived from the
 * root level, decides whether level names appear in those locations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using ServerDesignerCommon.Common;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace Forguncy.CustomMenu
{
    /// <summary>
    /// Allowed in every page scope except header and footer, and in no list view.
    /// </summary>
    [Icon("pack://application:,,,/Forguncy.CustomMenu;component/Resources/Images/tree.png")]
    [SupportUsingScope(PageScope.All & ~PageScope.Header & ~PageScope.Footer, ListViewScope.None)]
    [ForguncyTreeCellTypeStyleTemplateSupport]
    [System.ComponentModel.Designer("Forguncy.CustomMenu.ForguncyTreeCellTypeDesigner, Forguncy.CustomMenu")]
    [ResourcesCategory("CellType_Category_Data")]
    internal class ForguncyTreeCellType : CellType, IReferenceCommand, IReferenceTable, IDisablePropertySettings, IReferenceFormula, IPropertySearchable, IForceGenerateCell, IStyleTemplateSupport
    {

        /// <summary>
        /// Static nodes, created on first read so Items never returns null.
        /// </summary>
        List<ItemInfo> _items;


        string _templateKey;

        /// <summary>
        /// Created on first read so TreeClickCommand never returns null.
        /// </summary>
        ClickCommandSetting _treeClickCommand;

        /// <summary>
        /// Used only when DefaultExpandStyle is ExpandSpecifiedLevel; otherwise hidden in the
        /// designer.
        /// </summary>
        [ResourcesDisplayName("ExpandToSpecifyLevelLabel")]
        [OrderWeight(4)]
        [DefaultValue(1)]
        public int SpecifyExpandedLevel { get; set; } = 1;

        public ForguncyTreeCellType()
        {
            // Sets the starting value to match the DefaultValue attribute on DefaultExpandStyle,
            // so an untouched value counts as the default.
            DefaultExpandStyle = ExpandStyleOfTree.CloseAll;
        }

        public override string ToString()
        {
            return Properties.Resources.TreeCellType_DisplayName;
        }

        [ResourcesDisplayName("TreeCellType_IsBinding")]
        [ResourcesCategoryHeader("TreeCellType_CategoryHeader_TreeNode")]
        [OrderWeight(1)]
        [DefaultValue(false)]
        public bool IsBinding { get; set; }

        [OrderWeight(2)]
        [ResourcesDisplayName("TreeCellTyoe_EditBindingTreeNodes")]
        public BindingTreeLevelInfo BindingTreeLevelInfo { get; set; }

        /// <summary>
        /// Derived, not stored: dynamic mode when the root level names a master-table related
        /// column, else fixed mode; e.g. a null BindingTreeLevelInfo yields FixLevelMode.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeBindingMode TreeBindingMode
        {
            get
            {
                if (BindingTreeLevelInfo != null && !string.IsNullOrEmpty(BindingTreeLevelInfo.MasterTableReletedColumn))
                {
                    return TreeBindingMode.DynamicLevelMode;
                }
                return TreeBindingMode.FixLevelMode;
            }
        }


        [OrderWeight(2)]
        [ResourcesDisplayName("TreeCellTyoe_EditTreeNodes")]
        public List<ItemInfo> Items
        {
            get
            {
                if (_items == null)
                {
                    _items = new List<ItemInfo>();
                }
                return _items;
            }
            set
            {
                if (_items != value)
                {
                    _items = value;
                }
            }
        }

        /// <summary>
        /// Items is never null here, so this reduces to whether any static node exists.
        /// </summary>
        public bool ShouldSerializeItems()
        {
            return Items != null && Items.Count > 0;
        }

        [ResourcesDisplayName("MenuCellType_DefaultExpandStyle")]
        [OrderWeight(3)]
        [DefaultValue(ExpandStyleOfTree.CloseAll)]
        public ExpandStyleOfTree DefaultExpandStyle { get; set; }

        [DefaultValue(null)]
        public LevelStyle TreeStyleInfo { get; set; }

        [DefaultValue(null)]
        [Browsable(false)]
        public string TemplateKey
        {
            get => _templateKey;

            set
            {
                // Changing the template discards any per-cell TreeStyleInfo, while assigning the
                // same key keeps it.
                if (_templateKey != value)
                {
                    _templateKey = value;
                    TreeStyleInfo = null;
                }
            }
        }
        /// <summary>
        /// Reads always return null, so with DefaultValue(null) the property is not written out,
        /// while a non-null value assigned, for instance during loading, is moved into
        /// TreeClickCommand.CommandList. The designer never shows it.
        /// </summary>
        [DefaultValue(null)]
        public List<Command> CommandList
        {
            get
            {
                return null;
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                TreeClickCommand.CommandList = value;
            }
        }

        [ResourcesDisplayName("EditTreeCommandHyperLink")]
        [ResourcesDescription("TreeCellType_EditCommandDescription")]
        [OrderWeight(0)]
        public ClickCommandSetting TreeClickCommand
        {
            get
            {
                if (_treeClickCommand == null)
                {
                    _treeClickCommand = new ClickCommandSetting();
                }
                return _treeClickCommand;
            }
            set
            {
                if (_treeClickCommand != value)
                {
                    _treeClickCommand = value;
                }
            }
        }

        /// <summary>
        /// Leaves the click setting out of serialization while it has no target and no command.
        /// </summary>
        public bool ShouldSerializeTreeClickCommand()
        {
            return !TreeClickCommand.IsEmpty();
        }

        public IEnumerable<LocatedObject<List<GrapeCity.Forguncy.Commands.Command>>> GetCommandList(LocationIndicator location)
        {

            // Always exactly one entry: the click command list, located at tree > tree command >
            // edit command.
            yield return new LocatedObject<List<Command>>(
                TreeClickCommand.CommandList,
                   location.AppendProperty(Properties.Resources.TreeCellType_DisplayName).AppendProperty(Properties.Resources.EditTreeCommand)
                                .AppendProperty(Properties.Resources.TreeCellType_EditCommand)
                );
        }

        public override bool GetDesignerPropertyVisible(string propertyName)
        {
            // BindingTreeLevelInfo shows only while IsBinding is set and Items only while it is
            // not. CommandList and TreeStyleInfo are always hidden, and SpecifyExpandedLevel shows
            // only with ExpandSpecifiedLevel. Any case not hidden here falls through to the base
            // class.
            if (propertyName == nameof(BindingTreeLevelInfo))
            {
                if (IsBinding == false)
                {
                    return false;
                }
            }
            else if(propertyName == nameof(Items))
            {
                if (IsBinding == true)
                {
                    return false;
                }
            }

            else if(propertyName == nameof(CommandList)||propertyName == nameof(TreeStyleInfo))
            {
                return false;
            }
            else if (propertyName == nameof(SpecifyExpandedLevel) && DefaultExpandStyle != ExpandStyleOfTree.ExpandSpecifiedLevel)
            {
                return false;
            }
            return base.GetDesignerPropertyVisible(propertyName);
        }

        public IEnumerable<LocatedObject<TableCheckInfo>> GetTableInfo(LocationIndicator location)
        {
            // Binding levels are checked only while IsBinding is on, so a configured but
            // switched-off binding reports nothing; in fixed mode, level names are added to each
            // location.
            if (IsBinding && BindingTreeLevelInfo != null)
            {
                return BindingTreeLevelInfo.GetTableInfo(location, TreeBindingMode == TreeBindingMode.FixLevelMode);
            }

            return new List<LocatedObject<TableCheckInfo>>();
        }
        public void RenameTableColumnName(string tableName, string oldName, string newName)
        {
            // Renames reach the binding levels even when IsBinding is off, so a hidden
            // configuration stays consistent if binding is turned back on.
            if (BindingTreeLevelInfo != null)
            {
                BindingTreeLevelInfo.RenameTableColumnName(tableName, oldName, newName);
            }
        }
        public void RenameTableName(string oldName, string newName)
        {
            if (BindingTreeLevelInfo != null)
            {
                BindingTreeLevelInfo.RenameTableName(oldName, newName);
            }
        }

        public ForguncyDisabledSettings GetDisabledPropertySettings(ForguncyPageKind pageType)
        {
            // Returns the same fixed set for every page kind; pageType is not consulted.
            return ForguncyDisabledSettings.ColumnSource |
                   ForguncyDisabledSettings.IsVirtual |
                   ForguncyDisabledSettings.IsDefaultValueByFormula |
                   ForguncyDisabledSettings.IsUseOtherCellValue |
                   ForguncyDisabledSettings.ColumnSpan |
                   ForguncyDisabledSettings.RowSpan |
                   ForguncyDisabledSettings.TipText
                   ;
        }

        public IEnumerable<LocatedObject<object>> GetFormulaReferObjects(LocationIndicator location)
        {
            // The tree label is added here, and BindingTreeLevelInfo adds the binding-nodes label
            // itself.
            LocationIndicator newLocation = location.AppendProperty(Properties.Resources.TreeCellType_DisplayName);

            if (IsBinding && BindingTreeLevelInfo != null)
            {
                foreach (var item in BindingTreeLevelInfo.GetFormulaReferObjects(newLocation, TreeBindingMode == TreeBindingMode.FixLevelMode))
                {
                    yield return item;
                }
            }

            // Click command targets are reported whether or not IsBinding is set.
            foreach (var item in TreeClickCommand.GetFormulaReferObjects(newLocation.AppendProperty(Properties.Resources.EditTreeCommand)))
            {
                yield return item;
            }
        }

        public IEnumerable<FindResultItem> EnumSearchableProperty(LocationIndicator location)
        {
            // Static items are searched even when IsBinding is on.
            foreach (var item in EnumPropertyHelper.EnumSearchablePropertyFromItemInfo(Items, location))
            {
                yield return item;
            }

            if (IsBinding && BindingTreeLevelInfo != null)
            {

                foreach (var item in EnumSearchPropertyFromTreeLevelInfo(BindingTreeLevelInfo, location.AppendProperty(Properties.Resources.TreeCellTyoe_EditBindingTreeNodes)))
                {
                    yield return item;
                }

            }

            foreach (var item in TreeClickCommand.EnumSearchableProperty(location.AppendProperty(Properties.Resources.EditTreeCommand)))
            {
                yield return item;
            }
        }

        public IEnumerable<GenerateCellInfo> GetForceGenerateCells()
        {
            foreach (var item in TreeClickCommand.GetForceGenerateCells())
            {
                yield return item;
            }
        }

        private IEnumerable<FindResultItem> EnumSearchPropertyFromTreeLevelInfo(BindingTreeLevelInfo bindingTreeLevelInfo, LocationIndicator location)
        {
            // Unlike BindingTreeLevelInfo.GetTableInfo, locations build up here: in fixed mode the
            // recursion passes the extended location, so a second level is found at Nodes > Level1
            // > Level2. The mode comes from the root level at every depth.
            if (TreeBindingMode == TreeBindingMode.FixLevelMode)
            {
                location = location.AppendProperty(bindingTreeLevelInfo.LevelName);
            }
            // Only QueryCondition is searched, and only when it implements IPropertySearchable.
            if(bindingTreeLevelInfo.QueryCondition is IPropertySearchable)
            {
                foreach (var item in (bindingTreeLevelInfo.QueryCondition as IPropertySearchable).EnumSearchableProperty(location))
                {
                    yield return item;
                }
            }
            if(bindingTreeLevelInfo.SubBindingTreeLevelInfo != null)
            {
                foreach (var item in EnumSearchPropertyFromTreeLevelInfo(bindingTreeLevelInfo.SubBindingTreeLevelInfo, location))
                {
                    yield return item;
                }
            }
        }

        public override string GetDisplayString(string str)
        {
            // Treats the string as a resource key, e.g. a key with no resource, or an empty
            // resource, returns the input unchanged.
            var result = Properties.Resources.ResourceManager.GetString(str);
            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }
            return str;
        }

        public override List<Tuple<string, object>> GetDocProperties(PageScope pageScope, ListViewScope listViewScope, LanguageScope languageScope)
        {
            List<Tuple<string, object>> tupleProperties = base.GetDocProperties(pageScope, listViewScope, languageScope);

            // Click-command targets are documented only when the designer would show
            // TreeClickCommand, which GetDesignerPropertyVisible leaves to the base class.
            if (GetDesignerPropertyVisible(nameof(TreeClickCommand)))
            {
                TreeClickCommand.AddDocProperties(tupleProperties, Properties.Resources.EditTreeCommand);
            }

            return tupleProperties;
        }
    }
}

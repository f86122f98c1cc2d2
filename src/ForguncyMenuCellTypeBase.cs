/*
 * Base menu cell type that holds the menu either as a static item tree (Items) or as a chain of
 * bound list-view levels (BindingMenuLevelInfo), chosen by IsBinding. Setting either source runs
 * an overridable conversion hook and then grows MenuLevelsStyle to one style per level, but only
 * for the source IsBinding currently selects. The other members walk the item tree recursively to
 * answer designer queries: UI permissions matched by item text, command and formula references,
 * icon files to copy or keep, and searchable properties. In binding mode the shared ClickCommand
 * stands in for per-item commands. Property visibility follows IsBinding and Orientation.
 */
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Forguncy.CustomMenu
{
    public abstract class ForguncyMenuCellTypeBase : CellType, IReferenceCommand, IDisablePropertySettings, INeedUploadFileByUser, ISupportUIPermission, IReferenceFormula, IPropertySearchable, IForceGenerateCell
    {
        private List<ItemInfo> _items;
        private ClickCommandSetting _clickCommand;
        /// <summary>
        /// No lazy default: stays null until assigned, which GetLevelCount counts as zero levels.
        /// </summary>
        private BindingMenuBaseLevelInfo _bindingMenuLevelInfo;

        #region 菜单项样式

        /// <summary>
        /// One style per menu level, index 0 being the top level; grown by AddMenuLevelsStyle and
        /// never shrunk by this class.
        /// </summary>
        private List<LevelStyle> _menuLevelsStyle;

        /// <summary>
        /// New levels copy the current last style, so an added level looks like the deepest
        /// existing one; with no styles yet, the gray theme's level-0 style is used. Each call
        /// returns a clone, so appended entries never share an instance.
        /// </summary>
        protected virtual LevelStyle GetDefaultMenuLevelStyle()
        {
            int count = MenuLevelsStyle.Count;
            if (count > 0)
            {
                return MenuLevelsStyle[count - 1].Clone() as LevelStyle;
            }
            return ColorHelper.GetDefaultMenuLevelStyle(MenuColorTheme.Gray, 0);
        }
        #endregion

        /// <summary>
        /// Matches the DefaultValue attributes declared on Orientation and DefaultExpandStyle.
        /// </summary>
        public ForguncyMenuCellTypeBase()
        {
            Orientation = MenuOrientation.Vertical;
            DefaultExpandStyle = ExpandStyle.OpenAll;
        }

        public override string ToString()
        {
            return Properties.Resources.MenuCellType_DisplayName;
        }

        #region 菜单项

        [OrderWeight(1)]
        [ResourcesDisplayName("EditMenuCommandHyperlink")]
        public ClickCommandSetting ClickCommand
        {
            get
            {
                // Lazy creation means readers never see null, even before anything is assigned.
                if (_clickCommand == null)
                {
                    _clickCommand = new ClickCommandSetting();
                }

                return _clickCommand;
            }
            set
            {
                if (_clickCommand != value)
                {
                    _clickCommand = value;
                }

            }
        }

        /// <summary>
        /// The getter never returns null, so this only asks whether the command holds anything; an
        /// empty command is left out of the saved output.
        /// </summary>
        public bool ShouldSerializeClickCommand()
        {
            return !ClickCommand.IsEmpty();
        }

        /// <summary>
        /// Switches the menu source between BindingMenuLevelInfo and Items; it is never shown in
        /// the property grid, see GetDesignerPropertyVisible.
        /// </summary>
        [ResourcesDisplayName(nameof(Forguncy.CustomMenu.Properties.Resources.MenuCellType_IsBinding))]
        [ResourcesCategoryHeader(nameof(Forguncy.CustomMenu.Properties.Resources.MenuCellType_FindReference_MenuItem))]
        [OrderWeight(3)]
        [DefaultValue(false)]
        public bool IsBinding { get; set; }

        [OrderWeight(4)]
        [ResourcesDisplayName(nameof(Forguncy.CustomMenu.Properties.Resources.MenuCellType_EditMenuItems))]
        public BindingMenuBaseLevelInfo BindingMenuLevelInfo
        {
            get
            {
                return _bindingMenuLevelInfo;
            }
            set
            {
                // Reference comparison: reassigning the same instance skips both conversion and
                // style growth.
                if (_bindingMenuLevelInfo != value)
                {
                    // Conversion runs before the style update so that level counting sees the
                    // converted chain.
                    _bindingMenuLevelInfo = ConvertBindingMenuLevelInfo(value);
                    // Has no effect unless IsBinding is already true, so if IsBinding is assigned
                    // after this property, no styles are added at this point.
                    AddMenuLevelsStyle(true);
                }
            }
        }

        /// <summary>
        /// Hook for derived types; the base returns the value unchanged.
        /// </summary>
        protected virtual BindingMenuBaseLevelInfo ConvertBindingMenuLevelInfo(BindingMenuBaseLevelInfo levelInfo)
        {
            return levelInfo;
        }

        [OrderWeight(4)]
        [ResourcesDisplayName(nameof(Forguncy.CustomMenu.Properties.Resources.MenuCellType_EditMenuItems))]
        public virtual List<ItemInfo> Items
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
                    // Converted before the style update, as in BindingMenuLevelInfo.
                    _items = ConvertItems(value);
                    // Passing false means styles grow here only while the cell is in static-items
                    // mode.
                    AddMenuLevelsStyle(false);
                }
            }
        }

        /// <summary>
        /// An empty item list is not saved.
        /// </summary>
        public bool ShouldSerializeItems()
        {
            return Items != null && Items.Count > 0;
        }

        protected virtual List<ItemInfo> ConvertItems(List<ItemInfo> items)
        {
            return items;
        }
        /// <summary>
        /// Only appends: when the level count exceeds the style count, default styles are added
        /// until they match, and extra styles are kept. Example: 3 levels and 1 style appends two
        /// styles, each a clone of style 0.
        /// </summary>
        private void AddMenuLevelsStyle(bool isFromBindingMenuLevelInfo)
        {
            // Skips when the changed source is not the active one, for example setting Items while
            // IsBinding is true.
            if (IsBinding != isFromBindingMenuLevelInfo)
            {
                return;
            }
            int count = GetLevelCount();
            if (count > MenuLevelsStyle.Count)
            {
                // Captured before the loop because each Add raises MenuLevelsStyle.Count, which
                // would otherwise shrink the loop's bound.
                int oldCount = MenuLevelsStyle.Count;
                for (int i = 0; i < count - oldCount; i++)
                {
                    MenuLevelsStyle.Add(GetDefaultMenuLevelStyle());
                }
            }
        }

        [ResourcesDisplayName(nameof(Forguncy.CustomMenu.Properties.Resources.MenuCellType_Orientation))]
        [OrderWeight(10)]
        [DefaultValue(MenuOrientation.Vertical)]
        public virtual MenuOrientation Orientation { get; set; }

        [ResourcesDisplayName(nameof(Forguncy.CustomMenu.Properties.Resources.MenuCellType_DefaultExpandStyle))]
        [OrderWeight(12)]
        [DefaultValue(ExpandStyle.OpenAll)]
        public virtual ExpandStyle DefaultExpandStyle { get; set; }

        [OrderWeight(20)]
        [ResourcesDisplayName(nameof(Forguncy.CustomMenu.Properties.Resources.MenuCellType_EditMenuStyle))]
        public virtual List<LevelStyle> MenuLevelsStyle
        {
            get
            {
                if (_menuLevelsStyle == null)
                {
                    _menuLevelsStyle = new List<LevelStyle>();
                }
                return _menuLevelsStyle;
            }
            set
            {
                if (_menuLevelsStyle != value)
                {
                    _menuLevelsStyle = value;
                }
            }
        }

        public bool ShouldSerializeMenuLevelsStyle()
        {
            return MenuLevelsStyle != null && MenuLevelsStyle.Count > 0;
        }

        #endregion

        #region UIPermission

        [SaveJsonIgnore]
        [PageMetadataJsonIgnore]
        [System.ComponentModel.Browsable(false)]
        public List<UIPermission> UIPermissions
        {
            // Builds a fresh tree on every read: a root scoped to Items that allows the anonymous
            // role, with children mirroring the item tree by text. Editing the returned tree
            // changes nothing until it is assigned back.
            get
            {
                UIPermission uiPermissionRoot = new UIPermission { Scope = UIPermissionScope.Items, Enabled = true, Ignore = true, AllowRoles = new List<string> { DefaultRoleManager.FGC_Anonymous }, Children = GetSubUIPermission(Items) };
                return new List<UIPermission> { uiPermissionRoot };
            }
            set
            {
                // Only the first root with Items scope is used; a null list or no such root leaves
                // all item roles unchanged.
                var uiPermissionRoot = value?.FirstOrDefault(item => item.Scope == UIPermissionScope.Items);
                if (uiPermissionRoot == null)
                {
                    return;
                }
                SetSubUIPermission(Items, uiPermissionRoot.Children);
            }
        }

        /// <summary>
        /// Matches permissions to items by Text at each level; if texts repeat, every item with
        /// that text takes the first matching permission. Unmatched items keep their roles, and
        /// their sub-items are not visited.
        /// </summary>
        private void SetSubUIPermission(List<ItemInfo> menuItems, List<SubUIPermission> uiPermissions)
        {
            if (menuItems == null || uiPermissions == null)
            {
                return;
            }

            foreach (ItemInfo item in menuItems)
            {
                SubUIPermission subUiPermission = uiPermissions.FirstOrDefault(p => p.Name == item.Text);
                if (subUiPermission == null)
                {
                    continue;
                }
                // Replaces rather than merges: a matched permission with null AllowRoles leaves
                // the item with no roles.
                item.CanVisitRoleList.Clear();
                var roles = subUiPermission.AllowRoles;
                if (roles != null)
                {
                    item.CanVisitRoleList.AddRange(roles);
                }

                SetSubUIPermission(item.SubItems, subUiPermission.Children);
            }
        }

        /// <summary>
        /// Children is assigned only for items that have sub-items; leaf entries leave it as
        /// constructed.
        /// </summary>
        private List<SubUIPermission> GetSubUIPermission(List<ItemInfo> items)
        {
            List<SubUIPermission> subUiPermissions = new List<SubUIPermission>();
            foreach (ItemInfo item in items)
            {
                // ToList copies the role list, so edits to the permission tree do not reach the
                // item until set back.
                SubUIPermission subUiPermission = new SubUIPermission() { Name = item.Text, AllowRoles = item.CanVisitRoleList.ToList() };
                if (item.SubItems.Any())
                {
                    subUiPermission.Children = GetSubUIPermission(item.SubItems);
                }
                subUiPermissions.Add(subUiPermission);
            }
            return subUiPermissions;
        }

        #endregion

        #region IDisablePropertySettings

        /// <summary>
        /// IsBinding itself is always hidden. BindingMenuLevelInfo and ClickCommand show only in
        /// binding mode, and Items only in static mode.
        /// </summary>
        public override bool GetDesignerPropertyVisible(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(this.DefaultExpandStyle):
                    // Hidden for horizontal menus.
                    return this.Orientation != MenuOrientation.Horizontal;
                case nameof(this.BindingMenuLevelInfo):
                case nameof(this.ClickCommand):
                    return this.IsBinding;
                case nameof(this.Items):
                    return !IsBinding;
                case nameof(this.IsBinding):
                    return false;
                default:
                    return base.GetDesignerPropertyVisible(propertyName);
            }
        }
        #endregion

        #region IReferenceCommand
        /// <summary>
        /// Binding mode reports a single command list located under the cell's display name; static
        /// mode reports each item's commands depth-first.
        /// </summary>
        public IEnumerable<LocatedObject<List<Command>>> GetCommandList(LocationIndicator location)
        {
            if (IsBinding)
            {
                return new List<LocatedObject<List<Command>>>
                {
                    new LocatedObject<List<Command>>(ClickCommand.CommandList, location.AppendProperty(this.ToString()).AppendProperty(Properties.Resources.EditMenuCommand).AppendProperty(Properties.Resources.TreeCellType_EditCommand))
                };
            }
            else
            {
                return GetCommandList(this.Items, location);
            }
        }

        /// <summary>
        /// Lazily yields an item's commands before those of its sub-items. Sub-item entries are
        /// built from the same base location, so they are not nested under the parent's text.
        /// </summary>
        public IEnumerable<LocatedObject<List<Command>>> GetCommandList(List<ItemInfo> items, LocationIndicator location)
        {
            if (items == null)
            {
                yield break;
            }
            foreach (var item in items)
            {
                if (item.CommandList != null)
                {
                    yield return new LocatedObject<List<Command>>(item.CommandList, location.AppendProperty(Properties.Resources.MenuCellType_FindReference_MenuItem).AppendProperty(item.Text).AppendProperty(Properties.Resources.MenuCellType_FindReference_CommandSettings));
                }

                foreach (LocatedObject<List<Command>> command in GetCommandList(item.SubItems, location))
                {
                    yield return command;
                }
            }
        }
        #endregion

        /// <summary>
        /// Counts levels of the active source. Bound levels are counted by walking the
        /// SubBindingMenuBaseLevelInfo chain (null gives 0, a chain of three gives 3). Static items
        /// use the depth of the tree.
        /// </summary>
        public int GetLevelCount()
        {
            if (IsBinding)
            {
                var levelInfo = this.BindingMenuLevelInfo;
                int deep = 0;
                while (levelInfo != null)
                {
                    levelInfo = levelInfo.SubBindingMenuBaseLevelInfo;
                    deep++;
                }
                return deep;
            }
            else
            {
                return GetItemsDepth(this.Items);
            }
        }

        /// <summary>
        /// Depth is 1 plus the deepest child's depth, and an empty list gives 0. Example: one item
        /// whose single sub-item has no children gives 2.
        /// </summary>
        private int GetItemsDepth(List<ItemInfo> items)
        {
            if (items.Count == 0)
            {
                return 0;
            }
            int maxDepth = 0;
            foreach (ItemInfo item in items)
            {
                var depth = GetItemsDepth(item.SubItems);
                if (depth > maxDepth)
                {
                    maxDepth = depth;
                }
            }
            return maxDepth + 1;
        }

        /// <summary>
        /// Same flags for every page kind.
        /// </summary>
        public ForguncyDisabledSettings GetDisabledPropertySettings(ForguncyPageKind pageType)
        {
            return ForguncyDisabledSettings.Visible | ForguncyDisabledSettings.Editable | ForguncyDisabledSettings.Expanded | ForguncyDisabledSettings.AllCellElements;
        }

        #region 菜单图标

        /// <summary>
        /// Collects the icon files to copy when a document is imported; the sequence is lazy, so
        /// ToList is what runs the walk.
        /// </summary>
        public List<FileCopyInfo> GetAllFileSourceAndTargetPathsWhenImportForguncyFile(IFileUploadContext context)
        {
            var fileCopyInfos = GetFileCopyInfo(Items, context);
            return fileCopyInfos?.ToList();
        }

        public IEnumerable<FileCopyInfo> GetFileCopyInfo(List<ItemInfo> items, IFileUploadContext context)
        {
            foreach (ItemInfo item in items)
            {
                if (!string.IsNullOrEmpty(item.IconPath))
                {
                    // Old-path items copy only IconPath, from the document's
                    // ForguncyCustomMenu/IconImages upload folder to the local one;
                    // SelectedIconPath is not considered in this branch.
                    if (item.IsOldMenuPath)
                    {
                        yield return new FileCopyInfo
                        {
                            SourceFileFolder = System.IO.Path.Combine(context.GetForguncyUploadFilesRelativePath(context.SourceDocumentFolder), "ForguncyCustomMenu", "IconImages"),
                            SourceFileName = item.IconPath,
                            TargetFileFolder = System.IO.Path.Combine(context.GetForguncyUploadFilesFolderLocalPath(), "ForguncyCustomMenu", "IconImages"),
                            TargetFileName = item.IconPath
                        };

                    }
                    else
                    {
                        // Built-in icons are skipped; other icons are copied from the upload
                        // images folder under the same file name.
                        if (!item.IsBuiltInIconPath)
                        {
                            yield return new FileCopyInfo
                            {
                                SourceFileFolder = System.IO.Path.Combine(context.GetForguncyUploadImagesRelativePath(context.SourceDocumentFolder)),
                                SourceFileName = item.IconPath,
                                TargetFileFolder = context.GetForguncyUploadImagesFolderLocalPath(),
                                TargetFileName = item.IconPath
                            };
                        }

                        // Reached only when IconPath is set, so a selected icon on an item without
                        // a normal icon is not copied.
                        if (!item.IsBuiltInSelectedIconPath && !string.IsNullOrEmpty(item.SelectedIconPath))
                        {
                            yield return new FileCopyInfo
                            {
                                SourceFileFolder = System.IO.Path.Combine(context.GetForguncyUploadImagesRelativePath(context.SourceDocumentFolder)),
                                SourceFileName = item.SelectedIconPath,
                                TargetFileFolder = context.GetForguncyUploadImagesFolderLocalPath(),
                                TargetFileName = item.SelectedIconPath
                            };
                        }
                    }
                }

                // Sub-items are walked for every item, including items without an icon.
                foreach (FileCopyInfo fileCopyInfo in GetFileCopyInfo(item.SubItems, context))
                {
                    yield return fileCopyInfo;
                }
            }
        }

        /// <summary>
        /// Declares which files in the ForguncyCustomMenu/IconImages upload folder are in use when
        /// saving: the old-path icons found anywhere in the item tree.
        /// </summary>
        public FileUploadInfo GetUploadFileInfosWhenSaveFile(IFileUploadContext context)
        {
            FileUploadInfo fileUploadInfo = new FileUploadInfo();
            fileUploadInfo.UploadFileFolder = System.IO.Path.Combine(context.GetForguncyUploadFilesFolderLocalPath(), "ForguncyCustomMenu", "IconImages");
            var allIconPaths = EnumAllOldIconPaths(Items);
            if (allIconPaths != null)
            {
                foreach (var path in allIconPaths)
                {
                    fileUploadInfo.AllUsedUploadFilePaths.Add(path);
                }
            }
            return fileUploadInfo;
        }

        /// <summary>
        /// Yields both IconPath and SelectedIconPath for old-path items and skips empty ones. There
        /// is no de-duplication, so a shared icon is listed once per use.
        /// </summary>
        public IEnumerable<string> EnumAllOldIconPaths(List<ItemInfo> items)
        {
            foreach (ItemInfo item in items)
            {
                // Sub-items are visited under every item, so old-path icons below a non-old-path
                // item are listed too.
                if (item.IsOldMenuPath)
                {
                    if (!string.IsNullOrEmpty(item.IconPath))
                    {
                        yield return item.IconPath;
                    }
                    if (!string.IsNullOrEmpty(item.SelectedIconPath))
                    {
                        yield return item.SelectedIconPath;
                    }
                }
                foreach (var path in EnumAllOldIconPaths(item.SubItems))
                {
                    yield return path;
                }

            }
        }
        #endregion

        #region IReferenceFormula

        /// <summary>
        /// The cell's display name is appended first, so entries from both modes sit under it.
        /// </summary>
        public IEnumerable<LocatedObject<object>> GetFormulaReferObjects(LocationIndicator location)
        {
            location = location.AppendProperty(this.ToString());
            if (IsBinding)
            {
                return ClickCommand.GetFormulaReferObjects(location.AppendProperty(Properties.Resources.EditMenuCommand));
            }
            else
            {
                return GetFormulaReferObjects(Items, location);
            }
        }

        /// <summary>
        /// Unlike GetCommandList, locations nest here: each sub-item's entries carry its parent's
        /// text before its own. Only non-null Notification values are reported.
        /// </summary>
        public IEnumerable<LocatedObject<object>> GetFormulaReferObjects(List<ItemInfo> items, LocationIndicator location)
        {
            foreach (var item in items)
            {
                LocationIndicator subLocation = location.AppendProperty(item.Text);
                if (item.Notification != null)
                {
                    yield return new LocatedObject<object>(item.Notification, subLocation);
                }

                foreach (var referObject in GetFormulaReferObjects(item.SubItems, subLocation))
                {
                    yield return referObject;
                }
            }
        }
        #endregion

        #region 查找命令引用
        /// <summary>
        /// Binding mode searches only ClickCommand; static mode passes the item tree to
        /// EnumPropertyHelper.
        /// </summary>
        public IEnumerable<FindResultItem> EnumSearchableProperty(LocationIndicator location)
        {
            if (IsBinding)
            {
                return ClickCommand.EnumSearchableProperty(location.AppendProperty(Properties.Resources.EditMenuCommand));
            }
            else
            {
                return EnumPropertyHelper.EnumSearchablePropertyFromItemInfo(this.Items, location);
            }
        }
        #endregion

        #region IForceGenerateCell
        /// <summary>
        /// Uses ClickCommand regardless of IsBinding; per-item commands are not consulted here.
        /// </summary>
        public IEnumerable<GenerateCellInfo> GetForceGenerateCells()
        {
            return ClickCommand.GetForceGenerateCells();
        }
        #endregion

        /// <summary>
        /// Treats the input as a resource key and falls back to the key itself when no non-empty
        /// string is found.
        /// </summary>
        public override string GetDisplayString(string str)
        {
            var result = Properties.Resources.ResourceManager.GetString(str);
            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }
            return str;
        }

        #region DocProperties

        public override List<Tuple<string, object>> GetDocProperties(PageScope pageScope, ListViewScope listViewScope, LanguageScope languageScope)
        {
            List<Tuple<string, object>> list = base.GetDocProperties(pageScope, listViewScope, languageScope);

            // ClickCommand's properties are added only when it is visible, which is binding mode.
            if (GetDesignerPropertyVisible(nameof(ClickCommand)))
            {
                ClickCommand.AddDocProperties(list, Properties.Resources.EditMenuCommand);
            }

            return list;
        }
        #endregion
    }
}

/*
 * Supports a tree cell type at design time. It picks the editors for the tree's properties, draws
 * a read-only WPF TreeView preview, fills in default nodes when the cell is inserted, lists the
 * cells that binding query conditions depend on, and chooses which editor opens on default edit.
 * The preview's items come from one of three places: the static Items, a small default tree for
 * style templates, or bound table rows. Bound rows are fetched through the drawing helper and
 * cached per binding level. Those rows become an ItemInfo tree, either level by level (fixed-level
 * mode) or by following parent ids (dynamic mode). GetAllItemControls then turns that tree into
 * nested TreeViewItems.
 */
using System;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using Forguncy.CustomMenu.Properties;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Forguncy.CustomMenu
{
    /// <summary>
    /// Keeps two pieces of per-designer state: the preview row cache, and the lazily built default
    /// items used for style-template previews.
    /// </summary>
    class ForguncyTreeCellTypeDesigner : CellTypeDesigner<ForguncyTreeCellType>, ISupportPropertyInitialize, IDependenceCells, IStyleTemplateCustomDrawingSupport, IDefaultEditAction
    {
        #region 属性编辑器
        /// <summary>
        /// Three tree properties get hyperlink editors that run their own editing commands; every
        /// other property falls back to the base designer's editor.
        /// </summary>
        public override EditorSetting GetEditorSetting(PropertyDescriptor property, IBuilderContext builderContext)
        {
            if (property.Name == nameof(ForguncyTreeCellType.BindingTreeLevelInfo))
            {
                return new HyperlinkEditorSetting(new BindingTreeLevelInfoEditorSettingsCommand(builderContext));
            }

            if (property.Name == nameof(ForguncyTreeCellType.Items))
            {
                return new HyperlinkEditorSetting(new ItemsEditorSettingsCommand(builderContext, EditorKind.Tree, false));
            }

            if (property.Name == nameof(ForguncyTreeCellType.TreeClickCommand))
            {
                return new HyperlinkEditorSetting(new ClickCommandCommand(builderContext, 
                    Resources.EditTreeCommand));
            }

            return base.GetEditorSetting(property, builderContext);
        }
        #endregion


        #region 绘制控件

        /// <summary>
        /// Normal cell preview; style-template previews call the same overload with isStyleTemplate
        /// set to true.
        /// </summary>
        public override FrameworkElement GetDrawingControl(ICellInfo cellInfo, IDrawingHelper drawingHelper)
        {
            return GetDrawingControl(cellInfo, drawingHelper, false);
        }

        /// <summary>
        /// Chooses the item source, builds the item controls, and wraps them in a TreeView with
        /// scrolling and hit-testing turned off, so the preview is a picture of the cell that does
        /// not react to the mouse.
        /// </summary>
        private FrameworkElement GetDrawingControl(ICellInfo cellInfo, IDrawingHelper drawingHelper, bool isStyleTemplate)
        {
            List<ItemInfo> items;

            if (isStyleTemplate)
            {
                items = this.DefaultItems;
            }
            else
            {
                items = this.CellType.Items;
                if (this.CellType.IsBinding)
                {
                    // Rows are fetched again for the whole level chain only when some level has no
                    // cache entry, so repeated redraws reuse fetched data. The cache is cleared
                    // first because AddTableCache uses Dictionary.Add, which would throw on a key
                    // that is already present.
                    if (this.CacheHasDirty())
                    {
                        this.TableDataCacheForPreview.Clear();
                        this.AddTableCache(this.CellType.BindingTreeLevelInfo, drawingHelper);
                    }
                    if (this.CellType.TreeBindingMode == TreeBindingMode.FixLevelMode)
                    {
                        // The root level gets a null parent value, which means no filtering on the
                        // master-related column, and an empty path tag.
                        items = this.GetItemsInfoForBindingInFixLevelMode(this.CellType.BindingTreeLevelInfo, null, "");
                    }
                    else
                    {
                        items = this.GetItemsInfoForBindingInDynamicLevelMode(this.CellType.BindingTreeLevelInfo);
                    }
                    // Both builders return null when the binding is not fully set up; an empty
                    // list lets drawing go on and shows an empty tree.
                    if (items == null)
                    {
                        items = new List<ItemInfo>();
                    }
                }
            }
            // The first top-level item is drawn with the selected style; when there are no items
            // this is null and no item is highlighted.
            ItemInfo selectedItem = items.FirstOrDefault();

            // Uses the "Tree" part of the style template when one exists; without it, items get
            // plain text headers.
            var style = cellInfo.StyleTemplateInfo?["Tree"];

            TreeView treeControl = new TreeView();
            ScrollViewer.SetHorizontalScrollBarVisibility(treeControl, ScrollBarVisibility.Disabled);
            ScrollViewer.SetVerticalScrollBarVisibility(treeControl, ScrollBarVisibility.Disabled);
            treeControl.BorderThickness = new Thickness(0);
            treeControl.IsHitTestVisible = false;

            var itemControls = GetAllItemControls(items, cellInfo, drawingHelper, style, selectedItem);
            foreach (var item in itemControls)
            {
                treeControl.Items.Add(item);
            }

            // With no cell background the tree is transparent, so whatever is drawn behind the
            // cell shows through.
            if (!Equals(cellInfo.BackgroundStr, null))
            {
                treeControl.Background = drawingHelper.GetBrush(cellInfo.BackgroundStr);
            }
            else
            {
                treeControl.Background = Brushes.Transparent;
            }

            return treeControl;
        }

        /// <summary>
        /// Builds the controls recursively, depth first, in the same order as the ItemInfo lists.
        /// Every node is expanded so all levels appear in the preview.
        /// </summary>
        private List<TreeViewItem> GetAllItemControls(List<ItemInfo> items, ICellInfo cellInfo, IDrawingHelper drawingHelper, TemplatePartStyle style, ItemInfo selectedItem)
        {
            List<TreeViewItem> allItemControls = new List<TreeViewItem>();
            foreach (var item in items)
            {
                TreeViewItem treeItem = new TreeViewItem();
                TextBlock textBlock = new TextBlock();
                textBlock.Text = item.Text;
                drawingHelper.SetFontInfoToControl(textBlock, CopyFontInfoToControlOption.ColorSupperNull);
                if (style != null)
                {
                    // The selected item layers the selected style over the normal style; all other
                    // items use the normal style only.
                    var itemStyle = selectedItem == item ? style.NormalStyle.CombineStyle(style.SelectedStyle) : style.NormalStyle;
                    var itemBorder = drawingHelper.CreateStylePreviewControl(itemStyle);
                    FrameworkElement itemControl = itemBorder as FrameworkElement;
                    itemBorder.Child = textBlock;
                    itemControl.Margin = new Thickness(1);
                    // Insets the text by each side's border width, plus 3 horizontally and 1
                    // vertically; for example, a left border of "2px solid" gives a left margin of
                    // 5.
                    textBlock.Margin = new Thickness(GetBorderWidth(itemStyle.BorderLeftString) + 3,
                        GetBorderWidth(itemStyle.BorderTopString) + 1,
                        GetBorderWidth(itemStyle.BorderRightString) + 3,
                        GetBorderWidth(itemStyle.BorderBottomString) + 1);
                    treeItem.Header = itemControl;
                }
                else
                {
                    treeItem.Header = textBlock;
                }

                treeItem.IsExpanded = true;
                if (item.SubItems != null && item.SubItems.Count > 0)
                {
                    var subItems = GetAllItemControls(item.SubItems, cellInfo, drawingHelper, style, selectedItem);
                    foreach (var subItem in subItems)
                    {
                        treeItem.Items.Add(subItem);
                    }
                }

                allItemControls.Add(treeItem);
            }

            return allItemControls;
        }

        /// <summary>
        /// Reads the number in front of "px" in a border string, e.g. "1px solid" gives 1; a null
        /// or empty string means no border and gives 0.
        /// </summary>
        private double GetBorderWidth(string borderStr)
        {
            if (string.IsNullOrEmpty(borderStr))
            {
                return 0;
            }

            return double.Parse(borderStr.Substring(0, borderStr.IndexOf("px")));
        }

        /// <summary>
        /// Fixed-level mode. Each BindingTreeLevelInfo is one tree level with its own table, and a
        /// child level keeps only rows whose master-related column equals the parent item's value.
        /// The tag is the path of ancestor values, and items with the same value are kept once per
        /// call. For example, root value 2 is keyed "_2", and child value 5 under it is keyed
        /// "_2_5".
        /// </summary>
        private List<ItemInfo> GetItemsInfoForBindingInFixLevelMode(BindingTreeLevelInfo bindingTreeLevelInfo, object masterTableRelatedColumnValue, string tag)
        {
            var items = new List<ItemInfo>();
            if (bindingTreeLevelInfo != null)
            {
                var columns = GetAllColumns(bindingTreeLevelInfo);
                // GetAllColumns returns an empty list when the name or value column is missing, so
                // this returns null when either is missing or when there is no table name.
                if (string.IsNullOrEmpty(bindingTreeLevelInfo.TableName) || columns.Count == 0)
                {
                    return null;
                }

                // AddTableCache stores an entry for every level that has a table name, and the
                // check above ensures this level has one.
                var tableData = TableDataCacheForPreview[bindingTreeLevelInfo];
                if (tableData != null)
                {
                    var valueCache = new HashSet<object>();
                    foreach (var row in tableData)
                    {
                        // At the root the parent value is null, so every row is kept; deeper down,
                        // rows that belong to other parents are skipped.
                        if (bindingTreeLevelInfo.MasterTableReletedColumn != null)
                        {
                            var currentMasterTableRelatedColumnValue = row[bindingTreeLevelInfo.MasterTableReletedColumn];
                            if (masterTableRelatedColumnValue != null && !Equals(currentMasterTableRelatedColumnValue, masterTableRelatedColumnValue))
                            {
                                continue;
                            }
                        }
                        // Rows with a null value produce no item, and so none of their children
                        // either.
                        var value = row[bindingTreeLevelInfo.ValueColumn];
                        if (value != null)
                        {
                            if (!valueCache.Contains(tag + "_" + value?.ToString()))
                            {
                                valueCache.Add(tag + "_" + value?.ToString());
                                var itemInfo = new ItemInfo();
                                {
                                    itemInfo.Text = row[bindingTreeLevelInfo.NameColumn]?.ToString();
                                    itemInfo.Value = value;
                                    if (bindingTreeLevelInfo.SubBindingTreeLevelInfo != null)
                                    {
                                        // The child level is filtered by this item's value, and
                                        // its tag extends the current path.
                                        var subItems = GetItemsInfoForBindingInFixLevelMode(bindingTreeLevelInfo.SubBindingTreeLevelInfo, value, tag + "_" + value?.ToString());
                                        if (subItems != null && subItems.Count > 0)
                                        {
                                            itemInfo.SubItems.AddRange(subItems);
                                        }
                                    }
                                }
                                items.Add(itemInfo);
                            }
                        }
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Dynamic-level mode. A single table holds every node, and each row's master-related
        /// column holds its parent's value. Items are indexed by value, so a parent can be created
        /// on demand before its own row is reached. Rows A(id 1, parent null), B(2, 1) and C(3, 2)
        /// give A &gt; B &gt; C in any row order.
        /// </summary>
        private List<ItemInfo> GetItemsInfoForBindingInDynamicLevelMode(BindingTreeLevelInfo bindingTreeLevelInfo)
        {
            var result = new List<ItemInfo>();
            if (bindingTreeLevelInfo != null)
            {
                // All four settings are required here, unlike fixed-level mode where the
                // master-related column is optional.
                if (string.IsNullOrEmpty(bindingTreeLevelInfo.TableName)
                    || string.IsNullOrEmpty(bindingTreeLevelInfo.MasterTableReletedColumn)
                    || string.IsNullOrEmpty(bindingTreeLevelInfo.NameColumn) || string.IsNullOrEmpty(bindingTreeLevelInfo.ValueColumn)
                )
                {
                    return null;
                }

                var tableData = TableDataCacheForPreview[bindingTreeLevelInfo];
                if (tableData != null)
                {
                    var itemsByValue = new Dictionary<object, ItemInfo>();
                    foreach (var row in tableData)
                    {
                        var id = row[bindingTreeLevelInfo.ValueColumn];
                        // The ContainsKey check skips a row whose item was already created, either
                        // from a duplicate id or because it was built earlier as some row's
                        // parent.
                        if (id != null && !itemsByValue.ContainsKey(id))
                        {
                            var currentItemInfo = new ItemInfo();
                            currentItemInfo.Text = row[bindingTreeLevelInfo.NameColumn]?.ToString();
                            currentItemInfo.Value = id;
                            itemsByValue.Add(id, currentItemInfo);
                            // Looking up the parent may create and attach ancestor items before
                            // the current item is attached.
                            var parentItem = GetParentItemInfo(bindingTreeLevelInfo, itemsByValue, row[bindingTreeLevelInfo.MasterTableReletedColumn], result);
                            // A null parent means a root: either the row has no parent id, or no
                            // row's value column matches that id.
                            if (parentItem == null)
                            {
                                result.Add(currentItemInfo);
                            }
                            else
                            {
                                parentItem.SubItems.Add(currentItemInfo);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the item already created for pID. If there is none, it scans the rows for the
        /// first one whose value equals pID, creates and registers that item, attaches it to its
        /// own parent (or to result) through recursion, and returns it.
        /// </summary>
        private ItemInfo GetParentItemInfo(BindingTreeLevelInfo bindingTreeLevelInfo, Dictionary<object, ItemInfo> itemsByValue, object pID, List<ItemInfo> result)
        {
            if (pID == null)
            {
                return null;
            }
            if (itemsByValue.ContainsKey(pID))
            {
                return itemsByValue[pID];
            }

            var tableData = TableDataCacheForPreview[bindingTreeLevelInfo];
            foreach (var item in tableData)
            {
                var value = item[bindingTreeLevelInfo.ValueColumn];
                // Uses object.Equals, the same equality the dictionary keys use, so a parent id
                // must match a value of the same type and content.
                if (Equals(value, pID))
                {
                    var itemInfo = new ItemInfo();
                    itemInfo.Text = item[bindingTreeLevelInfo.NameColumn]?.ToString();
                    itemInfo.Value = value;
                    itemsByValue.Add(value, itemInfo);
                    var parentItemPID = item[bindingTreeLevelInfo.MasterTableReletedColumn];
                    var parentItem = GetParentItemInfo(bindingTreeLevelInfo, itemsByValue, parentItemPID, result);
                    if (parentItem == null)
                    {
                        result.Add(itemInfo);
                    }
                    else
                    {
                        parentItem.SubItems.Add(itemInfo);
                    }
                    return itemInfo;
                }
            }

            return null;
        }


        /// <summary>
        /// Lists the non-empty columns a level needs, with duplicates removed. The result is empty
        /// when the name or value column is missing, which fixed-level mode reads as "not
        /// configured".
        /// </summary>
        private static List<string> GetAllColumns(BindingTreeLevelInfo bindingTreeLevelInfo)
        {
            List<string> result = new List<string>();
            if (string.IsNullOrEmpty(bindingTreeLevelInfo.NameColumn) || string.IsNullOrEmpty(bindingTreeLevelInfo.ValueColumn))
            {
                return result;
            }
            result.Add(bindingTreeLevelInfo.NameColumn);
            result.Add(bindingTreeLevelInfo.ValueColumn);
            if (!string.IsNullOrEmpty(bindingTreeLevelInfo.MasterTableReletedColumn))
            {
                result.Add(bindingTreeLevelInfo.MasterTableReletedColumn);
            }
            return result.Distinct().ToList();
        }

        /// <summary>
        /// Created lazily. It maps each level info to its preview rows, where each row is a
        /// dictionary from column name to value.
        /// </summary>
        private Dictionary<BindingTreeLevelInfo, List<Dictionary<string, object>>> TableDataCacheForPreview
        {
            get
            {
                if (this._tableDataCacheForPreview == null)
                {
                    this._tableDataCacheForPreview = new Dictionary<BindingTreeLevelInfo, List<Dictionary<string, object>>>();
                }
                return this._tableDataCacheForPreview;
            }
        }

        private Dictionary<BindingTreeLevelInfo, List<Dictionary<string, object>>> _tableDataCacheForPreview;

        private bool CacheHasDirty()
        {
            return this.CacheHasDirty(this.CellType.BindingTreeLevelInfo);
        }

        /// <summary>
        /// Walks the sub-level chain and returns true at the first level with no cache entry, or
        /// false once the chain ends. It only checks whether an entry exists, not what it holds.
        /// </summary>
        private bool CacheHasDirty(BindingTreeLevelInfo info)
        {
            if (info != null)
            {
                if (!this.TableDataCacheForPreview.ContainsKey(info))
                {
                    return true;
                }
                else
                {
                    return this.CacheHasDirty(info.SubBindingTreeLevelInfo);
                }
            }

            return false;
        }

        /// <summary>
        /// Fetches preview rows for this level, then recurses into the sub-level. It stops at the
        /// first level that is null or has no table name, so deeper levels are not fetched.
        /// </summary>
        private void AddTableCache(BindingTreeLevelInfo bindingTreeLevelInfo, IDrawingHelper drawingHelper)
        {
            if (bindingTreeLevelInfo == null)
            {
                return;
            }

            string tableName = bindingTreeLevelInfo.TableName;
            if (string.IsNullOrEmpty(tableName))
            {
                return;
            }

            // The set holds each non-empty column name once, so name and value columns that are
            // both "Title" request a single column.
            HashSet<string> columnsParamCache = new HashSet<string>();
            this.AddColumnParamsToCache(bindingTreeLevelInfo.NameColumn, columnsParamCache);
            this.AddColumnParamsToCache(bindingTreeLevelInfo.ValueColumn, columnsParamCache);
            this.AddColumnParamsToCache(bindingTreeLevelInfo.MasterTableReletedColumn, columnsParamCache);

            var tableData = drawingHelper.GetTableDataForPreview(tableName, columnsParamCache.ToList(), null, true);
            this.TableDataCacheForPreview.Add(bindingTreeLevelInfo, tableData);

            this.AddTableCache(bindingTreeLevelInfo.SubBindingTreeLevelInfo, drawingHelper);
        }

        private void AddColumnParamsToCache(string columnName, HashSet<string> columnsParamCache)
        {
            if (!string.IsNullOrEmpty(columnName) && !columnsParamCache.Contains(columnName))
            {
                columnsParamCache.Add(columnName);
            }
        }

        #endregion

        #region 插入树控件时需要的初始化设置

        /// <summary>
        /// Runs when the cell is inserted: it switches the cell to static items and replaces them
        /// with a default tree of three parents, each with two children.
        /// </summary>
        public void InitDefaultPropertyValues(IBuilderContext context)
        {
            this.CellType.Items.Clear();
            this.CellType.IsBinding = false;
            this.CreateDefaultTree().ForEach(item =>
            {
                this.CellType.Items.Add(item);
            });
        }

        /// <summary>
        /// 创建两级嵌套的默认树
        /// </summary>
        private List<ItemInfo> CreateDefaultTree(int nodeCount = 3)
        {
            List<ItemInfo> list = new List<ItemInfo>();

            // Roots are numbered from 1 to nodeCount, and children j = 1 and 2 use the label
            // "i_j". Both feed the same resource format, giving names built from 1, 1_1, 1_2 and
            // so on.
            for (int i = 1; i <= nodeCount; i++)
            {
                string parentNodeName = string.Format(Resources.TreeItemsEditor_DefaultNodeName, i);
                ItemInfo itemInfo = new ItemInfo() { Value = parentNodeName, Text = parentNodeName };
                // Adds the anonymous role to each default node's visit list.
                itemInfo.CanVisitRoleList.Add(DefaultRoleManager.FGC_Anonymous);
                for (int j = 1; j < 3; j++)
                {
                    string subNodeName = string.Format(Resources.TreeItemsEditor_DefaultNodeName, i.ToString() + "_" + j.ToString());
                    ItemInfo subItemInfo = new ItemInfo() { Value = subNodeName, Text = subNodeName };
                    subItemInfo.CanVisitRoleList.Add(DefaultRoleManager.FGC_Anonymous);

                    itemInfo.SubItems.Add(subItemInfo);
                }

                list.Add(itemInfo);
            }

            return list;
        }

        #endregion

        #region 依赖单元格

        /// <summary>
        /// Only bound cells have dependencies: the union of the cells referenced by each binding
        /// level's query condition.
        /// </summary>
        public IEnumerable<object> EnumDependenceCells(IBuilderContext context)
        {
            IEnumerable<object> queryRefCells = Enumerable.Empty<object>();
            if (this.CellType.IsBinding)
            {
                queryRefCells = queryRefCells.Union(EnumDependenceCells(this.CellType.BindingTreeLevelInfo, context));
            }

            return queryRefCells;
        }

        /// <summary>
        /// Recursive over the sub-level chain. Union drops duplicate cells, and a null result from
        /// the context counts as empty.
        /// </summary>
        public IEnumerable<object> EnumDependenceCells(BindingTreeLevelInfo info, IBuilderContext context)
        {
            IEnumerable<object> queryRefCells = Enumerable.Empty<object>();
            if (info != null)
            {
                if (info.QueryCondition != null)
                {
                    queryRefCells = queryRefCells.Union(context.EnumDependenceCells(info.QueryCondition) ?? Enumerable.Empty<object>());
                }

                if (info.SubBindingTreeLevelInfo != null)
                {
                    queryRefCells = queryRefCells.Union(EnumDependenceCells(info.SubBindingTreeLevelInfo, context) ?? Enumerable.Empty<object>());
                }
            }

            return queryRefCells;
        }

        #endregion


        #region 作为单元格模板

        private List<ItemInfo> _defaultItems;

        /// <summary>
        /// One parent with two children, built the first time it is read and reused for every
        /// style-template preview.
        /// </summary>
        public List<ItemInfo> DefaultItems
        {
            get
            {
                if (_defaultItems == null)
                {
                    _defaultItems = CreateDefaultTree(1);
                }
                return _defaultItems;
            }
        }

        //当单元格类型被用于单元格模板时，可能不方便实现真正的数据源绑定，此时由开发者自定义预览控件。
        public FrameworkElement GetStyleTemplateCustomDrawingControl(ICellInfo cellInfo, IDrawingHelper drawingHelper, string displayText)
        {
            // Style templates draw DefaultItems instead of the cell's own or bound items;
            // displayText is not used.
            return GetDrawingControl(cellInfo, drawingHelper, true);
        }

        //设置预览控件的预览大小。
        public Size GetPreviewSize()
        {
            // Fixed preview size for the style template, in WPF device-independent units.
            return new Size(120, 80);
        }
        #endregion

        /// <summary>
        /// The cell never enters text editing on default edit. Bound cells open the binding-level
        /// editor and static cells open the items editor, which are the same hyperlink editors
        /// chosen in GetEditorSetting.
        /// </summary>
        public void OnStartEditStarting(IBuilderContext builderContext, StartEditingEventArgs args)
        {
            //使用默认编辑时，不进入文本编辑状态，调出相应属性的编辑器
            args.CancelEdit = true;
            if (this.CellType.IsBinding)
            {
                args.DefaultActionPropertyName = nameof(this.CellType.BindingTreeLevelInfo);
            }
            else
            {
                args.DefaultActionPropertyName = nameof(this.CellType.Items);
            }
        }
    }
}

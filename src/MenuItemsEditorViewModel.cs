/*
 * Edits a list of menu or tree items as a tree of NodeViewModel objects for a WPF editor, and
 * converts between that tree and the saved ItemInfo list. Setting Model rebuilds Items recursively
 * through CreateViewModel and ConvertNodesViewModel, and reading Model walks the tree back through
 * ConvertItemsInfo. Each node owns a RoleAuthorityViewModel whose role rows call back into it so
 * that the "all roles" checkbox stays in step. The editor kind, authentication mode and role list
 * held by the editor are handed to every node it creates. The value converters and
 * DefaultRoleManager serve the bindings and the role lists.
 */
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommonUtilities;
using GrapeCity.Forguncy.Commands;
using System.Windows.Media;
using System.IO;
using System.Windows;
using System.Windows.Data;
using Forguncy.CustomMenu.Properties;
using System.Windows.Controls;

namespace Forguncy.CustomMenu
{
    public class MenuItemsEditorViewModel : PropertyChangedObjectBase
    {
        /// <summary>
        /// These five values come in through the constructor and are passed unchanged to every
        /// NodeViewModel built here, so each node uses the editor's kind, expand option,
        /// authentication mode and full role list.
        /// </summary>
        private IEnumerable<string> _allRoleList;
        private AuthenticationMode _authenticationMode;
        private EditorKind _editorKind;
        private IBuilderContext _builderContext;
        private bool _showExpand;
        public MenuItemsEditorViewModel(IEnumerable<string> allRoleList, AuthenticationMode authenticationMode, EditorKind editorKind, IBuilderContext builderContext, bool showExpand)
        {
            _allRoleList = allRoleList;
            _authenticationMode = authenticationMode;
            _editorKind = editorKind;
            _builderContext = builderContext;
            _showExpand = showExpand;
        }

        /// <summary>
        /// Holds the top-level nodes only; each node's children are in its own ChildNodes. The
        /// getter creates the collection on first use, so Items is never null.
        /// </summary>
        private ObservableCollection<NodeViewModel> _items;
        public ObservableCollection<NodeViewModel> Items
        {
            get
            {
                if (_items == null)
                {
                    _items = new ObservableCollection<NodeViewModel>();
                }
                return _items;
            }
        }

        private NodeViewModel _selectedNodeItem;

        /// <summary>
        /// The setter compares references and raises a change only when a different node, or null,
        /// is assigned.
        /// </summary>
        public NodeViewModel SelectedNodeItem
        {
            get
            {
                return _selectedNodeItem;
            }
            set
            {
                if (_selectedNodeItem != value)
                {
                    _selectedNodeItem = value;
                    this.OnPropertyChanged("SelectedNodeItem");
                }
            }
        }

        /// <summary>
        /// Set while Model is being loaded to a node whose ItemInfo had IsDefaultItem. A parent is
        /// checked after its subtree, so a flagged parent replaces a flagged descendant, and among
        /// siblings the last flagged one wins. The setter never clears it first, so a value from an
        /// earlier load stays when the new list has no default item.
        /// </summary>
        internal NodeViewModel OldDefaultItem { get; set; }

        /// <summary>
        /// Each read builds a new list from the current tree, so changing the returned list does
        /// not change Items; assign Model again to apply changes.
        /// </summary>
        public List<ItemInfo> Model
        {
            get
            {
                List<ItemInfo> model = new List<ItemInfo>();
                model.AddRange(ConvertItemsInfo(Items));
                return model;
            }
            // Clears Items and rebuilds it from the list. A null or empty list leaves one
            // placeholder node, and the first top-level node is then selected.
            set
            {
                Items.Clear();
                if (value != null)
                {
                    foreach (ItemInfo item in value)
                    {
                        NodeViewModel vm = CreateViewModel(item);

                        // Children are built before the IsDefaultItem check, so a default item
                        // deeper in the subtree is recorded first and a flagged parent then
                        // overrides it.
                        ConvertNodesViewModel(item.SubItems, vm);
                        if (item.IsDefaultItem)
                        {
                            OldDefaultItem = vm;
                        }
                        Items.Add(vm);
                    }
                }

                // The placeholder's resource name is formatted with 1. Its Value is set equal to
                // its Name, so renaming it also changes Value (see NodeViewModel.Name). Only the
                // anonymous role may visit it.
                if (Items.Count == 0)
                {
                    string name = string.Format(Resources.MenuItemsEditor_DefaultNodeName, 1);
                    if (_editorKind == EditorKind.Tree)
                    {
                        name = string.Format(Resources.TreeItemsEditor_DefaultNodeName, 1);
                    }
                    Items.Add(new NodeViewModel(_editorKind, _showExpand, _authenticationMode, null, _allRoleList, new List<string> { DefaultRoleManager.FGC_Anonymous }, name, name) { IsExpanded = true });
                }
                // Items is never empty at this point because of the placeholder step, so index 0
                // is always valid.
                Items[0].IsSelected = true;
            }
        }

        /// <summary>
        /// Converts each node into a new ItemInfo depth-first, recursing through ChildNodes into
        /// SubItems. Icon and SelectedIcon are never null because the node constructor replaces
        /// null with a new ImageValue. IsOldMenuPath is always written as false, so a saved list no
        /// longer takes the old-path branch in CreateViewModel.
        /// </summary>
        private List<ItemInfo> ConvertItemsInfo(ObservableCollection<NodeViewModel> itemsViewModel)
        {
            List<ItemInfo> itemsInfo = new List<ItemInfo>();
            foreach (NodeViewModel item in itemsViewModel)
            {
                ItemInfo itemInfo = new ItemInfo()
                {
                    Value = item.Value,
                    Text = item.Name,
                    IconPath = item.Icon.Name,
                    IconColor = item.Icon.Color,
                    IsOldMenuPath = false,
                    IsBuiltInIconPath = item.Icon.BuiltIn,
                    SelectedIconPath = item.SelectedIcon.Name,
                    SelectedIconColor = item.SelectedIcon.Color,
                    IsBuiltInSelectedIconPath = item.SelectedIcon.BuiltIn,
                    IsDefaultItem = item.IsDefaultItem,
                    CommandList = item.CommandList,
                    Notification = item.NotificationInfo.Value,
                    Expand = item.ExpandInModel
                };
                //处理可以访问的角色

                itemInfo.CanVisitRoleList.AddRange(from role in item.RoleAuthorityViewModel.RoleList
                                                   where role.CanVisit == true
                                                   select role.RoleValue);

                // The recursion keeps the child order of ChildNodes in SubItems.
                itemInfo.SubItems.AddRange(ConvertItemsInfo(item.ChildNodes));
                itemsInfo.Add(itemInfo);
            }
            return itemsInfo;
        }

        /// <summary>
        /// Builds nodes for one level of SubItems and appends them under the given parent.
        /// CreateViewModel passes a null parent to the node constructor, so the back-link is set
        /// here; top-level nodes added by Model keep a null ParentViewModel.
        /// </summary>
        private void ConvertNodesViewModel(List<ItemInfo> itemsInfo, NodeViewModel parentViewModel)
        {
            foreach (ItemInfo info in itemsInfo)
            {
                NodeViewModel vm = CreateViewModel(info);

                ConvertNodesViewModel(info.SubItems, vm);
                if (info.IsDefaultItem)
                {
                    OldDefaultItem = vm;
                }
                parentViewModel.ChildNodes.Add(vm);
                vm.ParentViewModel = parentViewModel;
            }
        }

        /// <summary>
        /// Builds one node without its children. An empty IconPath or SelectedIconPath gives a
        /// built-in icon with no name and the color "Background 1". Every node made here starts
        /// expanded and keeps the item's command list reference.
        /// </summary>
        private NodeViewModel CreateViewModel(ItemInfo item)
        {
            ImageValue icon = new ImageValue() { BuiltIn = true, Color = "Background 1" };
            if (!string.IsNullOrEmpty(item.IconPath))
            {
                bool isBuiltIn = item.IsBuiltInIconPath;
                // An item flagged IsOldMenuPath in the Menu editor has its icon marked as not
                // built-in. Its file is copied from the ForguncyCustomMenu\IconImages folder under
                // the upload folder into the upload folder's parent directory.
                if (item.IsOldMenuPath && _editorKind == EditorKind.Menu)
                {
                    isBuiltIn = false;
                    string oldPath = Path.Combine(_builderContext.ForguncyUploadFilesFolderPath, "ForguncyCustomMenu", "IconImages");

                    if (Directory.Exists(oldPath))
                    {
                        string oldFile = Path.Combine(oldPath, item.IconPath);
                        string newFile = Path.Combine(Directory.GetParent(_builderContext.ForguncyUploadFilesFolderPath).FullName, item.IconPath);

                        // Copies only when the source exists and the target does not. Overwrite is
                        // false, so an existing file at the target is never replaced.
                        if (File.Exists(oldFile) && !File.Exists(newFile))
                        {
                            File.Copy(oldFile, newFile, false);
                        }
                    }
                }
                icon = new ImageValue() { Name = item.IconPath, BuiltIn = isBuiltIn, Color = item.IconColor };
            }

            ImageValue selectedIcon = new ImageValue() { BuiltIn = true, Color = "Background 1" };
            if (!string.IsNullOrEmpty(item.SelectedIconPath))
            {
                // Follows the same built-in rule as the main icon but copies no file for the
                // selected icon.
                bool isBuiltIn = item.IsOldMenuPath && _editorKind == EditorKind.Menu ? false : item.IsBuiltInSelectedIconPath;
                selectedIcon = new ImageValue() { Name = item.SelectedIconPath, BuiltIn = isBuiltIn, Color = item.SelectedIconColor };
            }
            var vm = new NodeViewModel(_editorKind, _showExpand, _authenticationMode, null, _allRoleList, item.CanVisitRoleList, item.Text, item.Value, item.Notification, item.Expand, icon, selectedIcon, item.IsDefaultItem) { CommandList = item.CommandList, IsExpanded = true, IsOldIconPath = item.IsOldMenuPath };

            return vm;
        }
        /// <summary>
        /// Validates top-level nodes in order, and each node validates its own subtree. It stops at
        /// the first failure, so at most one error message box is shown per call.
        /// </summary>
        internal bool Validate()
        {
            foreach (var item in Items)
            {
                if (!item.Validate())
                {
                    return false;
                }
            }

            return true;
        }



        /// <summary>
        /// Only the Menu kind gets the menu text; every other kind, IconMenu included, falls
        /// through to the tree text. The other tooltip properties below follow the same rule.
        /// </summary>
        public string AddNodeToolTip
        {
            get
            {
                if (_editorKind == EditorKind.Menu)
                {
                    return Resources.MenuItemsEditor_AddNodeToolTip;
                }
                else
                {
                    return Resources.TreeItemsEditor_AddNodeToolTip;
                }
            }
        }

        public string DeleteNodeToolTip
        {
            get
            {
                if (_editorKind == EditorKind.Menu)
                {
                    return Resources.MenuItemsEditor_DeleteNodeToolTip;
                }
                else
                {
                    return Resources.TreeItemsEditor_DeleteNodeToolTip;
                }
            }
        }

        public string MoveNodeDownToolTip
        {
            get
            {
                if (_editorKind == EditorKind.Menu)
                {
                    return Resources.MenuItemsEditor_MoveNodeDownToolTip;
                }
                else
                {
                    return Resources.TreeItemsEditor_MoveNodeDownToolTip;
                }
            }
        }

        public string MoveNodeUpToolTip
        {
            get
            {
                if (_editorKind == EditorKind.Menu)
                {
                    return Resources.MenuItemsEditor_MoveNodeUpToolTip;
                }
                else
                {
                    return Resources.TreeItemsEditor_MoveNodeUpToolTip;
                }
            }
        }
    }


    /// <summary>
    /// One editable menu or tree item with its icons, commands, role access and child nodes. Change
    /// notifications are raised by name from the setters, and some setters notify dependent
    /// properties instead of their own.
    /// </summary>
    public class NodeViewModel : PropertyChangedObjectBase, ICloneable
    {
        /// <summary>
        /// Icon and SelectedIcon are replaced by empty ImageValue objects when null. Clones are
        /// saved as OldIcon and OldSelectedIcon so IsOldIconPath can tell later whether an icon
        /// name has changed. canVisitRoleList must not be null, because RoleAuthorityViewModel
        /// searches it.
        /// </summary>
        public NodeViewModel(EditorKind editorKind, bool showExpand, AuthenticationMode authenticationMode, NodeViewModel parentViewModel, IEnumerable<string> roleList, List<string> canVisitRoleList, string name, object value, object notificationInfo = null, bool? expand = null, ImageValue icon = null, ImageValue selectedIcon = null, bool isDefaultItem = false)
        {
            _editorKind = editorKind;
            ShowExpand = showExpand;
            _authenticationMode = authenticationMode;

            _parentViewModel = parentViewModel;
            _allRoleList = roleList;
            _name = name;
            _value = value;
            _isDefaultItem = isDefaultItem;
            _expandInModel = expand;
            Icon = icon ?? new ImageValue();
            SelectedIcon = selectedIcon ?? new ImageValue();
            OldIcon = Icon.Clone() as ImageValue;
            OldSelectedIcon = SelectedIcon.Clone() as ImageValue;
            // NotificationInfo is created by its field initializer, so it already exists when the
            // constructor runs.
            NotificationInfo.Value = notificationInfo;

            RoleAuthorityViewModel = new RoleAuthorityViewModel(roleList, canVisitRoleList, _authenticationMode);
        }
        public ImageValue OldIcon { get; set; }
        public ImageValue OldSelectedIcon { get; set; }

        private NodeViewModel _parentViewModel;
        private IEnumerable<string> _allRoleList;
        private AuthenticationMode _authenticationMode;
        private EditorKind _editorKind;

        public ImageValue Icon { get; set; }

        public ImageValue SelectedIcon { get; set; }


        private string _name;
        /// <summary>
        /// When Value still equals the old Name, the setter makes Value follow the new name.
        /// Example: a node with Name "A" and Value "A" renamed to "B" ends with Value "B". A node
        /// whose Value differs keeps its Value.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    if (object.Equals(this.Value, this.Name))
                    {
                        this.Value = value;
                    }
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        private object _value;
        /// <summary>
        /// Both sides are object, so != compares references. An equal string in a different
        /// instance, or any boxed value, counts as a change and raises the event.
        /// </summary>
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    this.OnPropertyChanged("Value");
                }
            }
        }

        private NotificationInfo _notificationInfo = new NotificationInfo();
        public NotificationInfo NotificationInfo
        {
            get
            {
                return _notificationInfo;
            }
        }
        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        private bool _isExpanded;
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        private bool _isEditing;
        public bool IsEditing
        {
            get
            {
                return _isEditing;
            }
            set
            {
                if (_isEditing != value)
                {
                    _isEditing = value;
                    OnPropertyChanged("IsEditing");
                }
            }
        }

        /// <summary>
        /// Recomputed on read; the CommandList setter raises this notification. Changing the list
        /// in place raises nothing.
        /// </summary>
        public bool ShowCommandIcon
        {
            get
            {
                return this.CommandList != null && this.CommandList.Count > 0;
            }
        }

        /// <summary>
        /// A nullable flag copied to and from ItemInfo.Expand, where null means no value was set.
        /// It is separate from IsExpanded, which only controls the editor's tree display.
        /// </summary>
        private bool? _expandInModel;
        public bool? ExpandInModel
        {
            get
            {
                return _expandInModel;
            }
            set
            {
                if (_expandInModel != value)
                {
                    _expandInModel = value;
                    this.OnPropertyChanged("ExpandInModel");
                }
            }
        }

        public bool ShowExpand { get; }

        public string AddNodeContextMenuText
        {
            get
            {
                if (_editorKind == EditorKind.Tree)
                {
                    return Resources.TreeItemsEditor_AddNodeContextMenu;
                }
                return Resources.MenuItemsEditor_AddNodeContextMenu;
            }
        }
        public string AddChildNodeContextMenuText
        {
            get
            {
                if (_editorKind == EditorKind.Tree)
                {
                    return Resources.TreeItemsEditor_AddChildNodeContextMenu;
                }
                return Resources.MenuItemsEditor_AddChildNodeContextMenu;
            }
        }
        /// <summary>
        /// For the Tree kind this returns the tree delete tooltip resource as its text.
        /// </summary>
        public string DeleteNodeContextMenu
        {
            get
            {
                if (_editorKind == EditorKind.Tree)
                {
                    return Resources.TreeItemsEditor_DeleteNodeToolTip;
                }
                return Resources.MenuItemsEditor_DeleteNodeContextMenu;
            }
        }

        /// <summary>
        /// Refreshed by the IsDefaultItem setter, which raises this property's name.
        /// </summary>
        public string SetOrCancelDefaultItemContextMenuText
        {
            get
            {
                if (this.IsDefaultItem)
                {
                    return Resources.MenuItemsEditor_CancelSetAsDefaultItemContextMenuText;
                }
                return Resources.MenuItemsEditor_SetAsDefaultItemContextMenuText;
            }
        }

        private Brush _dragPreviewBackground;
        public Brush DragPreviewBackground
        {
            get
            {
                return _dragPreviewBackground;
            }
            set
            {
                if (_dragPreviewBackground != value)
                {
                    _dragPreviewBackground = value;
                    this.OnPropertyChanged("DragPreviewBackground");
                }
            }
        }

        private Thickness _dragPreview;
        public Thickness DragPreview
        {
            get
            {
                return _dragPreview;
            }
            set
            {
                if (_dragPreview != value)
                {
                    _dragPreview = value;
                    this.OnPropertyChanged("DragPreview");
                }
            }
        }

        /// <summary>
        /// Also refreshed by the IsDefaultItem setter, so the default item shows in bold.
        /// </summary>
        public FontWeight DefaultItemBoldPreview
        {
            get
            {
                if (this.IsDefaultItem)
                {
                    return FontWeights.Bold;
                }
                return FontWeights.Normal;
            }
        }

        /// <summary>
        /// Returns false as soon as either icon name differs from the snapshot taken in the
        /// constructor, whatever the stored flag says. Example: loaded with icon "a.png" and
        /// flagged old, after picking "b.png" it reads false. The setter raises no change
        /// notification.
        /// </summary>
        private bool _isOldIconPath;
        public bool IsOldIconPath
        {
            get
            {
                if (OldIcon.Name != this.Icon.Name || OldSelectedIcon.Name != this.SelectedIcon.Name)
                {
                    return false;
                }
                return this._isOldIconPath;
            }
            set
            {
                if (this._isOldIconPath != value)
                {
                    this._isOldIconPath = value;
                }
            }
        }

        /// <summary>
        /// True for every kind except Tree, so Menu and IconMenu both count.
        /// </summary>
        public bool IsMenuCellTypeEditor
        {
            get
            {
                if (_editorKind == EditorKind.Tree)
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// True only for the IconMenu kind.
        /// </summary>
        public bool ShowSelectedIconUploaderButton
        {
            get
            {
                if (_editorKind == EditorKind.IconMenu)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Menu and IconMenu show the set-default entry; Tree does not.
        /// </summary>
        public bool ShowSetDefaultItemContextMenu
        {
            get
            {
                if (_editorKind == EditorKind.Menu || _editorKind == EditorKind.IconMenu)
                {
                    return true;
                }
                return false;
            }
        }

        public EditorKind EditorKind { get { return _editorKind; } }

        /// <summary>
        /// The setter stores the reference and notifies only ShowCommandIcon, not CommandList.
        /// Items added to the list afterwards raise nothing.
        /// </summary>
        private List<GrapeCity.Forguncy.Commands.Command> _commands;
        public List<GrapeCity.Forguncy.Commands.Command> CommandList
        {
            get
            {
                return _commands;
            }
            set
            {
                if (_commands != value)
                {
                    _commands = value;
                    this.OnPropertyChanged("ShowCommandIcon");
                }
            }
        }


        public object QueryCondition { get; set; }

        public RoleAuthorityViewModel RoleAuthorityViewModel { get; set; }

        /// <summary>
        /// Created on first read, so ChildNodes is never null; Clone and the converters in the
        /// editor add to it directly.
        /// </summary>
        private ObservableCollection<NodeViewModel> _childNodes;
        public ObservableCollection<NodeViewModel> ChildNodes
        {
            get
            {
                if (_childNodes == null)
                {
                    _childNodes = new ObservableCollection<NodeViewModel>();
                }
                return _childNodes;
            }
        }

        /// <summary>
        /// Raises no change notification. Callers set it after adding a node to a parent's
        /// ChildNodes.
        /// </summary>
        public NodeViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel;
            }
            set
            {
                if (_parentViewModel != value)
                {
                    _parentViewModel = value;
                }
            }
        }

        /// <summary>
        /// The setter notifies only the two properties that depend on it, DefaultItemBoldPreview
        /// and SetOrCancelDefaultItemContextMenuText, and not IsDefaultItem itself.
        /// </summary>
        private bool _isDefaultItem;
        public bool IsDefaultItem
        {
            get
            {
                return _isDefaultItem;
            }
            set
            {
                if (_isDefaultItem != value)
                {
                    _isDefaultItem = value;
                    this.OnPropertyChanged("DefaultItemBoldPreview");
                    this.OnPropertyChanged("SetOrCancelDefaultItemContextMenuText");
                }
            }
        }
        /// <summary>
        /// Makes a deep copy. Icons and each command are cloned, and children are cloned
        /// recursively and re-linked to the copy, while the copy keeps the same parent reference as
        /// the source. IsDefaultItem is not passed, so the copy is never the default item. Value
        /// and the notification value are shared references, and the role list keeps only the roles
        /// that currently may visit. QueryCondition and IsSelected are not copied.
        /// </summary>
        public object Clone()
        {
            var vm = new NodeViewModel(this._editorKind, this.ShowExpand, this._authenticationMode, this.ParentViewModel, this._allRoleList, this.RoleAuthorityViewModel.RoleList.Where(item => item.CanVisit).Select(item => item.RoleValue)?.ToList(), this.Name, this.Value, this.NotificationInfo.Value, this.ExpandInModel, this.Icon?.Clone() as ImageValue, this.SelectedIcon?.Clone() as ImageValue);
            vm.IsExpanded = this.IsExpanded;
            // The getter's result is copied. The copy's OldIcon snapshot is taken from its own
            // cloned icons, so the names match and the flag holds as read.
            vm.IsOldIconPath = this.IsOldIconPath;
            if (this.CommandList != null)
            {
                vm.CommandList = new List<GrapeCity.Forguncy.Commands.Command>();
                foreach (var item in this.CommandList)
                {
                    vm.CommandList.Add(item.Clone());
                }
            }
            foreach (var item in ChildNodes)
            {
                var clone = item.Clone() as NodeViewModel;

                vm.ChildNodes.Add(clone);
                clone.ParentViewModel = vm;
            }

            return vm;
        }

        /// <summary>
        /// Checks this node and then its children depth-first, and returns false at the first
        /// failure after showing one error message. Every kind needs a non-empty Name; only the
        /// Tree kind also needs a Value.
        /// </summary>
        internal bool Validate()
        {
            if (string.IsNullOrEmpty(Name))
            {
                MessageBoxHelper.ShowErrorMessageBox(Resources.MenuItemsEditor_Error_MenuItemNameCantEmpty);
                return false;
            }

            if (_editorKind == EditorKind.Tree)
            {
                // Only null or an empty string fails, so a whitespace value or a non-string object
                // passes.
                if (Value == null || Value.Equals(""))
                {
                    MessageBoxHelper.ShowErrorMessageBox(Resources.MenuItemsEditor_Error_TreeItemValueCantEmpty);
                    return false;
                }
            }

            foreach (var item in ChildNodes)
            {
                if (!item.Validate())
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Wraps the notification value in its own object so bindings can target Value while the node
    /// keeps the same NotificationInfo instance. Like NodeViewModel.Value, it compares by
    /// reference.
    /// </summary>
    public class NotificationInfo : PropertyChangedObjectBase
    {
        private object _value;
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    this.OnPropertyChanged("Value");
                }
            }
        }
    }

    /// <summary>
    /// One role row in a node's access list; it holds its owning RoleAuthorityViewModel so that
    /// checking a row refreshes the "all roles" state.
    /// </summary>
    public class RoleInfoViewModel : PropertyChangedObjectBase
    {
        private RoleAuthorityViewModel _owner;

        public RoleInfoViewModel(RoleAuthorityViewModel owner)
        {
            _owner = owner;
        }

        private string _roleName;
        public string RoleName
        {
            get
            {
                return _roleName;
            }
            set
            {
                if (_roleName != value)
                {
                    _roleName = value;
                    this.OnPropertyChanged("RoleName");
                }
            }
        }

        private string _roleValue;
        public string RoleValue
        {
            get
            {
                return _roleValue;
            }
            set
            {
                if (_roleValue != value)
                {
                    _roleValue = value;
                    this.OnPropertyChanged("RoleValue");
                }
            }
        }

        private bool _canVisit;
        public bool CanVisit
        {
            get
            {
                return this._canVisit;
            }
            set
            {
                if (_canVisit != value)
                {
                    _canVisit = value;
                    this.OnPropertyChanged("CanVisit");
                    // Runs after every real change, including the object-initializer assignments
                    // made while the owner's constructor fills RoleList.
                    _owner.UpdateCheckBoxStatus();
                }
            }
        }
    }

    /// <summary>
    /// Builds the role rows in this order: anonymous (only in Combine or Join mode), then logged-in
    /// user, then one row per name in roleList, using the name as both value and display text.
    /// AllRoleCanVisit is tri-state: true when all rows are checked, false when none are, and null
    /// when mixed.
    /// </summary>
    public class RoleAuthorityViewModel : PropertyChangedObjectBase
    {
        private List<RoleInfoViewModel> _roleList;
        private bool? _allRoleCanVisit;

        public RoleAuthorityViewModel(IEnumerable<string> roleList, List<string> canVisitRoleList, AuthenticationMode authenticationMode)
        {
            RoleList.Clear();
            if (authenticationMode == AuthenticationMode.Combine || authenticationMode == AuthenticationMode.Join)
            {
                // Checked only when canVisitRoleList contains the anonymous role value.
                RoleList.Add(new RoleInfoViewModel(this) { RoleValue = DefaultRoleManager.FGC_Anonymous, RoleName = Resources.MenuItemsEditor_Anonymous, CanVisit = canVisitRoleList.FirstOrDefault(item => item == DefaultRoleManager.FGC_Anonymous) != null });
            }
            // In Login mode the anonymous row is absent, so a saved anonymous entry checks the
            // logged-in-user row instead. Example: Login mode with ["FGC_Anonymous"] gives a
            // checked logged-in-user row.
            RoleList.Add(new RoleInfoViewModel(this) { RoleValue = DefaultRoleManager.FGC_LoginUser, RoleName = Resources.MenuItemsEditor_LoginUser, CanVisit = canVisitRoleList.FirstOrDefault(item => item == DefaultRoleManager.FGC_LoginUser || (authenticationMode == AuthenticationMode.Login && item == DefaultRoleManager.FGC_Anonymous)) != null });
            foreach (var role in roleList)
            {
                var canVisit = true;
                if (canVisitRoleList.FirstOrDefault(item => item == role) == null)
                {
                    canVisit = false;
                }
                RoleList.Add(new RoleInfoViewModel(this) { RoleValue = role, RoleName = role, CanVisit = canVisit });
            }

            // Rows assigned CanVisit = true refresh the state while being added. A row left false
            // raises no change, so this final call covers lists where no row was checked.
            UpdateCheckBoxStatus();
        }

        public List<RoleInfoViewModel> RoleList
        {
            get
            {
                if (_roleList == null)
                {
                    _roleList = new List<RoleInfoViewModel>();
                }

                return _roleList;
            }
        }

        /// <summary>
        /// Setting a value pushes it to every row. Each row's callback rewrites the backing field
        /// directly rather than through this setter, so the loop does not recurse.
        /// </summary>
        public bool? AllRoleCanVisit
        {
            get
            {
                return this._allRoleCanVisit;
            }
            set
            {
                if (this._allRoleCanVisit != value)
                {
                    this._allRoleCanVisit = value;
                    this.OnPropertyChanged("AllRoleCanVisit");
                    foreach (var item in RoleList)
                    {
                        item.CanVisit = value.Value;
                    }
                }
            }
        }
        /// <summary>
        /// Writes the field directly and always raises the change, even when the value is
        /// unchanged. Example: three rows with two checked give null. An empty RoleList gives true,
        /// because All holds on an empty sequence.
        /// </summary>
        internal void UpdateCheckBoxStatus()
        {
            if (RoleList.All(role => role.CanVisit))
            {
                _allRoleCanVisit = true;
            }
            else if (RoleList.All(role => role.CanVisit == false))
            {
                _allRoleCanVisit = false;
            }
            else
            {
                _allRoleCanVisit = null;
            }
            this.OnPropertyChanged("AllRoleCanVisit");
        }
    }

    /// <summary>
    /// A one-way converter. The value is cast to bool, and ConvertBack returns null.
    /// </summary>
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((bool)value)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// The reverse of BoolToVisibilityConverter: true collapses and false shows; ConvertBack
    /// returns null.
    /// </summary>
    public class BoolToVisibilityInverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((bool)value)
            {
                return Visibility.Collapsed;
            }
            else
            {
                return Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// The converter parameter lists EditorKind names separated by '|', such as "Menu|IconMenu". It
    /// is visible when the bound kind is one of them. Enum.Parse is case-sensitive here and throws
    /// on an unknown name.
    /// </summary>
    public class EditorKindToVisibiltyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string[] paras = (parameter as string).Split('|');
            List<EditorKind> editorKinds = new List<EditorKind>();
            foreach (var item in paras)
            {
                editorKinds.Add((EditorKind)Enum.Parse(typeof(EditorKind), item));
            }

            if (editorKinds.Contains((EditorKind)value))
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Role values for the built-in anonymous and logged-in-user rows; these strings are what end
    /// up in CanVisitRoleList.
    /// </summary>
    public class DefaultRoleManager
    {
        public static readonly string FGC_Anonymous = "FGC_Anonymous";
        public static readonly string FGC_LoginUser = "FGC_LoginUser";
    }
}

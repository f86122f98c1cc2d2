/*
 * Edits a tree of NodeViewModel menu items held by a MenuItemsEditorViewModel that is built from
 * the builder context. Toolbar buttons act on the view model's SelectedNodeItem, and context-menu
 * items act on their own DataContext. Both paths feed shared Internal methods that work on a
 * node's sibling collection: the parent's ChildNodes, or ViewModel.Items for root nodes, whose
 * ParentViewModel is null. Renaming toggles IsEditing on a node. Dragging uses mouse-down fields,
 * DragOver previews, and a drop that clones the node into its new place before removing the
 * original.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Forguncy.CustomMenu.Properties;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using Brushes = System.Windows.Media.Brushes;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;

namespace Forguncy.CustomMenu
{
	/// <summary>
	/// Interaction logic for MenuItemsEditor.xaml
	/// </summary>
	public partial class MenuItemsEditor
	{
		/// <summary>
		/// Authentication mode and the full role list are read once here and reused for every node
		/// created later.
		/// </summary>
		public MenuItemsEditor(IBuilderContext builderContext, EditorKind editorKind, Window owner,
			bool showExpand)
		{
			_owner = owner;
			InitializeComponent();
			_builderContext = builderContext;
			_editorKind = editorKind;
			_authenticationMode = builderContext.AuthenticationMode;
			_allRoleList = builderContext.UserServiceInfo.AllRoles;
			_showExpand = showExpand;
			DataContext = new MenuItemsEditorViewModel(_allRoleList, _authenticationMode, _editorKind,
				_builderContext, showExpand);

			tree.PreviewMouseUp += Tree_PreviewMouseUp;
		}

		/// <summary>
		/// Runs on every mouse-up over the tree and clears drag state, so a later mouse move
		/// without a press cannot start a drag. Capture stays with a TextBox so that an open rename
		/// box keeps working.
		/// </summary>
		private void Tree_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			ClearMouseDownData();

			if (Mouse.Captured is TextBox)
			{
				return;
			}

			Mouse.Capture(null);
		}

		public MenuItemsEditorViewModel ViewModel => DataContext as MenuItemsEditorViewModel;

		public override bool Validate()
		{
			return ViewModel.Validate();
		}

		private void TreeViewItem_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyDown bubbles through ancestor TreeViewItems, so the IsSelected check makes only
			// the selected node react. The real keyboard state is queried for Up and Down because,
			// while Alt is held, WPF reports e.Key as Key.System.
			var viewModel = (sender as TreeViewItem).DataContext as NodeViewModel;
			if (viewModel == null || viewModel.IsSelected == false)
				return;

			if (e.Key == Key.F2)
			{
				viewModel.IsEditing = true;
				e.Handled = true;
			}
			else if (e.Key == Key.Delete)
			{
				DeleteNodeInternal(viewModel);
				e.Handled = true;
			}
			else if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
			{
				if (Keyboard.IsKeyDown(Key.Up))
				{
					MoveNodeInternal(viewModel, -1);
					e.Handled = true;
				}
				else if (Keyboard.IsKeyDown(Key.Down))
				{
					MoveNodeInternal(viewModel, 1);
					e.Handled = true;
				}
			}
		}

		private void AddNodeButton_Click(object sender, RoutedEventArgs e)
		{
			if (ViewModel.SelectedNodeItem == null)
				return;

			AddNodeInternal(ViewModel.SelectedNodeItem);
		}

		private void AddNodeMenuItem_Click(object sender, RoutedEventArgs e)
		{
			var viewModel = (sender as MenuItem).DataContext as NodeViewModel;
			if (viewModel == null)
				return;

			AddNodeInternal(viewModel);
		}

		private void DuplicateNodeMenuItem_Click(object sender, RoutedEventArgs e)
		{
			var viewModel = (sender as MenuItem).DataContext as NodeViewModel;
			if (viewModel == null)
				return;

			// The copy is placed directly after the original in the same sibling collection and
			// becomes the selected node.
			NodeViewModel toInsertNode = viewModel.Clone() as NodeViewModel;
			toInsertNode.IsSelected = true;
			var items = viewModel.ParentViewModel?.ChildNodes ?? ViewModel.Items;
			int currentIndex = items.IndexOf(viewModel);
			items.Insert(currentIndex + 1, toInsertNode);
		}

		private void AddNodeInternal(NodeViewModel viewModel)
		{
			// The new sibling shares the clicked node's parent. It takes the first default name
			// that is unused among those siblings and is visible only to the anonymous role.
			var items = viewModel.ParentViewModel?.ChildNodes ?? ViewModel.Items;
			var defaultName = GetNewNodeName(items);
			NodeViewModel item = new NodeViewModel(_editorKind, _showExpand, _authenticationMode, viewModel.ParentViewModel,
				_allRoleList, new List<string>() { DefaultRoleManager.FGC_Anonymous }, defaultName, defaultName)
			{ IsSelected = true };
			int index = items.IndexOf(viewModel);
			items.Insert(index + 1, item);
		}

		private void AddChildNodeMenuItem_Click(object sender, RoutedEventArgs e)
		{
			var viewModel = (sender as MenuItem).DataContext as NodeViewModel;
			if (viewModel == null)
				return;

			// Icon menus take no children. In mobile menus a top-level node cannot keep its
			// commands once it has children (see SetCommandListHyperlink_Click), so those commands
			// are cleared only after the user confirms with OK.
			if (_editorKind == EditorKind.IconMenu)
			{
				MessageBoxHelper.ShowMessageBox(Forguncy.CustomMenu.Properties.Resources.MenuItemsEditor_IconMenuCanNotAddChild);
			}
			else if (_editorKind == EditorKind.MobileMenu)
			{
				if (viewModel.CommandList != null && viewModel.ParentViewModel == null)
				{
					if (MessageBox.Show(Forguncy.CustomMenu.Properties.Resources.MenuItemsEditor_CommandWillBeClear, "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
					{
						viewModel.CommandList = null;
						AddChildNodeInternal(viewModel);
					}
				}
				else
				{
					AddChildNodeInternal(viewModel);
				}
			}
			else
			{
				AddChildNodeInternal(viewModel);
			}
		}

		private void AddChildNodeInternal(NodeViewModel viewModel)
		{
			// Mobile menus allow a single child level, so a node that already has a parent cannot
			// gain children. A new child inherits the parent's roles whose CanVisit is true, and
			// the parent is expanded so the child shows.
			if (_editorKind == EditorKind.MobileMenu && viewModel.ParentViewModel != null)
			{
				MessageBoxHelper.ShowMessageBox(Forguncy.CustomMenu.Properties.Resources.MenuItemsEditor_MobileMenuAllowAddOneLevelChild);
			}
			else
			{
				viewModel.IsExpanded = true;
				var defaultName = GetNewNodeName(viewModel.ChildNodes);
				List<string> authorityList = viewModel.RoleAuthorityViewModel.RoleList.Where(
					role => role.CanVisit).Select(role => role.RoleValue).ToList();
				NodeViewModel item = new NodeViewModel(_editorKind, _showExpand, _authenticationMode, viewModel, _allRoleList,
					authorityList, defaultName, defaultName) { IsSelected = true };
				viewModel.ChildNodes.Add(item);
			}
		}

		private void DeleteNodeButton_Click(object sender, RoutedEventArgs e)
		{
			if (ViewModel.SelectedNodeItem == null)
				return;

			DeleteNodeInternal(ViewModel.SelectedNodeItem);
		}

		private void DeleteNodeMenuItem_Click(object sender, RoutedEventArgs e)
		{
			var viewModel = (sender as MenuItem).DataContext as NodeViewModel;
			if (viewModel == null)
				return;

			DeleteNodeInternal(viewModel);
		}

		private void DeleteNodeInternal(NodeViewModel viewModel)
		{
			// Selection moves to the node that now sits at the removed index, or else to the last
			// remaining sibling. Example: removing index 2 of 3 leaves a count of 2, so items[1]
			// is selected.
			var items = viewModel.ParentViewModel?.ChildNodes ?? ViewModel.Items;
			int index = items.IndexOf(viewModel);
			items.RemoveAt(index);
			if (items.Count > index)
				items[index].IsSelected = true;
			else if (items.Count > 0)
				items[items.Count - 1].IsSelected = true;

			// Only the root list is checked, so the root is never left empty. Deleting a node's
			// last child just leaves that parent without children.
			if (ViewModel.Items.Count == 0)
			{
				var defaultName = string.Format(Forguncy.CustomMenu.Properties.Resources.MenuItemsEditor_DefaultNodeName, 1);
				if (_editorKind == EditorKind.Tree)
				{
					defaultName = string.Format(Forguncy.CustomMenu.Properties.Resources.TreeItemsEditor_DefaultNodeName, 1);
				}

				ViewModel.Items.Add(
					new NodeViewModel(_editorKind, _showExpand, _authenticationMode, null, _allRoleList,
							new List<string>() { DefaultRoleManager.FGC_Anonymous }, defaultName, defaultName)
					{ IsSelected = true });
			}
		}

		/// <summary>
		/// Counts up from 1 and returns the first formatted name that no node in the given
		/// collection has. For example, if the names formatted with 1 and 3 exist, it returns the
		/// one formatted with 2.
		/// </summary>
		private string GetNewNodeName(ObservableCollection<NodeViewModel> items)
		{
			int i = 1;
			string defaultName = Forguncy.CustomMenu.Properties.Resources.MenuItemsEditor_DefaultNodeName;

			if (_editorKind == EditorKind.Tree)
			{
				defaultName = Forguncy.CustomMenu.Properties.Resources.TreeItemsEditor_DefaultNodeName;
			}

			while (true)
			{
				if (items.Select(item => item.Name).FirstOrDefault(item => item == string.Format(defaultName, i)) == null)
				{
					return string.Format(defaultName, i);
				}
				i++;
			}
		}

		private void RenameMenuItem_Click(object sender, RoutedEventArgs e)
		{
			var viewModel = (sender as MenuItem).DataContext as NodeViewModel;
			if (viewModel == null)
				return;

			viewModel.IsEditing = true;
		}

		/// <summary>
		/// When the rename box appears, it takes focus with all text selected, and the current text
		/// is saved so Escape can restore it.
		/// </summary>
		private void TextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var textBox = sender as TextBox;
			if (textBox.IsVisible)
			{
				textBox.Focus();
				textBox.SelectAll();
				_oldText = textBox.Text;
			}
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			var viewModel = (sender as TextBox).DataContext as NodeViewModel;
			if (viewModel == null)
				return;

			// Return keeps the typed text, and OnNameTextBox_KeyUp pushes that text to the
			// binding.
			if (e.Key == Key.Return)
			{
				viewModel.IsEditing = false;
			}

			if (e.Key == Key.Escape)
			{
				(sender as TextBox).Text = _oldText;
				viewModel.IsEditing = false;
			}
		}

		private void RenameTextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			var viewModel = (sender as TextBox).DataContext as NodeViewModel;
			if (viewModel == null)
				return;

			// Clicking elsewhere ends the edit the same way Return does.
			viewModel.IsEditing = false;
		}

		private void SetOrCancelDefaultItemContextMenu_Click(object sender, RoutedEventArgs e)
		{
			var viewModel = (sender as MenuItem).DataContext as NodeViewModel;
			if (viewModel == null)
				return;

			// OldDefaultItem tracks the single default item. Switching a node on clears the
			// previous default, and switching the current default off leaves none.
			if (ViewModel.OldDefaultItem != null && ViewModel.OldDefaultItem != viewModel)
			{
				ViewModel.OldDefaultItem.IsDefaultItem = false;
			}
			viewModel.IsDefaultItem = !viewModel.IsDefaultItem;
			if (viewModel.IsDefaultItem)
			{
				ViewModel.OldDefaultItem = viewModel;
			}
			else
			{
				ViewModel.OldDefaultItem = null;
			}
		}

		private void UpButton_Click(object sender, RoutedEventArgs e)
		{
			if (ViewModel.SelectedNodeItem == null)
				return;

			MoveNodeInternal(ViewModel.SelectedNodeItem, -1);
		}

		private void UpMenuItem_Click(object sender, RoutedEventArgs e)
		{
			var viewModel = (sender as MenuItem).DataContext as NodeViewModel;
			if (viewModel == null)
				return;

			MoveNodeInternal(viewModel, -1);
		}

		private void DownButton_Click(object sender, RoutedEventArgs e)
		{
			if (ViewModel.SelectedNodeItem == null)
				return;

			MoveNodeInternal(ViewModel.SelectedNodeItem, 1);
		}

		private void DownMenuItem_Click(object sender, RoutedEventArgs e)
		{
			var viewModel = (sender as MenuItem).DataContext as NodeViewModel;
			if (viewModel == null)
				return;

			MoveNodeInternal(viewModel, 1);
		}

		/// <summary>
		/// Moves stay within the sibling collection, and offsets that would leave it are ignored.
		/// For example, index 0 with offset -1 gives -1, so nothing moves.
		/// </summary>
		private void MoveNodeInternal(NodeViewModel viewModel, int offset)
		{
			var items = viewModel.ParentViewModel?.ChildNodes ?? ViewModel.Items;
			int currentIndex = items.IndexOf(viewModel);

			if (currentIndex + offset < 0)
				return;
			if (currentIndex + offset > items.Count - 1)
				return;
			items.Move(currentIndex, currentIndex + offset);
		}

		#region TreeView Selection Changed

		private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			// Set to null when no node is selected, which the toolbar handlers check before
			// acting.
			ViewModel.SelectedNodeItem = e.NewValue as NodeViewModel;
		}

		#endregion

		private void SetCommandListHyperlink_Click(object sender, RoutedEventArgs e)
		{
			// A mobile-menu node with children cannot carry commands. The command window reads the
			// current list through InitCommandEvent and writes edits back through
			// UpdateCommandEvent. The editor's parent dialog is hidden while that window is open
			// and shown again once it closes.
			if (_editorKind == EditorKind.MobileMenu && ViewModel.SelectedNodeItem.ChildNodes.Count > 0)
			{
				MessageBoxHelper.ShowMessageBox(Forguncy.CustomMenu.Properties.Resources.MenuItemsEditor_HasChildNotAllowAddCommand);
				return;
			}
			var wizard = _builderContext.GetCommandWindow(CommandScope.Page);
			wizard.InitCommandEvent += () => ViewModel.SelectedNodeItem.CommandList;
			wizard.UpdateCommandEvent += (sender2, commandList) =>
			{
				ViewModel.SelectedNodeItem.CommandList = commandList;
			};
			wizard.Closed += (sender2, e2) =>
			{
				_builderContext.ShowParentDialog(this);
			};
			_builderContext.HideParentDialog(this);
			wizard.ShowDialog();
		}

		#region 编辑文本框即时刷新

		private void OnNameTextBox_KeyUp(object sender, KeyEventArgs e)
		{
			// TextBox.Text bindings normally update on lost focus, so Return forces the update at
			// once.
			if (e.Key == Key.Return)
			{
				var textBox = sender as TextBox;
				var bindingExpression = BindingOperations.GetBindingExpression(textBox, TextBox.TextProperty);
				if (bindingExpression != null)
					bindingExpression.UpdateSource();
			}
		}
		#endregion

		#region 拖拽

		private bool CanDoDragOperation()
		{
			// Drag requires a left-button press that began on a node.
			return _isMouseDown && _operateNode != null && _editorKind != EditorKind.MobileMenu;// mobile menu 不支持拖拽改变节点顺序，需要手动调节
		}

		void ClearMouseDownData()
		{
			_isMouseDown = false;
			_operateNode = null;
		}

		void SetMouseDownData(object sender, MouseButtonEventArgs e)
		{
			// node is null when the press lands outside any node's content, which then blocks
			// dragging.
			NodeViewModel node = (e.OriginalSource as FrameworkElement)?.DataContext as NodeViewModel;

			if (e.ChangedButton == MouseButton.Left)
			{
				_mouseDownPosition = e.GetPosition(this);
				_isMouseDown = true;
				_operateNode = node;
			}
		}

		void CleanMouseDownData(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left)
			{
				ClearMouseDownData();
			}
		}

		private Point _mouseDownPosition;
		private bool _isMouseDown;
		private NodeViewModel _operateNode;

		private void DragContainer_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed && _operateNode != null)
			{
				Point currentPosition = e.GetPosition(this);
				// Dragging starts only after the pointer has moved 5 units, summed over both axes.
				// For example, 3 right and 1 down totals 4, so no drag starts.
				if (Math.Abs(currentPosition.X - _mouseDownPosition.X) + Math.Abs(currentPosition.Y - _mouseDownPosition.Y) <
					5)
					return;

				if (CanDoDragOperation())
				{
					DragDrop.DoDragDrop(e.OriginalSource as DependencyObject, _operateNode, DragDropEffects.Move);
				}
			}
		}
		private void DragContainer_Drop(object sender, DragEventArgs e)
		{
			// The clone-and-move runs only while the press state is intact; the state is then
			// reset whatever the outcome.
			if (CanDoDragOperation())
			{
				DragMenuNode(_operateNode);
			}
			ClearMouseDownData();
		}

		private void DragContainer_DragOver(object sender, DragEventArgs e)
		{
			if (CanDoDragOperation())
			{
				NodeViewModel node;

				try
				{
					node = e.Data.GetData(typeof(NodeViewModel)) as NodeViewModel;
				}
				//这里是非法拖拽，例如拖动的文件等
				catch
				{
					return;
				}

				NodeViewModel targetNode = (e.OriginalSource as FrameworkElement)?.DataContext as NodeViewModel;

				//这里是不响应拖拽产生的情况
				if (node == targetNode || targetNode == null || IsChild(node, targetNode))
				{
					e.Effects = DragDropEffects.None;
					e.Handled = true;
					return;
				}

				//这里是已经获取到拖拽结果的情况
				if (targetNode != null)
				{
					// The Tag of the element under the pointer gives the drop zone. Icon menus
					// refuse "center" because it would create a child.
					string position = (e.OriginalSource as FrameworkElement).Tag as string;
					if (_editorKind == EditorKind.IconMenu && position == "center")
					{
						e.Handled = true;
						e.Effects = DragDropEffects.None;
						return;
					}

					DragPreview(targetNode, position);
				}
			}
		}

		private void DragContainer_DragLeave(object sender, DragEventArgs e)
		{
			if (CanDoDragOperation())
			{
				DragPreview(null, null);
			}
		}

		/// <summary>
		/// Clears the previous highlight first. "top" or "bottom" draws a one-unit line on that
		/// edge, and any other position shades the whole item. The position and item are kept for
		/// DragMenuNode, and passing null only clears the preview.
		/// </summary>
		void DragPreview(NodeViewModel item, string insertPosition)
		{
			if (_lastPreviewItem != null)
			{
				_lastPreviewItem.DragPreview = new Thickness(0, 0, 0, 0);
				_lastPreviewItem.DragPreviewBackground = Brushes.Transparent;
			}

			_dragPosition = insertPosition;
			if (item != null)
			{
				if (insertPosition == "top")
				{
					item.DragPreview = new Thickness(0, 1, 0, 0);
				}
				else if (insertPosition == "bottom")
				{
					item.DragPreview = new Thickness(0, 0, 0, 1);
				}
				else
				{
					item.DragPreviewBackground = Brushes.LightGray;
				}
			}

			_lastPreviewItem = item;
		}

		/// <summary>
		/// Moves by inserting a clone and then removing the original from its old collection. The
		/// default flag and OldDefaultItem are carried over to the clone. Example: siblings A, B, C
		/// with A dropped at the bottom of C gives C's index 2 + 1 = 3, so A, B, C, A' becomes B,
		/// C, A' after removal.
		/// </summary>
		void DragMenuNode(NodeViewModel operateNode)
		{
			if (_lastPreviewItem != null && operateNode != null && !string.IsNullOrEmpty(_dragPosition))
			{
				NodeViewModel toInsertNode = operateNode.Clone() as NodeViewModel;
				toInsertNode.IsSelected = true;
				toInsertNode.IsDefaultItem = operateNode.IsDefaultItem;
				if (toInsertNode.IsDefaultItem)
				{
					ViewModel.OldDefaultItem = toInsertNode;
				}

				var collection = operateNode.ParentViewModel?.ChildNodes ?? ViewModel.Items;

				if (_dragPosition == "center")
				{
					toInsertNode.ParentViewModel = _lastPreviewItem;
					_lastPreviewItem.ChildNodes.Add(toInsertNode);
				}
				else
				{
					toInsertNode.ParentViewModel = _lastPreviewItem.ParentViewModel;

					var items = _lastPreviewItem.ParentViewModel?.ChildNodes ?? ViewModel.Items;
					var currentIndex = items.IndexOf(_lastPreviewItem);
					if (_dragPosition == "bottom")
						currentIndex++;
					items.Insert(currentIndex, toInsertNode);
				}

				collection.Remove(operateNode);
			}

			DragPreview(null, null);
		}

		/// <summary>
		/// Depth-first search over every descendant, not only direct children.
		/// </summary>
		bool IsChild(NodeViewModel parent, NodeViewModel child)
		{
			foreach (NodeViewModel node in parent.ChildNodes)
			{
				if (node == child)
				{
					return true;
				}

				if (IsChild(node, child))
				{
					return true;
				}
			}

			return false;
		}

		#endregion

		private IBuilderContext _builderContext;
		private AuthenticationMode _authenticationMode;
		private IEnumerable<string> _allRoleList;
		private EditorKind _editorKind;
		private bool _showExpand;
		private Window _owner;
		/// <summary>
		/// Set by DragPreview and read by DragMenuNode: "top", "bottom" or "center", or null once
		/// the preview is cleared.
		/// </summary>
		private string _dragPosition;
		private string _oldText;
		/// <summary>
		/// The node currently highlighted as the drop target, and the anchor DragMenuNode inserts
		/// relative to.
		/// </summary>
		private NodeViewModel _lastPreviewItem;
	}
}

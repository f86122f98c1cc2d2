/*
 * Hosts the editor for menu binding levels. The constructor installs a
 * BindingMenuBaseLevelsEditorViewModel for the given editor kind as DataContext. The click and
 * selection handlers pass its BindingLevels and selection to TreeViewOption to add or remove
 * levels, and validation is forwarded to the view model.
 */
using CommonUtilities;
using Forguncy.CustomMenu.Controls;
using GrapeCity.Forguncy.CellTypes;
using System.Windows;

namespace Forguncy.CustomMenu
{
    /// <summary>
    /// Interaction logic for BindingMenuBaseItemsEditor.xaml
    /// </summary>
    public partial class BindingMenuBaseItemsEditor : MyUserControl
    {
        public BindingMenuBaseLevelsEditorViewModel ViewModel => this.DataContext as BindingMenuBaseLevelsEditorViewModel;
        private IBuilderContext _builderContext;
        private EditorKind _editorKind;
        public BindingMenuBaseItemsEditor(IBuilderContext builderContext, EditorKind editorKind)
        {
            InitializeComponent();
            _builderContext = builderContext;
            _editorKind = editorKind;
            this.DataContext = new BindingMenuBaseLevelsEditorViewModel(builderContext,editorKind);
        }
        public override bool Validate()
        {
            return ViewModel.Validate();
        }

        private void AddChildNodeButton_Click(object sender, RoutedEventArgs e)
        {
            // The callback returns true to block the add. For mobile menus it blocks when the
            // deepest level already has a parent: with a root and one child, the next click only
            // shows the message, while a lone root still gets a child.
            TreeViewOption.AddChildNodeToLastLevel(ViewModel.BindingLevels, lastLevel =>
            {
                var result = false;
                if (_editorKind == EditorKind.MobileMenu)
                {
                    if (lastLevel.ParentViewModel != null)
                    {
                        result = true;
                        MessageBoxHelper.ShowMessageBox(Properties.Resources.MenuItemsEditor_MobileMenuAllowAddOneLevelChild);
                    }
                }

                return result;
            });
        }

        private void DeleteNodeButton_Click(object sender, RoutedEventArgs e)
        {
            TreeViewOption.DeleteNode(this.ViewModel.BindingLevels, this.ViewModel.SelectedBindingLevel);
        }
        private void DeleteTreeNode_Click(object sender, RoutedEventArgs e)
        {
            var contextMenu = sender as System.Windows.Controls.MenuItem;
            // The context menu item's DataContext is the tree node it was opened on, so that node
            // is deleted even when it is not the selected one.
            var nodeViewModel = contextMenu.DataContext as BindingMenuBaseLevelViewModel;
            TreeViewOption.DeleteNode(this.ViewModel.BindingLevels, nodeViewModel);
        }
        private void BindingTreeNodesTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Items of another type become null, which makes CurrentBindingLevel fall back to the
            // first root level.
            this.ViewModel.SelectedBindingLevel = e.NewValue as BindingMenuBaseLevelViewModel;
        }
    }
}

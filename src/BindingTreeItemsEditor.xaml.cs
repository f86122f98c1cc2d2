/*
 * Hosts the editor for tree binding levels. The builder-context constructor installs a
 * BindingTreeLevelsEditorViewModel as DataContext. The handlers pass its BindingLevels and
 * selection to TreeViewOption to add or delete levels, and validation is forwarded to the view
 * model.
 */
using CommonUtilities;
using Forguncy.CustomMenu.Controls;
using GrapeCity.Forguncy.CellTypes;
using System.Windows;

namespace Forguncy.CustomMenu
{
    /// <summary>
    /// Interaction logic for BindingTreeItemsEditor.xaml
    /// </summary>
    public partial class BindingTreeItemsEditor : MyUserControl
    {
        private IBuilderContext _builderContext;
        /// <summary>
        /// Reads the DataContext, which only the builder-context constructor sets; the
        /// parameterless constructor only loads the XAML.
        /// </summary>
        public BindingTreeLevelsEditorViewModel ViewModel => this.DataContext as BindingTreeLevelsEditorViewModel;
        public BindingTreeItemsEditor()
        {
            InitializeComponent();
        }

     

        public BindingTreeItemsEditor(IBuilderContext builderContext) : this()
        {
            _builderContext = builderContext;
            this.DataContext = new BindingTreeLevelsEditorViewModel(builderContext);
        }

        public override bool Validate()
        {
            return ViewModel.Validate();
        }

        private void AddTreeNode_Click(object sender, RoutedEventArgs e)
        {
            // No veto callback is passed, so nothing limits the depth here: each click adds a
            // level under the deepest first-child level.
            TreeViewOption.AddChildNodeToLastLevel(this.ViewModel.BindingLevels);
        }

        private void DeleteNodeButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            TreeViewOption.DeleteNode(this.ViewModel.BindingLevels, this.ViewModel.SelectedBindingLevel);
        }
        private void DeleteTreeNode_Click(object sender, RoutedEventArgs e)
        {
            var contextMenu = sender as System.Windows.Controls.MenuItem;
            // The context menu item's DataContext is the node it was opened on, so that node is
            // deleted whether or not it is selected.
            var nodeViewModel = contextMenu.DataContext as BindingTreeLevelViewModel;
            TreeViewOption.DeleteNode(this.ViewModel.BindingLevels, nodeViewModel);
        }
        private void BindingTreeNodesTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Items of another type become null, which makes CurrentBindingLevel fall back to the
            // first root level.
            this.ViewModel.SelectedBindingLevel = e.NewValue as BindingTreeLevelViewModel;
        }
    }
}

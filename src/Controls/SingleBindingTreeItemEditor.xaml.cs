/*
 * Code-behind for editing one tree binding level, with a BindingTreeLevelViewModel as its
 * DataContext. Each of two hyperlinks opens the builder's query-condition or sort-condition window
 * for the level's current condition and table. This dialog is hidden while that window is open.
 * The window's result is stored only when it is confirmed, and then this dialog is shown again.
 */
using System.Windows;
using System.Windows.Controls;

namespace Forguncy.CustomMenu.Controls
{
    /// <summary>
    /// SingleBindingTreeItemEditor.xaml 的交互逻辑
    /// </summary>
    public partial class SingleBindingTreeItemEditor : MyUserControl
    {
        public SingleBindingTreeItemEditor()
        {
            InitializeComponent();
        }

        public BindingTreeLevelViewModel? ViewModel => DataContext as BindingTreeLevelViewModel;

        private void EditQueryConditionHyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Without a view model, or when the builder supplies no window, the click does
            // nothing.
            if (ViewModel == null) return;

            var window = ViewModel.BuilderContext?.GetQueryConditionWindow(ViewModel.QueryCondition, ViewModel.TableName);

            if (window == null) return;

            window.Closed += (s, e2) =>
            {
                // A cancelled or closed window leaves the stored query condition unchanged.
                if (window.DialogResult == true)
                {
                    ViewModel.QueryCondition = window.QueryCondition;
                }

                ViewModel.BuilderContext.ShowParentDialog(this);
            };

            // Hiding happens before the blocking ShowDialog. The Closed handler attached above
            // restores this dialog afterwards.
            ViewModel.BuilderContext.HideParentDialog(this);
            window.ShowDialog();
        }

        private void EditSortConditionHyperlink_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel == null) return;
            
            var window = ViewModel.BuilderContext?.GetSortConditionWindow(ViewModel.SortCondition, ViewModel.TableName);

            if (window == null) return;

            window.Closed += (s, e2) =>
            {
                if (window.DialogResult == true)
                {
                    ViewModel.SortCondition = window.SortCondition;
                }

                ViewModel.BuilderContext.ShowParentDialog(this);
            };

            ViewModel.BuilderContext.HideParentDialog(this);
            window.ShowDialog();
        }
    }
}

/*
 * Code-behind for editing click settings. It makes its own ClickCommandViewModel as DataContext
 * and, on edit, opens the builder's client-command window on that view model's command list.
 */
using System.Windows;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Commands;

namespace Forguncy.CustomMenu.Controls
{
    /// <summary>
    /// ClickCommandControl.xaml 的交互逻辑
    /// </summary>
    public partial class ClickCommandControl : MyUserControl
    {
        private IBuilderContext _builderContext;

        public ClickCommandViewModel ViewModel => DataContext as ClickCommandViewModel;


        public ClickCommandControl(IBuilderContext builderContext)
        {
            InitializeComponent();

            _builderContext = builderContext;
            DataContext = new ClickCommandViewModel();
        }

        public void EditCommand_Click(object sender, RoutedEventArgs e)
        {
            // The command window pulls the current list through InitCommandEvent and pushes the
            // edited list back through UpdateCommandEvent into the view model.
            var commandWindow = _builderContext.GetCommandWindow(CommandScope.Client);

            commandWindow.InitCommandEvent += () => ViewModel.CommandList;
            commandWindow.UpdateCommandEvent += (sender2, commandList) =>
            {
                ViewModel.CommandList = commandList;
            };

            commandWindow.Closed += (sender2, e2) =>
            {
                _builderContext.ShowParentDialog(this);
            };

            // The parent dialog is hidden while the command window is open and shown again from
            // the Closed handler. That handler is attached before the blocking ShowDialog call.
            _builderContext.HideParentDialog(this);

            commandWindow.ShowDialog();
        }
    }
}

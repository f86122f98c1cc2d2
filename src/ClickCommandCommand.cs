/*
 * Opens a modal dialog, titled with the header given at construction, for editing a
 * ClickCommandSetting, and stores the edited setting back into the data context only when the
 * dialog is accepted.
 */
using GrapeCity.Forguncy.CellTypes;
using Forguncy.CustomMenu.Controls;
using GrapeCity.Forguncy.Plugin;
using System.Windows;

namespace Forguncy.CustomMenu
{
    public class ClickCommandCommand : CommandBase
    {
        /// <summary>
        /// Dialog title supplied by whoever creates the command.
        /// </summary>
        string _dialogHeader;
        public ClickCommandCommand(IBuilderContext builderContext,string dialogHeader) : base(builderContext)
        {
            _dialogHeader = dialogHeader;
        }

        public override void Execute(object parameter)
        {
            IEditorSettingsDataContext dataContext = parameter as IEditorSettingsDataContext;
            ClickCommandControl clickCommandControl = new ClickCommandControl(BuilderContext);
            clickCommandControl.ViewModel.Model = dataContext?.Value as ClickCommandSetting;
            // Width is fixed at 300 while the height follows the content.
            MainWindow dialog = new MainWindow
            {
                Title = _dialogHeader,
                DialogControl = clickCommandControl,
                Width = 300,
                SizeToContent = SizeToContent.Height
            };
            // Runs after ShowDialog returns; a cancelled or closed dialog leaves the data context
            // value untouched.
            dialog.Closed += (sender, e) =>
            {
                if (dialog.DialogResult == true)
                {
                    dataContext.Value = clickCommandControl.ViewModel.Model;
                }
            };
            dialog.ShowDialog();
        }

    }
}

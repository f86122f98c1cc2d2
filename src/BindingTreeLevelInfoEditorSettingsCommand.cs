/*
 * Opens a modal editor for the BindingTreeLevelInfo held in the property grid's data context. It
 * writes the edited model back only when the dialog closes with DialogResult true; cancelling
 * leaves the property value as it was.
 */
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using Forguncy.CustomMenu.Controls;

namespace Forguncy.CustomMenu
{
    public class BindingTreeLevelInfoEditorSettingsCommand : CommandBase
    {
        public BindingTreeLevelInfoEditorSettingsCommand(IBuilderContext builderContext) : base(builderContext)
        {
        }

        public override void Execute(object parameter)
        {
            IEditorSettingsDataContext dataContext = parameter as IEditorSettingsDataContext;
            BindingTreeLevelInfo bindingTreeLevelInfo = dataContext?.Value as BindingTreeLevelInfo;

            MainWindow dialog = new MainWindow();

            dialog.Title = Properties.Resources.TreeCellType_BindingTreeItemsEditor_DialogTitle;
            // The current value, possibly null, becomes the editor's model, and the Closed handler
            // later reads the model back from the same view model.
            BindingTreeItemsEditor editor = new BindingTreeItemsEditor(BuilderContext);
            editor.ViewModel.Model = bindingTreeLevelInfo;
            dialog.DialogControl = editor;
            dialog.Width = 765;
            dialog.Height = 500;
            dialog.Closed += (sender, e) =>
            {
                if (dialog.DialogResult == true)
                {
                    dataContext.Value = editor.ViewModel.Model;
                }
            };
            dialog.ShowDialog();
        }
    }
}

/*
 * Designer command that opens a dialog for editing a BindingMenuBaseLevelInfo property value. It
 * writes the edited model back to the editor context only when the dialog is confirmed.
 */
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace Forguncy.CustomMenu
{
    public class BindingMenuBaseLevelInfoEditorSettingsCommand : CommandBase
    {
        /// <summary>
        /// Set once in the constructor and passed unchanged to each new editor control.
        /// </summary>
        private EditorKind _editorKind;

        public BindingMenuBaseLevelInfoEditorSettingsCommand(IBuilderContext builderContext, EditorKind editorKind) : base(builderContext)
        {
            _editorKind = editorKind;
        }

        public override void Execute(object parameter)
        {
            var dataContext = parameter as IEditorSettingsDataContext;
            BindingMenuBaseItemsEditor control = new BindingMenuBaseItemsEditor(BuilderContext, _editorKind);
            // A missing context or non-matching value gives a null model; on confirm, a null
            // context would throw when writing back.
            control.ViewModel.Model = dataContext?.Value as BindingMenuBaseLevelInfo;
            MainWindow dialog = new MainWindow
            {
                Title = Forguncy.CustomMenu.Properties.Resources.MenuCellType_MenuItemsEditor_DialogTitle,
                DialogControl = control,
                Width = 765,
                SizeToContent = System.Windows.SizeToContent.Height
            };
            // DialogResult true means the dialog was confirmed. False or null, as when it is
            // cancelled or closed, leaves the stored value untouched.
            dialog.Closed += (sender, e) =>
            {
                if (dialog.DialogResult == true)
                {
                    dataContext.Value = control.ViewModel.Model;
                }
            };
            dialog.ShowDialog();
        }
    }
}

/*
 * Opens the modal items editor for a menu or tree cell. The edited list is written back to the
 * property only when the dialog is accepted.
 */
using System.Collections.Generic;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;

namespace Forguncy.CustomMenu
{
    public class ItemsEditorSettingsCommand : CommandBase
    {
        private EditorKind _editorKind;
        private bool _showExpand;

        public ItemsEditorSettingsCommand(IBuilderContext builderContext, EditorKind editorKind, bool showExpand = false) : base(builderContext)
        {
            this._editorKind = editorKind;
            this._showExpand = showExpand;
        }

        /// <summary>
        /// The editor works on the list taken from the data context. The Closed handler is attached
        /// before ShowDialog, which blocks until the dialog closes, and it copies the model back
        /// only when DialogResult is true, so cancelling leaves the property as it was.
        /// </summary>
        public override void Execute(object parameter)
        {
            IEditorSettingsDataContext dataContext = parameter as IEditorSettingsDataContext;
            List<ItemInfo> items = dataContext?.Value as List<ItemInfo>;

            MainWindow dialog = new MainWindow();
            MenuItemsEditor control = new MenuItemsEditor(this.BuilderContext, _editorKind, dialog, _showExpand);
            control.ViewModel.Model = items;
            dialog.DialogControl = control;
            dialog.Width = 765;
            dialog.Height = 568;
            // Tree editors get the tree dialog title, and every other editor kind gets the menu
            // title.
            if (this._editorKind == EditorKind.Tree)
            {
                dialog.Title = Properties.Resources.TreeCellType_TreeItemsEditor_DialogTitle;
            }
            else
            {
                dialog.Title = Properties.Resources.MenuCellType_MenuItemsEditor_DialogTitle;
            }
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

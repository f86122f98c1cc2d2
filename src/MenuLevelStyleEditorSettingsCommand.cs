/*
 * Command that opens the modal level style editor for a fixed number of levels. The edited list of
 * level styles is written back only when the dialog is accepted.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using GrapeCity.Forguncy.Plugin;

namespace Forguncy.CustomMenu
{
    public class MenuLevelStyleEditorSettingsCommand : ICommand
    {
        private int _depth;
        private EditorKind _editorKind;
        public MenuLevelStyleEditorSettingsCommand(int depth, EditorKind editorKind = EditorKind.Menu)
        {
            _editorKind = editorKind;
            _depth = depth;
        }

        #region ICommand Members

        public event EventHandler CanExecuteChanged;

        protected virtual void OnCanExecuteChanged(EventArgs e)
        {
            CanExecuteChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Enabled only when at least one level is to be edited, so a depth of zero or less
        /// disables the command.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _depth > 0;
        }

        #endregion ICommand Members

        public void Execute(object parameter)
        {
            var dataContext = parameter as IEditorSettingsDataContext;

            MainWindow dialog = new MainWindow();
            dialog.Title = Properties.Resources.MenuCellType_MenuLevelStyleEditor_DialogTitle;
            var control = new MenuLevelStyleEditor(this._depth, _editorKind);
            control.ViewModel.Model = (dataContext?.Value as List<LevelStyle>);
            dialog.DialogControl = control;
            dialog.Width = 450;
            dialog.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            // ShowDialog blocks until the dialog closes. The result is written back only when it
            // is true and a data context was supplied, so cancelling or a missing context leaves
            // the value unchanged.
            bool? result = dialog.ShowDialog();
            if (result == true && dataContext != null)
            {
                dataContext.Value = control.ViewModel.Model;
            }
        }
    }
}

/*
 * Opens a modal dialog hosting a TreeStyleEditor to edit the LevelStyle held by an editor-settings
 * data context. The edited style is written back only when the dialog returns true and a context
 * was passed.
 */
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using System;
using System.Windows;
using System.Windows.Input;

namespace Forguncy.CustomMenu
{
    public class TreeStyleEditorSettingsCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;
        protected virtual void OnCanExecuteChanged(EventArgs e)
        {
            CanExecuteChanged?.Invoke(this, e);
        }
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            var dataContext = parameter as IEditorSettingsDataContext;
            var dialog = new MainWindow();
            dialog.Title = Properties.Resources.TreeCellType_TreeStyleEditor_DialogTitle;
            var view = new TreeStyleEditor();

            // If the parameter is not that context or its value is not a LevelStyle, null is
            // assigned, and the view model ignores it, so the editor starts with default colors.
            view.ViewModel.Model = dataContext?.Value as LevelStyle;
            dialog.DialogControl = view;
            dialog.SizeToContent = SizeToContent.WidthAndHeight;
            if (dialog.ShowDialog() == true && dataContext != null)
            {
                dataContext.Value = view.ViewModel.Model;
            }
        }
    }
}

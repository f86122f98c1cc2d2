/*
 * Shows a modal WPF message box with only an OK button, titled from the main window's title
 * resource, with either an information icon or an error icon.
 */
using System.Windows;

namespace Forguncy.CustomMenu
{
    public class MessageBoxHelper
    {
        public static void ShowMessageBox(string message)
        {
            MessageBox.Show(message, Properties.Resources.ESMainWindow_Title, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public static void ShowErrorMessageBox(string message)
        {
            MessageBox.Show(message, Properties.Resources.ESMainWindow_Title, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}

/*
 * Hosts a level style editor for one menu depth and editor kind, with its own view model as
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace Forguncy.CustomMenu
{
    /// <summary>
    /// MenuLevelStyleEditor.xaml 的交互逻辑
    /// </summary>
    public partial class MenuLevelStyleEditor : MyUserControl
    {
        public MenuLevelStyleEditor(int depth, EditorKind editorKind)
        {
            InitializeComponent();
            this.DataContext = new MenuLevelStyleEditorViewModel(depth, editorKind);
        }

        public MenuLevelStyleEditorViewModel ViewModel
        {
            get { return this.DataContext as MenuLevelStyleEditorViewModel; }
        }

        /// <summary>
        /// Validation is done by the view model; the DataContext set in the constructor must not be
        /// replaced.
        /// </summary>
        public override bool Validate()
        {
            return ViewModel.Validate();
        }
    }
}

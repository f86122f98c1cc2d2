namespace Forguncy.CustomMenu
{
    /// <summary>
    /// Edits the selected colours of a tree's nodes.
    /// </summary>
    public partial class TreeStyleEditor : MyUserControl
    {
        public TreeStyleEditor()
        {
            InitializeComponent();
            this.DataContext = new TreeStyleEditorViewModel();
        }

        public TreeStyleEditorViewModel ViewModel
        {
            get { return this.DataContext as TreeStyleEditorViewModel; }
        }
    }
}

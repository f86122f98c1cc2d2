/*
 * Tree view item for the designer preview that can put a caller-supplied Expander element in place
 * of its template's toggle button.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Forguncy.CustomMenu;

class DesignerPreviewTreeViewItem : TreeViewItem
{
    public System.Windows.FrameworkElement Expander
    {
        get;
        set;
    }

    public override void OnApplyTemplate()
    {
        // Expander must be set before the template is applied, or the default toggle button stays.
        // The replacement goes at index 0 of the Grid found, where the toggle button was removed.
        if (Expander != null)
        {
            var templateRoot = this.FindVisualChild<Grid>(this);
            if (templateRoot != null)
            {
                var toggleButton = this.FindVisualChild<ToggleButton>(templateRoot);
                if(toggleButton != null)
                {
                    templateRoot.Children.Remove(toggleButton);
                    templateRoot.Children.Insert(0, Expander);
                }
            }
        }

        base.OnApplyTemplate();
    }
}

/*
 * Lets a view model create a child of its own type, either attached to itself as parent or as a
 * root, as hasParent chooses.
 */
namespace Forguncy.CustomMenu.Controls
{
    public interface IViewModelProvider<T>
    {
        T CreateChild(bool hasParent);
    }
}

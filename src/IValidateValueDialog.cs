/*
 * Lets a dialog check its current values, returning false when they do not pass.
 */
namespace Forguncy.CustomMenu
{
    public interface IValidateValueDialog
    {
        bool Validate();
    }
}

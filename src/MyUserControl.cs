/*
 * Base dialog content whose validation passes unless a subclass overrides it.
 */
using System.Windows.Controls;

namespace Forguncy.CustomMenu
{
	public class MyUserControl : UserControl, IValidateValueDialog
	{
		public virtual bool Validate()
		{
			return true;
		}
	}
}

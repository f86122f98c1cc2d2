/*
 * Runs a modal dialog that is centred over the application's main window and hosts a
 * MyUserControl. OK and Enter close it with a true result only when the hosted control's Validate
 * passes. Cancel and Escape set a false result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.Forguncy.CellTypes;

namespace Forguncy.CustomMenu
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow
	{
		#region Ctor

		public MainWindow()
		{
			InitializeComponent();

			Owner = Application.Current.MainWindow;
			WindowStartupLocation = WindowStartupLocation.CenterOwner;
		}

		#endregion

		#region Properties

		public MyUserControl DialogControl
		{
			get { return _dialogControl; }
			set
			{
				if (_dialogControl != value)
					_dialogControl = value;
			}
		}

		private MyUserControl _dialogControl;

		#endregion

		#region Methods

		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
			// Moving focus to the clicked element first lets a text box that still has focus lose
			// it, so its binding can update the source before Validate reads the values.
			if (sender is UIElement)
				(sender as UIElement).Focus();
			if (DialogControl.Validate())
			{
				DialogResult = true;
			}
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			// When this runs from Window_KeyDown, the sender is the window rather than a Button,
			// so only the DialogResult assignment takes effect.
			DialogResult = false;
			var button = sender as Button;
			if (button == null)
				return;

			var window = Window.GetWindow(button);
			if (window == null)
				return;
			window.Close();
		}

		private void Window_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Return:
					OKButton_Click(sender, e);
					break;
				case Key.Escape:
					CancelButton_Click(sender, e);
					break;
			}
		}

		#endregion
	}
}

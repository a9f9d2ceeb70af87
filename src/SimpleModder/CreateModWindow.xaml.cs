/*
 * Dialog that takes a mod name, creates a folder of that name inside the game's mod folder, tells
 * the main window through ModCreated and closes.
 */
using SimpleModder.ViewModels;
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Navigation;

namespace SimpleModder
{
	public partial class CreateModWindow : Window
	{
		private Game _game;

		private MainWindow _mainWindow;

		public CreateModWindow(Game game, MainWindow mainWindow)
		{
			this.InitializeComponent();
			this._game = game;
			this._mainWindow = mainWindow;
			this._closeButton.Click += new RoutedEventHandler(this.CloseButton_Click);
			this._okayButton.Click += new RoutedEventHandler(this.OkayButton_Click);
			this._modName.Focus();
		}

		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			base.Close();
		}

		private void OkayButton_Click(object sender, RoutedEventArgs e)
		{
			bool created = false;
			try
			{
				string name = this._modName.Text.Trim();
				// Accepted names use only letters, digits, hyphens, underscores and spaces, and
				// must be fewer than 100 characters after trimming: "My Mod-2" passes, while
				// "My/Mod" or an empty box fails.
				Regex nameValidationRegex = new Regex("^[-a-zA-Z0-9_ ]+$");
				if (nameValidationRegex.IsMatch(name) && name.Length < 100)
				{
					string newFolderPath = Path.Combine(this._game.ModFolder.FullName, name);
					// An existing folder of the same name is reused without error.
					Directory.CreateDirectory(newFolderPath);
					created = true;
					this._mainWindow.ModCreated(name);
					base.Close();
				}
			}
			catch (Exception)
			{
			}
			// Also reached when CreateDirectory throws, because created is still false at that
			// point.
			if (!created)
			{
				MessageBox.Show(Application.Current.MainWindow, "Please enter a valid name. Don't use any special characters and keep it less than 100 characters long.", "Invalid Name", MessageBoxButton.OK, MessageBoxImage.Asterisk);
			}
		}

		private void Reddit_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			ProcessStartInfo psi = new ProcessStartInfo("explorer.exe", "http://reddit.com/r/simplerockets");
			Process.Start(psi);
		}
	}
}

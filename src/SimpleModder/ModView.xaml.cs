/*
 * Shows one mod's files through a ModDetailsViewModel and previews the selected file as an image,
 * as text in the CodeEditor, or as a no-preview panel. Save, discard, include-in-mod and filter
 * actions go to the view model. Play and package open a modal ModValidationWindow that validates
 * the mod first. After any action that can change the file or its modded state,
 * UpdateContentEditor reloads the preview.
 */
using SimpleModder.ViewModels;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SimpleModder
{
	public partial class ModView : System.Windows.Controls.UserControl
	{
		private CodeEditor _codeEditor;

		private ModDetailsViewModel _viewModel;

		public ModView()
		{
			this.InitializeComponent();
			this._content.Visibility = Visibility.Hidden;
			this._moddedFilesToggle.Click += new RoutedEventHandler(this.ModdedFilesToggle_Click);
			this._allFilesToggle.Click += new RoutedEventHandler(this.AllFilesToggle_Click);
			this._files.SelectionChanged += new SelectionChangedEventHandler(this.Files_SelectionChanged);
			this._includeInModCheckbox.Click += new RoutedEventHandler(this.IncludeInModCheckbox_Click);
			this._saveButton.Click += new RoutedEventHandler(this.SaveButton_Click);
			this._discardButton.Click += new RoutedEventHandler(this.DiscardButton_Click);
			this._openFolderButton.Click += new RoutedEventHandler(this.OpenFolderButton_Click);
			this._playButton.Click += new RoutedEventHandler(this.PlayButton_Click);
			this._packageButton.Click += new RoutedEventHandler(this.PackageButton_Click);
			this._selectionBlock.Visibility = Visibility.Hidden;
			this._codeEditor = new CodeEditor();
			this._codeEditor.CodeChanged += new EventHandler(this.CodeEditor_CodeChanged);
			this._codeEditor.UserRun += new EventHandler(this.CodeEditor_UserRun);
			this._codeEditor.UserSaved += new EventHandler(this.CodeEditor_UserSaved);
			// The editor reaches the WPF tree through its host, not directly.
			this._contentEditors.Children.Add(this._codeEditor.HostControl);
			// Covers F5 from the WPF parts of the view; the editor reports F5 itself through
			// UserRun.
			base.KeyUp += new System.Windows.Input.KeyEventHandler(this.ModView_KeyUp);
		}

		public void SetMod(string path, Game game)
		{
			// Re-selecting the same mod keeps the current view model, filter and selection. A new
			// path starts over on the all-files list with no selection.
			if (this._viewModel == null || this._viewModel.Path != path)
			{
				this._allFilesToggle.IsChecked = true;
				this._moddedFilesToggle.IsChecked = false;
				this._selectionBlock.Visibility = Visibility.Hidden;
				this._viewModel = new ModDetailsViewModel(path, game);
				base.DataContext = this._viewModel;
			}
		}

		private void AllFilesToggle_Click(object sender, RoutedEventArgs e)
		{
			// The selection is cleared before the list is swapped, and the two toggles are kept
			// exclusive by hand.
			this._viewModel.SelectedFile = null;
			this._allFilesToggle.IsChecked = true;
			this._moddedFilesToggle.IsChecked = false;
			this._viewModel.ShowAllFiles();
		}

		private void CodeEditor_CodeChanged(object sender, EventArgs e)
		{
			// Forwards each change of the editor's modified flag to the view model.
			this._viewModel.CodeModified();
		}

		private void CodeEditor_UserRun(object sender, EventArgs e)
		{
			this.RunMod();
		}

		private void CodeEditor_UserSaved(object sender, EventArgs e)
		{
			this.SaveSelectedCodeFile();
		}

		private void DiscardButton_Click(object sender, RoutedEventArgs e)
		{
			if (System.Windows.MessageBox.Show("Confirm that you wish to discard changes.", "Confirm Discard", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
			{
				this._viewModel.DiscardChanges();
				// Reloads the preview from file.Path after the discard.
				this.UpdateContentEditor(this._viewModel.SelectedFile);
			}
		}

		private void Files_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ModFile selectedFile = this._viewModel.SelectedFile;
			this.UpdateContentEditor(selectedFile);
		}

		private void IncludeInModCheckbox_Click(object sender, RoutedEventArgs e)
		{
			bool proceed = true;
			// Confirmation is asked only for a file that is already modded, and answering No skips
			// the toggle. An unmodded file toggles without a prompt.
			if (this._viewModel.SelectedFile != null && this._viewModel.SelectedFile.IsModded && System.Windows.MessageBox.Show("This will discard all changes to this file and revert to the original file. Are you sure you want to continue?", "Remove File From Mod", MessageBoxButton.YesNo) == MessageBoxResult.No)
			{
				proceed = false;
			}
			if (proceed)
			{
				this._viewModel.ToggleModFileInclusion();
				// Reloading also updates the read-only state, since the editor is editable only
				// for modded files.
				this.UpdateContentEditor(this._viewModel.SelectedFile);
			}
		}

		private void ModdedFilesToggle_Click(object sender, RoutedEventArgs e)
		{
			this._viewModel.SelectedFile = null;
			this._moddedFilesToggle.IsChecked = true;
			this._allFilesToggle.IsChecked = false;
			this._viewModel.ShowModFiles();
		}

		private void ModView_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == Key.F5)
			{
				this.RunMod();
			}
		}

		private void OpenFolderButton_Click(object sender, RoutedEventArgs e)
		{
			// Passing a folder path lets the shell open it in a file browser.
			Process.Start(this._viewModel.Path);
		}

		private void PackageButton_Click(object sender, RoutedEventArgs e)
		{
			SaveFileDialog sd = new SaveFileDialog();
			sd.Filter = "SimpleRocket Mods (*.srmod)|*.srmod";
			sd.RestoreDirectory = true;
			// Nothing happens if the save dialog is cancelled. Otherwise the chosen .srmod path is
			// handed over before the modal window shows, so packaging follows a successful
			// validation.
			if (sd.ShowDialog() == DialogResult.OK)
			{
				ModValidationWindow wnd = new ModValidationWindow(this._viewModel.Game, this._viewModel.Path);
				wnd.AfterValidationPackageMod(sd.FileName);
				wnd.Owner = System.Windows.Application.Current.MainWindow;
				wnd.ShowDialog();
			}
		}

		private void PlayButton_Click(object sender, RoutedEventArgs e)
		{
			this.RunMod();
		}

		private void RunMod()
		{
			ModValidationWindow wnd = new ModValidationWindow(this._viewModel.Game, this._viewModel.Path);
			// Validation runs first, and the game starts only if every XML file passes.
			wnd.AfterValidationRunGame();
			wnd.Owner = System.Windows.Application.Current.MainWindow;
			wnd.ShowDialog();
		}

		private void SaveButton_Click(object sender, RoutedEventArgs e)
		{
			this.SaveSelectedCodeFile();
		}

		private void SaveSelectedCodeFile()
		{
			// Clearing the flag first can raise CodeChanged, so the view model gets CodeModified
			// just before SaveChanges with the editor's text.
			this._codeEditor.ResetModifiedFlag();
			this._viewModel.SaveChanges(this._codeEditor.Text);
		}

		private void UpdateContentEditor(ModFile file)
		{
			if (file != null)
			{
				// All three previews are hidden first, so exactly one is shown by the branches
				// below.
				this._contentNoPreview.Visibility = Visibility.Hidden;
				this._contentImage.Visibility = Visibility.Hidden;
				this._codeEditor.HostControl.Visibility = Visibility.Hidden;
				this._content.Visibility = Visibility.Visible;
				this._selectionBlock.Visibility = Visibility.Visible;
				if (file.Extension == ".png")
				{
					this._contentImage.Visibility = Visibility.Visible;
					try
					{
						BitmapImage imgsource = new BitmapImage();
						imgsource.BeginInit();
						imgsource.UriSource = new Uri(file.Path, UriKind.Absolute);
						// OnLoad reads the whole image during EndInit, so the file is not kept
						// open afterwards.
						imgsource.CacheOption = BitmapCacheOption.OnLoad;
						imgsource.EndInit();
						this._contentImage.Source = imgsource;
						this._contentImage.Stretch = Stretch.Fill;
						this._contentImage.SnapsToDevicePixels = true;
						// The image is shown at its pixel size; for example, a 64x32 PNG gets a 64
						// by 32 box.
						this._contentImage.Width = imgsource.PixelWidth;
						this._contentImage.Height = imgsource.PixelHeight;
					}
					catch (Exception)
					{
						// Any load failure falls back to the no-preview panel.
						this._contentImage.Visibility = Visibility.Hidden;
						this._contentNoPreview.Visibility = Visibility.Visible;
					}
				}
				else
				{
					if (file.Extension == ".txt" || file.Extension == ".xml")
					{
						this._codeEditor.HostControl.Visibility = Visibility.Visible;
						string text = File.ReadAllText(file.Path);
						// Unmodded files open read-only on grey, so only modded copies can be
						// edited.
						this._codeEditor.SetText(text, file.Extension, !file.IsModded);
						return;
					}
					this._contentNoPreview.Visibility = Visibility.Visible;
					return;
				}
			}
			else
			{
				// With no selection, the preview area and the selection block are hidden.
				this._content.Visibility = Visibility.Hidden;
				this._selectionBlock.Visibility = Visibility.Hidden;
			}
		}
	}
}

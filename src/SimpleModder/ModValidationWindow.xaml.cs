/*
 * Checks every XML file directly inside a mod folder against two embedded schemas on a thread-pool
 * thread, posting progress lines and status to the window through the Dispatcher. When all files
 * pass, ValidationComplete runs on the UI thread and either starts the game with the mod or queues
 * packaging. Packaging zips the mod's files that differ from the game's own. The choice is read
 * only in ValidationComplete, so AfterValidationRunGame or AfterValidationPackageMod must be
 * called before the window starts pumping messages, as the callers do before ShowDialog.
 */
using Ionic.Zip;
using SimpleModder.ViewModels;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace SimpleModder
{
	public partial class ModValidationWindow : Window
	{
		/// <summary>
		/// Set by the close button. ProcessFiles checks it before each file and stops without
		/// reporting a result.
		/// </summary>
		public bool _cancelThread;

		/// <summary>
		/// Checked before the package path, so running the game wins when both are requested.
		/// </summary>
		public bool _runGame;

		/// <summary>
		/// Empty means no packaging after validation.
		/// </summary>
		public string _packageFilePath = string.Empty;

		private List<FileInfo> _files;

		private Game _game;

		private string _modName;

		private string _path;

		public ModValidationWindow(Game game, string path)
		{
			this.InitializeComponent();
			this._game = game;
			this._path = path;
			this._closeButton.Click += new RoutedEventHandler(this.CloseButton_Click);
			ThreadPool.QueueUserWorkItem(delegate(object o)
			{
				this.ProcessFiles();
			});
		}

		public void AfterValidationPackageMod(string packageFilePath)
		{
			this._packageFilePath = packageFilePath;
		}

		public void AfterValidationRunGame()
		{
			this._runGame = true;
		}

		/// <summary>
		/// Hashes the file with SHA-256 and returns uppercase hex without dashes; for example,
		/// bytes AB 01 give "AB01". The result is used only to compare two files.
		/// </summary>
		private static string GetChecksum(string file)
		{
			using (FileStream stream = File.OpenRead(file))
			{
				SHA256Managed sha = new SHA256Managed();
				byte[] checkSum = sha.ComputeHash(stream);
				return BitConverter.ToString(checkSum).Replace("-", string.Empty);
			}
		}

		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			this._cancelThread = true;
			base.Close();
		}

		private void PackageMod()
		{
			try
			{
				this.UpdateStatus("Packaging Mod");
				this.ThreadOutput("Double-checking modded files...");
				List<FileInfo> filesToPackage = new List<FileInfo>();
				FileInfo[] appFiles = this._game.ApplicationFolder.GetFiles();
				foreach (FileInfo file in this._files)
				{
					string fileExtension = file.Extension.ToLower();
					// Executables, libraries and checksum files are never packaged. A file whose
					// name matches one in the game folder goes in only if its hash differs, and a
					// file with no match always goes in.
					if (fileExtension != ".exe" && fileExtension != ".dll" && fileExtension != ".checksum")
					{
						FileInfo appFile = appFiles.Where(x => x.Name == file.Name).FirstOrDefault();
						if (appFile != null)
						{
							if (ModValidationWindow.GetChecksum(appFile.FullName) != ModValidationWindow.GetChecksum(file.FullName))
							{
								filesToPackage.Add(file);
							}
						}
						else
						{
							filesToPackage.Add(file);
						}
					}
				}
				this.ThreadOutput("Packaging the mod...");
				using (ZipFile modZipFile = new ZipFile())
				{
					foreach (FileInfo fileToPackage in filesToPackage)
					{
						modZipFile.AddFile(fileToPackage.FullName, ".");
					}
					modZipFile.Save(this._packageFilePath);
				}
				this.ThreadOutput("Mod " + this._modName + " has been saved to " + this._packageFilePath);
				this.UpdateStatus("Mod packaging was successful!");
			}
			catch (Exception ex)
			{
				// Failures end up as output text and status rather than an exception.
				this.ThreadOutput("Failed to package the mod. Error: " + ex.Message);
				this.UpdateStatus("Mod packaging failed.");
			}
		}

		private void ValidateXml(string xml)
		{
			string errors = string.Empty;
			// Parsing first rejects malformed XML with a parser error, before any schema work
			// starts.
			XElement.Parse(xml);
			XmlDocument xmlValidator = new XmlDocument();
			xmlValidator.XmlResolver = null;
			xmlValidator.LoadXml(xml);
			string[] schemaNames = new string[]
			{
				"SolarSystem.xsd",
				"PartList.xsd"
			};
			foreach (string schemaName in schemaNames)
			{
				using (Stream xmlSchema = Application.GetResourceStream(new Uri("pack://application:,,,/Resources/Schemas/" + schemaName)).Stream)
				{
					using (XmlReader schemaReader = XmlReader.Create(xmlSchema))
					{
						// Both schemas go into one set, and the document is validated against that
						// set.
						xmlValidator.Schemas.Add(null, schemaReader);
					}
				}
			}
			xmlValidator.Validate(delegate(object s, ValidationEventArgs e)
			{
				// Collects every validation message instead of stopping at the first, so one
				// Exception then carries them all, one per line.
				errors = errors + e.Message + Environment.NewLine;
			});
			if (!string.IsNullOrEmpty(errors))
			{
				throw new Exception(errors);
			}
		}

		private void ProcessFiles()
		{
			DirectoryInfo folder = new DirectoryInfo(this._path);
			// The folder name doubles as the mod name passed to the game and shown in messages.
			this._modName = folder.Name;
			if (folder.Exists)
			{
				// Only top-level files are taken; subfolders are not searched.
				FileInfo[] files = folder.GetFiles();
				this._files = new List<FileInfo>();
				foreach (FileInfo file in files)
				{
					this._files.Add(file);
				}
			}
			bool passedValidation = true;
			this.ThreadOutput("Validating XML...");
			foreach (FileInfo file in this._files)
			{
				if (this._cancelThread)
				{
					return;
				}
				if (file.Extension.ToLower() == ".xml")
				{
					string xml = File.ReadAllText(file.FullName);
					try
					{
						this.ValidateXml(xml);
					}
					catch (Exception ex)
					{
						// A failure is recorded but the loop goes on, so every bad file gets
						// listed.
						this.ThreadOutput(file.Name + " failed validation");
						this.ThreadOutput("   Error: " + ex.Message);
						passedValidation = false;
					}
				}
			}
			// ValidationComplete touches controls, so it is posted to the UI thread.
			base.Dispatcher.BeginInvoke(new Action(delegate
			{
				this.ValidationComplete(passedValidation);
			}));
		}

		private void UpdateStatus(string text)
		{
			base.Dispatcher.BeginInvoke(new Action(delegate
			{
				this._status.Content = text;
			}));
		}

		private void ThreadOutput(string text)
		{
			base.Dispatcher.BeginInvoke(new Action(delegate
			{
				this.WriteOutputLine(text);
			}));
		}

		private void ValidationComplete(bool passedValidation)
		{
			if (passedValidation)
			{
				this.WriteOutputLine("The Mod looks good!");
				this._status.Content = "Validation Passed!";
				if (this._runGame)
				{
					// Starts the game from its own folder with -mod and the quoted name; for
					// example, folder "My Mod" gives -mod "My Mod".
					ProcessStartInfo si = new ProcessStartInfo
					{
						WorkingDirectory = this._game.ApplicationFolder.FullName,
						FileName = this._game.ExecutablePath,
						Arguments = "-mod \"" + this._modName + "\""
					};
					Process.Start(si);
					base.Close();
					return;
				}
				if (!string.IsNullOrEmpty(this._packageFilePath))
				{
					// Packaging runs on another pool thread, and the window stays open to show its
					// output.
					ThreadPool.QueueUserWorkItem(delegate(object o)
					{
						this.PackageMod();
					});
					return;
				}
			}
			else
			{
				this.WriteOutputLine("The Mod failed validation. Please review the errors above.");
				this._status.Content = "Validation Failed";
			}
		}

		private void WriteOutputLine(string text)
		{
			string textWithNewLine = text + Environment.NewLine;
			this._output.AppendText(textWithNewLine);
			this._output.ScrollToEnd();
		}
	}
}

/*
 * Runs ModDetailsViewModel against a temporary game folder and one mod named Test, covering how
 * game and mod files merge into one list, how that list is filtered, and how including, removing
 * and saving files change the disk. The game and the mod both hold PartList.xml, and each side has
 * files that never reach the list.
 */
using SimpleModder.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace SimpleModder.Tests
{
	public sealed class ModDetailsViewModelTests : IDisposable
	{
		private readonly string _modPath;

		private readonly TestGame _testGame;

		private readonly ModDetailsViewModel _viewModel;

		/// <summary>
		/// xUnit creates a new instance for each test, so each test gets its own temporary game and
		/// mod, and calls Dispose after the test.
		/// </summary>
		public ModDetailsViewModelTests()
		{
			this._testGame = new TestGame("SimpleRockets.exe", "Engine.dll", "Game.checksum", "SolarSystem.xml", "PartList.xml", "Rocket.png");
			this._modPath = this._testGame.CreateMod("Test", "PartList.xml", "srmod.checksum", "Readme.txt");
			this._viewModel = new ModDetailsViewModel(this._modPath, this._testGame.Game);
		}

		public void Dispose()
		{
			this._testGame.Dispose();
		}

		private static string[] Names(IEnumerable<ModFile> files)
		{
			return files.Select(x => x.Name).ToArray();
		}

		[Fact]
		public void MergesGameAndModFilesSortedByExtensionThenName()
		{
			// Sorted by extension first (.png, .txt, .xml), then by name; the .exe, .dll and
			// .checksum files of both folders are left out, and PartList.xml appears only once.
			Assert.Equal(new[] { "Rocket.png", "Readme.txt", "PartList.xml", "SolarSystem.xml" }, Names(this._viewModel.Files));
			Assert.Equal(new[] { "Readme.txt", "PartList.xml" }, Names(this._viewModel.Files.Where(x => x.IsModded)));
			// A file present in both folders points into the mod folder.
			Assert.Equal(Path.Combine(this._modPath, "PartList.xml"), this._viewModel.Files.Single(x => x.Name == "PartList.xml").Path);
		}

		[Fact]
		public void FiltersToModdedFilesAndBack()
		{
			List<string> changed = new List<string>();
			this._viewModel.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

			this._viewModel.ShowModFiles();
			Assert.Equal(new[] { "Readme.txt", "PartList.xml" }, Names(this._viewModel.FilteredFiles));
			this._viewModel.ShowAllFiles();
			Assert.Equal(Names(this._viewModel.Files), Names(this._viewModel.FilteredFiles));
			// Each filter call raises exactly one change, and only for FilteredFiles.
			Assert.Equal(new[] { "FilteredFiles", "FilteredFiles" }, changed);
		}

		[Fact]
		public void IncludesAGameFileInTheModAndRemovesItAgain()
		{
			this._viewModel.SelectedFile = this._viewModel.Files.Single(x => x.Name == "SolarSystem.xml");
			string modFilePath = Path.Combine(this._modPath, "SolarSystem.xml");

			this._viewModel.ToggleModFileInclusion();
			Assert.True(this._viewModel.SelectedFile.IsModded);
			// Including a file copies the game file's content, which TestGame wrote as "game "
			// plus the file name.
			Assert.Equal("game SolarSystem.xml", File.ReadAllText(modFilePath));

			this._viewModel.ToggleModFileInclusion();
			Assert.False(this._viewModel.SelectedFile.IsModded);
			Assert.False(File.Exists(modFilePath));
		}

		[Fact]
		public void SavesOnlyIntoModdedFiles()
		{
			this._viewModel.SelectedFile = this._viewModel.Files.Single(x => x.Name == "PartList.xml");
			this._viewModel.CodeModified();
			this._viewModel.SaveChanges("<PartList />");
			Assert.Equal("<PartList />", File.ReadAllText(Path.Combine(this._modPath, "PartList.xml")));
			Assert.False(this._viewModel.SelectedFile.HasChanges);

			ModFile gameFile = this._viewModel.Files.Single(x => x.Name == "SolarSystem.xml");
			this._viewModel.SelectedFile = gameFile;
			// SolarSystem.xml is not in the mod, so saving must leave the game copy as TestGame
			// wrote it and must create no mod copy.
			this._viewModel.SaveChanges("<SolarSystem />");
			Assert.Equal("game SolarSystem.xml", File.ReadAllText(gameFile.ApplicationPath));
			Assert.False(File.Exists(gameFile.ModPath));
		}
	}
}

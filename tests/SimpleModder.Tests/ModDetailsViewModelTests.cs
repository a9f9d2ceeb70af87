using SimpleModder.ViewModels;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace SimpleModder.Tests
{
	public class ModDetailsViewModelTests
	{
		private static TestGame CreateTestGame(out string modPath)
		{
			TestGame testGame = new TestGame("SimpleRockets.exe", "Engine.dll", "Game.checksum", "SolarSystem.xml", "PartList.xml", "Rocket.png");
			modPath = testGame.CreateMod("Test", "PartList.xml", "srmod.checksum", "Readme.txt");
			return testGame;
		}

		private static string[] Names(IEnumerable<ModFile> files)
		{
			return files.Select(x => x.Name).ToArray();
		}

		[Fact]
		public void MergesGameAndModFilesSortedByExtensionThenName()
		{
			string modPath;
			using (TestGame testGame = CreateTestGame(out modPath))
			{
				ModDetailsViewModel viewModel = new ModDetailsViewModel(modPath, testGame.Game);

				Assert.Equal(new[] { "Rocket.png", "Readme.txt", "PartList.xml", "SolarSystem.xml" }, Names(viewModel.Files));
				Assert.Equal(new[] { "Readme.txt", "PartList.xml" }, Names(viewModel.Files.Where(x => x.IsModded)));
				Assert.Equal(Path.Combine(modPath, "PartList.xml"), viewModel.Files.Single(x => x.Name == "PartList.xml").Path);
			}
		}

		[Fact]
		public void FiltersToModdedFilesAndBack()
		{
			string modPath;
			using (TestGame testGame = CreateTestGame(out modPath))
			{
				ModDetailsViewModel viewModel = new ModDetailsViewModel(modPath, testGame.Game);
				List<string> changed = new List<string>();
				viewModel.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

				viewModel.ShowModFiles();
				Assert.Equal(new[] { "Readme.txt", "PartList.xml" }, Names(viewModel.FilteredFiles));
				viewModel.ShowAllFiles();
				Assert.Equal(Names(viewModel.Files), Names(viewModel.FilteredFiles));
				Assert.Equal(new[] { "FilteredFiles", "FilteredFiles" }, changed);
			}
		}

		[Fact]
		public void IncludesAGameFileInTheModAndRemovesItAgain()
		{
			string modPath;
			using (TestGame testGame = CreateTestGame(out modPath))
			{
				ModDetailsViewModel viewModel = new ModDetailsViewModel(modPath, testGame.Game);
				viewModel.SelectedFile = viewModel.Files.Single(x => x.Name == "SolarSystem.xml");
				string modFilePath = Path.Combine(modPath, "SolarSystem.xml");

				viewModel.ToggleModFileInclusion();
				Assert.True(viewModel.SelectedFile.IsModded);
				Assert.Equal("game SolarSystem.xml", File.ReadAllText(modFilePath));

				viewModel.ToggleModFileInclusion();
				Assert.False(viewModel.SelectedFile.IsModded);
				Assert.False(File.Exists(modFilePath));
			}
		}

		[Fact]
		public void SavesOnlyIntoModdedFiles()
		{
			string modPath;
			using (TestGame testGame = CreateTestGame(out modPath))
			{
				ModDetailsViewModel viewModel = new ModDetailsViewModel(modPath, testGame.Game);
				viewModel.SelectedFile = viewModel.Files.Single(x => x.Name == "PartList.xml");
				viewModel.CodeModified();
				viewModel.SaveChanges("<PartList />");
				Assert.Equal("<PartList />", File.ReadAllText(Path.Combine(modPath, "PartList.xml")));
				Assert.False(viewModel.SelectedFile.HasChanges);

				ModFile gameFile = viewModel.Files.Single(x => x.Name == "SolarSystem.xml");
				viewModel.SelectedFile = gameFile;
				viewModel.SaveChanges("<SolarSystem />");
				Assert.Equal("game SolarSystem.xml", File.ReadAllText(gameFile.ApplicationPath));
				Assert.False(File.Exists(gameFile.ModPath));
			}
		}
	}
}

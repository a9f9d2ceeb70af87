/*
 * Checks that ModsViewModel lists each folder under the mods folder as a mod with its name and
 * full path, and that deleting a mod removes its folder along with its files.
 */
using SimpleModder.ViewModels;
using System.IO;
using System.Linq;
using Xunit;

namespace SimpleModder.Tests
{
	public class ModsViewModelTests
	{
		[Fact]
		public void ListsModFoldersAndDeletesAModWithItsFiles()
		{
			using (TestGame testGame = new TestGame("SimpleRockets.exe"))
			{
				testGame.CreateMod("Kept");
				string deletedPath = testGame.CreateMod("Deleted", "PartList.xml");
				ModsViewModel viewModel = new ModsViewModel(testGame.Game);
				// The names are sorted here so the check does not depend on listing order.
				Assert.Equal(new[] { "Deleted", "Kept" }, viewModel.Mods.Select(x => x.Name).OrderBy(x => x));

				ModsViewModel.Mod deleted = viewModel.Mods.Single(x => x.Name == "Deleted");
				Assert.Equal(deletedPath, deleted.Path);
				viewModel.DeleteMod(deleted);
				viewModel.Refresh();

				Assert.False(Directory.Exists(deletedPath));
				Assert.Equal(new[] { "Kept" }, viewModel.Mods.Select(x => x.Name));
			}
		}
	}
}

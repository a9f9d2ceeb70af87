/*
 * Builds a throwaway game folder and mods folder for tests, fills the game folder with the named
 * files, and gives tests a Game wired to them plus a way to add mods.
 */
using SimpleModder.ViewModels;
using System;
using System.IO;

namespace SimpleModder.Tests
{
	// A game folder and a mods folder in a temporary folder, with a Game set up from them
	// the way MainWindow.CreateGame sets it up.
	public sealed class TestGame : IDisposable
	{
		private readonly string _root;

		public TestGame(params string[] gameFileNames)
		{
			// A new GUID for each instance keeps tests from sharing folders.
			this._root = Path.Combine(Path.GetTempPath(), "SimpleModderTests", Guid.NewGuid().ToString("N"));
			DirectoryInfo applicationFolder = Directory.CreateDirectory(Path.Combine(this._root, "SimpleRockets"));
			foreach (string fileName in gameFileNames)
			{
				// Tests compare against this content, for example "game SolarSystem.xml".
				File.WriteAllText(Path.Combine(applicationFolder.FullName, fileName), "game " + fileName);
			}
			this.Game = new Game();
			this.Game.ExecutablePath = Path.Combine(applicationFolder.FullName, "SimpleRockets.exe");
			this.Game.ApplicationFolder = applicationFolder;
			this.Game.Files.AddRange(applicationFolder.GetFiles());
			this.Game.ModFolder = Directory.CreateDirectory(Path.Combine(this._root, "Jundroo", "SimpleRockets", "mods"));
		}

		public Game Game { get; private set; }

		public string CreateMod(string name, params string[] fileNames)
		{
			string path = Directory.CreateDirectory(Path.Combine(this.Game.ModFolder.FullName, name)).FullName;
			foreach (string fileName in fileNames)
			{
				File.WriteAllText(Path.Combine(path, fileName), "mod " + fileName);
			}
			return path;
		}

		public void Dispose()
		{
			// The recursive delete removes the game folder and every mod with it.
			Directory.Delete(this._root, true);
		}
	}
}

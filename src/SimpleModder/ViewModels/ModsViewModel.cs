/*
 * Lists a game's mods as the immediate subfolders of its mod folder, each a Mod holding the
 * folder's name and full path. Refresh rebuilds the list with new objects and raises a change for
 * Mods. DeleteMod removes one folder from disk and leaves the list as it is until the next
 * Refresh.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace SimpleModder.ViewModels
{
    public class ModsViewModel : ViewModelBase
    {
        public ModsViewModel(Game game)
        {
            Game = game;

            Refresh();
        }

        public Game Game { get; set; }
        public List<Mod> Mods { get; set; }
        public Mod SelectedMod { get; set; }

        /// <summary>
        /// Only top-level files are deleted before the non-recursive folder Delete, which throws if
        /// subfolders remain. A folder that no longer exists is ignored.
        /// </summary>
        public void DeleteMod(Mod mod)
        {
            DirectoryInfo modFolder = new DirectoryInfo(mod.Path);
            if (modFolder.Exists)
            {
                FileInfo[] modFiles = modFolder.GetFiles();
                foreach (FileInfo file in modFiles)
                {
                    file.Delete();
                }
                modFolder.Delete();
            }
        }

        public void Refresh()
        {
            Mods = new List<Mod>();

            DirectoryInfo[] modFolders = Game.ModFolder.GetDirectories();
            foreach (DirectoryInfo folder in modFolders)
            {
                Mods.Add(new Mod() { Name = folder.Name, Path = folder.FullName });
            }

            OnPropertyChanged("Mods");
        }

        public class Mod
        {
            public string Name { get; set; }
            public string Path { get; set; }
        }
    }
}

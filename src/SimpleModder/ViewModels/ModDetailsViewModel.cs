/*
 * Builds the file list for one mod folder by pairing each editable game file with a file of the
 * same name in the mod folder, and lets the editor select, save, include or exclude those files.
 * Game files other than .exe, .dll and .checksum become entries that carry both their install path
 * and the path of their mod copy. A mod file whose name matches marks that entry as modded; an
 * unmatched mod file other than srmod.checksum becomes a mod-only entry. The list is sorted by
 * extension, then name, and FilteredFiles is a copy of either all entries or only the modded ones.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Schema;

namespace SimpleModder.ViewModels
{
    public class ModDetailsViewModel : ViewModelBase
    {
        private ModFile _selectedFile;

        /// <summary>
        /// Example: a game folder holding a.xml, b.png and c.dll and a mod folder holding a.xml and
        /// extra.txt yields b.png (not modded), extra.txt (modded, no application path) and a.xml
        /// (modded), in that order, while c.dll is skipped.
        /// </summary>
        public ModDetailsViewModel(string path, Game game)
        {
            DirectoryInfo modDirectory = new DirectoryInfo(path);

            Path = path;
            Name = modDirectory.Name;
            Game = game;

            List<FileInfo> gameFiles = game.Files.ToList();
            List<FileInfo> modFiles = modDirectory.GetFiles().ToList();
            List<ModFile> files = new List<ModFile>();

            foreach (FileInfo currentFile in gameFiles)
            {
                if (ValidFileExtension(currentFile.Extension))
                {
                    // This is where a copy would go, whether or not it exists yet.
                    string modFilePath = System.IO.Path.Combine(path, currentFile.Name);
                    files.Add(new ModFile()
                    {
                        ApplicationPath = currentFile.FullName,
                        Extension = currentFile.Extension.ToLower(),
                        Name = currentFile.Name,
                        IsModded = false,
                        ModPath = modFilePath,
                    });
                }
            }

            foreach (FileInfo modFile in modFiles)
            {
                // Names match exactly and case-sensitively, and the first entry with that name
                // wins.
                ModFile existingFile = files.Where(x => x.Name == modFile.Name).FirstOrDefault();
                if (existingFile != null)
                {
                    existingFile.IsModded = true;
                }
                else if(modFile.Name != "srmod.checksum")
                {
                   // With no game counterpart, ApplicationPath stays null, so Path always points
                   // at the mod file.
                   files.Add(new ModFile()
                   {
                       ApplicationPath = null,
                       Extension = modFile.Extension,
                       Name = modFile.Name,
                       IsModded = true,
                       ModPath = modFile.FullName,
                   });
                }
            }

            Files = new List<ModFile>();
            Files.AddRange(files.OrderBy(x => x.Extension).ThenBy(x => x.Name));
            // Starts with every file visible.
            ShowAllFiles();
        }

        public List<ModFile> Files { get; private set; }
        public List<ModFile> FilteredFiles { get; private set; }
        public string Name { get; set; }
        public string Path { get; set; }

        public Game Game { get; set; }

        /// <summary>
        /// A newly chosen file starts with HasChanges cleared, so an unsaved-edit mark never
        /// carries over from an earlier selection.
        /// </summary>
        public ModFile SelectedFile
        {
            get
            {
                return _selectedFile;
            }
            set
            {
                if (_selectedFile != value)
                {
                    _selectedFile = value;

                    if (_selectedFile != null)
                        _selectedFile.HasChanges = false;

                    OnPropertyChanged("SelectedFile");
                }
            }
        }

        /// <summary>
        /// Marks the selection as edited; with no selection this does nothing.
        /// </summary>
        public void CodeModified()
        {
            if (SelectedFile != null)
            {
                SelectedFile.HasChanges = true;
            }
        }

        /// <summary>
        /// Only clears the flag; no text is restored here.
        /// </summary>
        public void DiscardChanges()
        {
            if (SelectedFile != null)
            {
                SelectedFile.HasChanges = false;
            }
        }

        /// <summary>
        /// Only a modded file is written, to its ModPath. For an unmodded file the text goes
        /// nowhere, yet HasChanges is still cleared.
        /// </summary>
        public void SaveChanges(string text)
        {
            if (SelectedFile != null)
            {
                if (SelectedFile.IsModded == true)
                {
                    // Overwrite the mod file if it's a mod file.
                    File.WriteAllText(SelectedFile.ModPath, text);
                }

                SelectedFile.HasChanges = false;
            }
        }

        public void ShowAllFiles()
        {
            FilteredFiles = new List<ModFile>();
            FilteredFiles.AddRange(Files);
            OnPropertyChanged("FilteredFiles");
        }

        /// <summary>
        /// The filter is a snapshot: a file toggled afterwards is not added or removed until this
        /// runs again.
        /// </summary>
        public void ShowModFiles()
        {
            FilteredFiles = new List<ModFile>();
            FilteredFiles.AddRange(Files.Where(x => x.IsModded == true));
            OnPropertyChanged("FilteredFiles");
        }

        /// <summary>
        /// Deleting the mod copy removes the file from the mod, and copying the game file in adds
        /// it. Errors from either step are swallowed, and IsModded is then read back from disk so
        /// that it matches what really happened. A mod-only file has no ApplicationPath, so once
        /// removed it cannot be copied back and stays unmodded.
        /// </summary>
        public void ToggleModFileInclusion()
        {
            if (SelectedFile != null)
            {
                try
                {
                    if (SelectedFile.IsModded == true)
                    {
                        // Remove the mod file if it's a mod file.
                        File.Delete(SelectedFile.ModPath);
                    }
                    else
                    {
                        // Copy the application file into the mod
                        File.Copy(SelectedFile.ApplicationPath, SelectedFile.ModPath);
                    }
                }
                catch (Exception)
                { }

                SelectedFile.HasChanges = false;
                SelectedFile.IsModded = File.Exists(SelectedFile.ModPath);
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison against the three excluded extensions.
        /// </summary>
        private bool ValidFileExtension(string extension)
        {
            if (extension == ".exe" || extension == ".dll" || extension == ".checksum")
                return false;

            return true;
        }
    }

    /// <summary>
    /// One entry in a mod's file list; its display properties are derived from IsModded.
    /// </summary>
    public class ModFile : ViewModelBase
    {
        private bool _hasChanges = false;
        private bool _isModded = false;

        public string ApplicationPath { get; set; }
        public string Extension { get; set; }
        
        /// <summary>
        /// Maps .png, .xml and .wav to their own icons by exact match and anything else to the
        /// document icon; for example, ".xml" gives "Resources/IconXml.png".
        /// </summary>
        public string Icon
        {
            get
            {
                string iconPath = "IconDocument.png";
                switch (Extension)
                {
                    case ".png":
                        iconPath = "IconImage.png";
                        break;

                    case ".xml":
                        iconPath = "IconXml.png";
                        break;

                    case ".wav":
                        iconPath = "IconSound.png";
                        break;
                }
                return "Resources/" + iconPath;
            }
        }

        /// <summary>
        /// Modded files are drawn in black and others in grey (100,100,100); each read creates a
        /// new brush.
        /// </summary>
        public System.Windows.Media.SolidColorBrush FontColor
        {
            get
            {
                if (IsModded)
                {
                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                }
                return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255,100,100,100));
            }
        }

        public System.Windows.FontWeight FontWeight
        {
            get
            {
                if (IsModded)
                {
                    return System.Windows.FontWeights.Bold;
                }
                return System.Windows.FontWeights.Normal;
            }
        }

        public bool HasChanges
        {
            get { return _hasChanges; }
            set
            {
                if (_hasChanges != value)
                {
                    _hasChanges = value;
                    OnPropertyChanged("HasChanges");
                }
            }
        }

        /// <summary>
        /// FontWeight and FontColor are also raised because their getters depend on this flag.
        /// </summary>
        public bool IsModded
        {
            get { return _isModded; }
            set
            {
                if (_isModded != value)
                {
                    _isModded = value;
                    OnPropertyChanged("IsModded");
                    // Update anything else that may have changed.
                    OnPropertyChanged("FontWeight");
                    OnPropertyChanged("FontColor");
                }
            }
        }
        public string ModPath { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Where the content is read from: the mod copy once the file is modded, otherwise the
        /// install file.
        /// </summary>
        public string Path
        {
            get
            {
                if (IsModded == true)
                {
                    return ModPath;
                }
                return ApplicationPath;
            }
        }
    }
}

/*
 * Finds the game's executable, builds a Game that records its install folder, its files and a mods
 * folder, and lists that mods folder through ModsViewModel. The executable is looked for in a
 * saved Path.txt, then in a few fixed install folders, and then in a folder the user picks, which
 * is searched depth-first. Whatever is found is written back to Path.txt. The mod list is rebuilt
 * when the application is activated, after a delete and after a mod is created. Each rebuild
 * creates fresh Mod objects, so the selection is restored by matching path or name. Selecting a
 * mod shows the details view and hands it the mod's path and the game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using SimpleModder;
using SimpleModder.ViewModels;
using System.Xml.Serialization;
using Ionic.Zip;
using System.Xml.Schema;

namespace SimpleModder
{
    public partial class MainWindow : System.Windows.Window
    {
        #region Constants

        /// <summary>
        /// Compared exactly, case included, both in the fixed folders and in the recursive search.
        /// </summary>
        private const string ExecutableName = "SimpleRockets.exe";

        #endregion

        #region Share

        /// <summary>
        /// The refresh creates new Mod objects, so the new mod is found again by name; if none
        /// matches, FirstOrDefault yields null and the selection is cleared.
        /// </summary>
        public void ModCreated(string modName)
        {
            // Refresh the list of mods
            RefreshModList();

            // Select the newly created mod
            var modToSelect = ModsViewModel.Mods.Where(x => x.Name == modName).FirstOrDefault();
            _modList.SelectedItem = modToSelect;
        }

        #endregion

        #region Constructor

        public MainWindow()
        {
            InitializeComponent();

            // The details view stays hidden until a mod is selected.
            _modView.Visibility = Visibility.Collapsed;
            _createModButton.Click += new RoutedEventHandler(CreateModButton_Click);

            // Refreshing on every activation makes mod folders added or removed outside the
            // program show up when the user comes back. This can fire before ModsViewModel is set,
            // which RefreshModList checks for.
            System.Windows.Application.Current.Activated += new EventHandler(Application_Activated);

            try
            {
                // CreateGame can block on dialogs and throws when the install folder is missing;
                // any failure is shown and the window closes.
                Game game = CreateGame("SimpleRockets");
                ModsViewModel = new ModsViewModel(game);
                _mods.DataContext = ModsViewModel;
                // Hooked only once the view model exists, because the handler reads
                // ModsViewModel.SelectedMod.
                _modList.SelectionChanged += new SelectionChangedEventHandler(ModList_SelectionChanged);
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
                Close();
            }
        }

        #endregion

        #region Public/Private

        public ModsViewModel ModsViewModel { get; set; }

        private void Application_Activated(object sender, EventArgs e)
        {
            RefreshModList();
        }

        /// <summary>
        /// Depth-first: a folder's own files are checked before any subfolder, and the first match
        /// ends the whole search. An unreadable folder counts as a miss. Returns an empty string
        /// when nothing is found, which callers test with IsNullOrEmpty or File.Exists.
        /// </summary>
        private string SearchForSimpleRockets(string path)
        {
            DirectoryInfo directory = new DirectoryInfo(path);

            FileInfo[] files;
            try
            {
                files = directory.GetFiles();
            }
            catch (UnauthorizedAccessException)
            {
                // A folder that we may not read is skipped, and the search goes on in the others
                return string.Empty;
            }

            foreach (FileInfo file in files)
            {
                if (file.Name == ExecutableName)
                    return file.FullName;
            }

            // Subfolders are tried in the order GetDirectories returns them.
            DirectoryInfo[] directories = directory.GetDirectories();
            foreach (DirectoryInfo subDirectory in directories)
            {
                var executablePath = SearchForSimpleRockets(subDirectory.FullName);
                if (string.IsNullOrEmpty(executablePath) == false)
                    return executablePath;
            }

            return string.Empty;
        }

        /// <summary>
        /// This function finds the game install files and sets up everything that we need in order to mod it.
        /// </summary>
        /// <param name="name">This is the name of the game folder that we are looking for, which is always "SimpleRockets".</param>
        /// <returns>Returns a Game object that represents the current state of the game and where the install files are.</returns>
        private Game CreateGame(string name)
        {
            string programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86, Environment.SpecialFolderOption.DoNotVerify);
            string jundrooProgramPath = Path.Combine(programFilesPath, "Jundroo");

            // Mods live under the user's Documents folder, not beside the executable.
            string myDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify);
            string jundrooAppDataPath = Path.Combine(myDocumentsPath, "Jundroo");

            Game game = new Game();

            // GetExecutablePath returns only a path that exists on disk, or ends the process.
            game.ExecutablePath = GetExecutablePath();
            var file = new FileInfo(game.ExecutablePath);
            game.ApplicationFolder = file.Directory;

            if (game.ApplicationFolder.Exists == false)
                throw new Exception(name + " is not installed");

            // Get application files
            FileInfo[] files = game.ApplicationFolder.GetFiles();
            // Only top-level files are collected; ModDetailsViewModel later filters them by
            // extension to offer them for modding.
            foreach (FileInfo fileInfo in files)
            {
                game.Files.Add(fileInfo);
            }

            // Get Directory for Mod Folders
            game.ModFolder = new DirectoryInfo(Path.Combine(jundrooAppDataPath, name, "mods"));
            // Creating the folder here lets ModsViewModel.Refresh list its subfolders without an
            // existence check. The path takes the form <Documents>\<fixed folder>\<name>\mods.
            if (game.ModFolder.Exists == false)
            {
                game.ModFolder.Create();
            }

            return game;
        }

        /// <summary>
        /// Tries three sources in order: the path saved in Path.txt, a list of fixed install
        /// folders, and a folder the user picks, which is searched recursively. The result is saved
        /// to Path.txt, so later launches from the same working directory skip the search.
        /// </summary>
        private string GetExecutablePath()
        {
            string executablePath = string.Empty;


            // Check for a Path.txt - if we have it, path is there - otherwise, we use this for later, if we find the game without it.
            if (File.Exists("Path.txt"))
            {
                // Path.txt is resolved against the current working directory. Its whole text is
                // taken as the path, so any extra whitespace makes File.Exists fail and the search
                // runs again.
                executablePath = File.ReadAllText("Path.txt");
            }

            if (File.Exists(executablePath) == false)
            {
                // Try most common locations first
                List<string> drives = new List<string>();
                drives.Add(@"C:\Program Files (x86)\Steam\steamapps\common\SimpleRockets");
                drives.Add(@"C:\Program Files\Steam\steamapps\common\SimpleRockets");
                drives.Add(@"C:\Steam\steamapps\common\SimpleRockets");
                drives.Add(@"D:\Steam\steamapps\common\SimpleRockets");
                drives.Add(@"E:\Steam\steamapps\common\SimpleRockets");
                // The loop does not stop at the first match, so if several of these folders hold
                // the executable, the last one in the list wins.
                foreach (string folder in drives)
                {
                    var exePath = Path.Combine(folder, ExecutableName);
                    if (File.Exists(exePath))
                        executablePath = exePath;
                }
            }


            // If we still can't find it, frankly we need to use a dialog to try to find it.
            bool firstAttempt = true;
            // Repeats until a real file is found; the only other way out is Cancel, which ends the
            // process.
            while (File.Exists(executablePath) == false)
            {
                string message = "We need to find out where SimpleRockets is installed. Can you help me find it? If you can just point me to your Steam Apps I will do my best to find it.";
                if (firstAttempt == false)
                {
                    message = "Sorry, I couldn't find it. I'm looking for the folder that SimpleRockets is installed in, which should be under your steamapps folder, wherever that is. Can you try again?";
                }

                // Anything but OK, including closing the box, counts as giving up.
                if (System.Windows.MessageBox.Show(message, "Find SimpleRockets Install Folder", MessageBoxButton.OKCancel) != System.Windows.MessageBoxResult.OK)
                {
                    System.Windows.Application.Current.Shutdown();
                    // Shutdown only queues the exit, so stop here instead of searching on
                    Environment.Exit(0);
                }


                System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                folderBrowserDialog.ShowDialog();
                string path = folderBrowserDialog.SelectedPath;

                // Recursive search for executable - this can take a while
                executablePath = SearchForSimpleRockets(path);
                // From the second round on, the apology message is shown.
                firstAttempt = false;
            }


            // Path.txt is overwritten even when the path came from it.
            File.WriteAllText("Path.txt", executablePath);
            return executablePath;
        }

        #endregion

        #region Events

        private void CreateModButton_Click(object sender, RoutedEventArgs e)
        {
            // The dialog gets the game and this window. It is owned by and centred on the
            // application's main window, and ShowDialog blocks until it closes.
            CreateModWindow window = new CreateModWindow(this.ModsViewModel.Game, this);
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            window.Owner = System.Windows.Application.Current.MainWindow;
            window.ShowDialog();
        }

        /// <summary>
        /// Each delete button's DataContext is the Mod of its row; clicks from anything else are
        /// ignored.
        /// </summary>
        private void DeleteMod_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                ModsViewModel.Mod mod = button.DataContext as ModsViewModel.Mod;
                if (mod != null)
                {
                    try
                    {
                        // Deletion goes ahead only on Yes.
                        if (System.Windows.MessageBox.Show("Confirm you wish to delete the '" + mod.Name + "' mod.", "Delete Mod", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                        {
                            ModsViewModel.DeleteMod(mod);
                            // Update list
                            RefreshModList();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The full exception text, stack trace included, goes into the message
                        // box.
                        System.Windows.MessageBox.Show("Unable to delete mod: " + ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Reads the view model's SelectedMod rather than the event arguments; a null selection
        /// hides the details view.
        /// </summary>
        private void ModList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ModsViewModel.SelectedMod != null)
            {
                _modView.Visibility = System.Windows.Visibility.Visible;
                _modView.SetMod(ModsViewModel.SelectedMod.Path, ModsViewModel.Game);
            }
            else
            {
                _modView.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Refresh replaces every Mod object, so the old selection is found again by path; if that
        /// folder is gone, the selection becomes null.
        /// </summary>
        private void RefreshModList()
        {
            // Null when activation fires before the constructor sets the view model, or after
            // CreateGame failed.
            if (ModsViewModel != null)
            {
                var currentSelection = ModsViewModel.SelectedMod;
                ModsViewModel.Refresh();
                if (currentSelection != null)
                {
                    var selectedMod = ModsViewModel.Mods.Where(x => x.Path == currentSelection.Path).FirstOrDefault();
                    _modList.SelectedItem = selectedMod;
                }
            }
        }

        #endregion
    }
}

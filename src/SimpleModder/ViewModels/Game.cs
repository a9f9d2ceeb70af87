/*
 * Holds one game's install folder, executable path, mod folder and name, plus a file list that
 * starts empty and is never replaced.
 */
using System.Collections.Generic;
using System.IO;

namespace SimpleModder.ViewModels
{
	public class Game
	{
		public DirectoryInfo ApplicationFolder
		{
			get;
			set;
		}

		public string ExecutablePath
		{
			get;
			set;
		}

		public List<FileInfo> Files
		{
			get;
			private set;
		}

		public DirectoryInfo ModFolder
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public Game()
		{
			this.Files = new List<FileInfo>();
		}
	}
}

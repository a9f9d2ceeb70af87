// Stand-in for the game SimpleRockets, a host program that is not rebuilt here. It prints the
// arguments it was started with (SimpleModder passes -mod NAME), lists the files of that mod's
// folder in the mods folder that SimpleModder keeps, and waits for Enter.
using System;
using System.IO;

namespace SimpleRockets
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Console.WriteLine("SimpleRockets stand-in started with: " + string.Join(" ", args));
			int modIndex = Array.IndexOf(args, "-mod");
			if (modIndex >= 0 && modIndex + 1 < args.Length)
			{
				string modName = args[modIndex + 1];
				string myDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify);
				DirectoryInfo modFolder = new DirectoryInfo(Path.Combine(myDocumentsPath, "Jundroo", "SimpleRockets", "mods", modName));
				if (modFolder.Exists)
				{
					Console.WriteLine("Files of mod '" + modName + "':");
					foreach (FileInfo file in modFolder.GetFiles())
					{
						Console.WriteLine("  " + file.Name);
					}
				}
				else
				{
					Console.WriteLine("No mod folder at " + modFolder.FullName);
				}
			}
			Console.WriteLine("Press Enter to quit.");
			Console.ReadLine();
		}
	}
}

/*
 * A console entry point that restores ".err" files, using either a given path or the current
 * directory.
 */
using System;
using System.IO;
using System.Linq;
using valreza.CaptureThis.Common.Tools;


namespace valreza.FileRename.Console
{
	internal class Program
	{
		private static void Main(string[] args)
		{
			string path = Directory.GetCurrentDirectory();
			if (args.Length != 0)
			{
				path = args[0];
			}
			System.Console.WriteLine("The directory to Check is: '{0}'", path);

			var restore = new RestoreErrorFileExtension();
			// The flag is matched case-insensitively and may appear in any argument position.
			var recursive = args.Any(x => x.ToUpper().StartsWith("/WITHSUBDIRECTORIES"));
			restore.CheckFiles(path, recursive);
		}
	}
}

/*
 * Renames every file ending in ".err" in a directory, optionally including subdirectories, by
 * removing that suffix. Errors are caught and only printed when running interactively.
 */
using System;
using System.IO;

namespace valreza.CaptureThis.Common.Tools
{
	public class RestoreErrorFileExtension
	{
		public void CheckFiles(string path, bool searchSubDirectories = false)
		{
			try
			{
				var errExtension = ".err";
				if (Directory.Exists(path))
				{
					var searchOption = SearchOption.TopDirectoryOnly;
					if (searchSubDirectories)
						searchOption = SearchOption.AllDirectories;

					// A three-letter extension pattern can also match longer extensions such as
					// ".errx", which is why RestoreFile checks the suffix again.
					string[] fileNames = Directory.GetFiles(path, '*'+errExtension, searchOption);
					foreach (string fileName in fileNames)
					{
						RestoreFile(fileName, errExtension);
					}
				}
				else
				{
					if (Environment.UserInteractive)
					{
						Console.WriteLine("Der angegebene Pfad '{0}' existiert nicht.", path);
					}
				}
			}
			catch (Exception ex)
			{
				if (Environment.UserInteractive)
				{
					Console.WriteLine("Fehlschlag: {0}", ex);
				}
			}
		}

		private void RestoreFile(string fileName, string errExtension)
		{
			if (fileName.EndsWith(errExtension))
			{
				try
				{
					// For example, "log.txt.err" minus its 4 suffix characters gives "log.txt".
					var originalFileName = fileName.Substring(0, fileName.Length - errExtension.Length);
					if (Environment.UserInteractive)
					{
						Console.WriteLine(originalFileName);
					}

					// If the target name already exists, the move throws and the catch skips only
					// this file.
					File.Move(fileName, originalFileName);
				}
				catch (Exception ex)
				{
					if (Environment.UserInteractive)
					{
						Console.WriteLine("Fehlschlag: {0}", ex);
					}
				}
			}
		}
	}
}

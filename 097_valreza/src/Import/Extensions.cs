/*
 * Unpacks a zip archive into a folder and returns the file paths found there, which the file
 * collector turns into subfiles of the archive.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace valreza.Import
{
    public static class Extensions
    {
        public static List<string> GetOutlookAttachtemts(this string outLookMessage, string destinationPath)
        {
            return new List<string>();
        }

        public static List<string> GetZippedFiles(this string zipFile, string destinationPath)
        {
            if (!Directory.Exists(destinationPath))
            {
                Directory.CreateDirectory(destinationPath);
            }

            File.ReadAllBytes(zipFile).UnzipToFolder(destinationPath);

            // Lists only files directly in the folder: archive entries under subfolders are left
            // out, and files that were there before extraction are included.
            var files = Directory.GetFiles(destinationPath);

            return files.ToList();
        }
    }
}

using System.IO;
using System.IO.Compression;

namespace valreza.AF.Common.Extensions
{
    /// <summary>
    /// A folder packed into a zip archive in memory, and unpacked again.
    /// </summary>
    public static class FolderZipExtensions
    {
        /// <summary>The zip archive of every file below the folder, with paths relative to it.</summary>
        public static byte[] ZipFolder(this string folder)
        {
            using (var stream = new MemoryStream())
            {
                using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    var root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    foreach (var file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                    {
                        archive.CreateEntryFromFile(file, file.Substring(root.Length).Replace(Path.DirectorySeparatorChar, '/'));
                    }
                }
                return stream.ToArray();
            }
        }

        /// <summary>Unpacks the zip archive into the folder, replacing files of the same name.</summary>
        public static void UnzipToFolder(this byte[] zip, string folder)
        {
            using (var archive = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read))
            {
                foreach (var entry in archive.Entries)
                {
                    var target = Path.Combine(folder, entry.FullName.Replace('/', Path.DirectorySeparatorChar));
                    if (string.IsNullOrEmpty(entry.Name))
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    entry.ExtractToFile(target, true);
                }
            }
        }
    }
}

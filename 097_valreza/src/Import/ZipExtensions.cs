/*
 * Helpers around Ionic.Zip: one packs a folder into an in-memory zip, the other extracts a zip
 * held as bytes into a folder.
 */
using Ionic.Zip;
using System;
using System.IO;
using System.Linq;

namespace valreza.Import
{
    public static class ZipExtensions
    {
        public static byte[] ZipFolder(this string dir)
        {
            using (var stream = new MemoryStream())
            using (var zip = new ZipFile())
            {
                // The library's progress messages go to the console.
                zip.StatusMessageTextWriter = Console.Out;
                zip.AddDirectory(dir);
                zip.Save(stream);
                return stream.ToArray();
            }
        }

        public static void UnzipToFolder(this byte[] zipFile, string outputDir)
        {
            using (var stream = new MemoryStream(zipFile))
            {
                using (var zip = ZipFile.Read(stream))
                {
                    var basePath = Path.GetFullPath(outputDir);
                    // The trailing separator keeps a sibling such as "C:\tmp2" from passing the
                    // prefix test for "C:\tmp".
                    if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        basePath += Path.DirectorySeparatorChar;
                    }

                    // Every entry is checked before any is extracted, so one entry resolving
                    // outside the folder aborts the whole archive. With base "C:\t\", "a\b.txt"
                    // passes, while "..\x.txt" resolves to "C:\x.txt" and throws.
                    foreach (var entry in zip)
                    {
                        var targetPath = Path.GetFullPath(Path.Combine(basePath, entry.FileName));
                        if (!targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                        {
                            throw new InvalidOperationException("Zip entry '" + entry.FileName + "' lies outside the target directory.");
                        }
                    }

                    zip.ExtractAll(outputDir);
                }
            }
        }
    }
}

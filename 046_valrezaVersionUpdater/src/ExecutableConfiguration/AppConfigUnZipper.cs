/*
 * Unpacks a ZIP archive that lies next to an executable's config file into that configuration's
 * base directory, rewriting only files whose contents differ. UnZip builds the archive path from
 * the configuration, returns with a debug message when there is no archive, and logs any exception
 * instead of passing it on. ExtractZipIfChanged walks the entries and uses ComputeHash to compare
 * each one with the file already on disk.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using valreza.AF.Common.Logging;
using valreza.VersionUpdater.ExecutableConfiguration.ConfigConfigurations;

namespace valreza.VersionUpdater.ExecutableConfiguration
{
    public static class AppConfigUnZipper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AppConfigUnZipper));

        public static void UnZip(BaseConfigConfiguration configConfiguration)
        {
            try
            {
                string zipFileFullName = configConfiguration.GetFullZipFileName();

                if (!File.Exists(zipFileFullName))
                {
                    _log.Debug("ZIP-Datei nicht gefunden: " + zipFileFullName);
                    return;
                }

                ExtractZipIfChanged(zipFileFullName, configConfiguration.BaseDirectory);
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, ex);
            }
        }

        private static void ExtractZipIfChanged(string zipFileFullName, string extractToPath)
        {
            using (var zipArchive = ZipFile.OpenRead(zipFileFullName))
            {
                foreach (var entry in zipArchive.Entries)
                {
                    // Entries with an empty Name are directory entries. The folders they would
                    // create are still made below, from the paths of the file entries.
                    if (string.IsNullOrEmpty(entry.Name))
                    {
                        // Verzeichnis – überspringen
                        continue;
                    }

                    // FullName keeps the archive's folder structure, so an entry stored in a
                    // subfolder of the archive lands in the matching subfolder of the base
                    // directory.
                    string destinationPath = Path.Combine(extractToPath, entry.FullName);
                    string directory = Path.GetDirectoryName(destinationPath);

                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    bool shouldExtract = true;

                    // Both streams are hashed with SHA-256 and compared as hex strings. Equal
                    // hashes leave the existing file and its timestamp untouched.
                    if (File.Exists(destinationPath))
                    {
                        using (var newStream = entry.Open())
                        using (var existingStream = File.OpenRead(destinationPath))
                        {
                            string newHash = ComputeHash(newStream);
                            string existingHash = ComputeHash(existingStream);

                            if (newHash == existingHash)
                            {
                                shouldExtract = false;
                            }
                        }
                    }

                    if (shouldExtract)
                    {
                        // Passing true lets a differing existing file be replaced.
                        entry.ExtractToFile(destinationPath, true);
                        _log.Debug("Entpackt: " + destinationPath);
                    }
                    else
                    {
                        _log.Debug("Übersprungen (identisch): " + destinationPath);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the digest as 64 uppercase hex characters. BitConverter.ToString yields pairs
        /// such as "AB-CD", so the dashes are removed.
        /// </summary>
        private static string ComputeHash(Stream stream)
        {
            using (var sha = SHA256.Create())
            {
                byte[] hashBytes = sha.ComputeHash(stream);
                return BitConverter.ToString(hashBytes).Replace("-", "");
            }
        }
    }
}

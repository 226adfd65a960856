/*
 * Builds packages by scanning the configured folder and, if enabled, each of its direct
 * subfolders. Files are grouped by extension into emails, archives and plain files, and the
 * IsNewDocument flags decide whether each email, archive or subfolder becomes its own package or
 * joins a shared one. With archive search on, each package gets its own temp folder; email and
 * archive files are unpacked into numbered subfolders there, and the resulting files are attached
 * as subfiles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.Import.Programmability;

namespace valreza.Import
{
    /// <summary>
    /// Class, which searches for files+folders in a given folder and builds a <see cref="FilePackageCollection"/>.
    /// </summary>
    public class FilePackageFileCollector : IFilePackageCollector
    {
        /// <summary>
        /// Sammelt die Fileinformationen in Verzeichnis und gibt die Datenstruktur zurück.
        /// </summary>
        /// <param name="configuration"></param>
        /// <returns></returns>
        public FilePackageCollection Collect(ImportConfiguration configuration)
        {
            // Packages is set before filling, so the returned collection always has a list, which
            // is empty if no files were found.
            FilePackageCollection collection = new FilePackageCollection();
            List<FilePackage> packages = new List<FilePackage>();
            collection.Packages = packages;

            //search files in subfolders
            if (configuration.SearchInSubFolders)
            {
                // Only direct subfolders are searched; CollectFilePackages reads the files of one
                // folder without recursing, so deeper levels are not seen.
                var folders = Directory.GetDirectories(configuration.Folder);
                FilePackage package = null;
                foreach (var folder in folders)
                {
                    var packagesTmp = CollectFilePackages(configuration, folder);

                    //Subfolder contains one document
                    if (!configuration.SubFolderIsNewDocument)
                    {
                        package = new FilePackage();
                        // Merges all packages found in the subfolder into one, so its emails and
                        // archives join its other files even when the flags would give them their
                        // own packages.
                        foreach (var subPackage in packagesTmp)
                        {
                            package.Files.AddRange(subPackage.Files);
                        }

                        packages.Add(package);
                    }
                    else //Each file in the subfolder is a document
                    {
                        packages.AddRange(packagesTmp);
                    }
                }
            }

            //search files in root-folder
            packages.AddRange(CollectFilePackages(configuration, configuration.Folder));

            //search files in archives
            foreach (var package in packages)
            {
                // Counters restart for every package; since each package has its own temp folder,
                // names like "0zip", "1zip" and "0email" stay unique within it.
                int emailCounter = 0;
                int archiveCounter = 0;
                // Attachments and archive contents go into the package's own temp folder, which
                // the processor then uses for the package and the cleanup removes.
                if (configuration.SearchInArchives && package.TempPathForFiles == null)
                {
                    package.TempPathForFiles = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                }
                // Extracted files go into the file's Subfiles, not into package.Files, so the list
                // being iterated is not changed.
                foreach (var file in package.Files)
                {
                    if (configuration.SearchInArchives)
                    {
                        //email attachments
                        if (file.FileType == FileType.EMail)
                        {
                            string emailExportFolder = Path.Combine(package.TempPathForFiles, emailCounter.ToString() + "email");
                            var attachedFiles = file.FileName.GetOutlookAttachtemts(emailExportFolder);

                            //Umbau um Subfiles wieder als PackageFile zurückzugeben.
                            var attachedPackageFiles = attachedFiles.Select(attachedFile => new PackageFile{ FileName = attachedFile, FileType = FileType.File }).ToList();
                            file.Subfiles.AddRange(attachedPackageFiles);

                            emailCounter++;
                        }
                        //Archiv attachments
                        else if (file.FileType == FileType.Archive)
                        {
                            // For the second archive of a package, for example, the contents land
                            // in "<temp>\1zip".
                            string archiveExportFolder = Path.Combine(package.TempPathForFiles, archiveCounter.ToString() + "zip");
                            var packedFiles = file.FileName.GetZippedFiles(archiveExportFolder);
                            
                            //Umbau um Subfiles wieder als PackageFile zurückzugeben.
                            var packedPackageFiles = packedFiles.Select(packedFile => new PackageFile{ FileName = packedFile, FileType = FileType.File }).ToList();
                            file.Subfiles.AddRange(packedPackageFiles);

                            archiveCounter++;
                        }
                    }
                }
            }
            // Subfolder packages come first, in directory listing order, followed by the root
            // folder's packages.
            return collection;
        }

        /// <summary>
        /// Erstellt die Filepackages für ein Verzeichnis.
        /// </summary>
        /// <param name="configuration">Configuration</param>
        /// <param name="folder">folder to search in</param>
        /// <returns>Liste der PackageFiles</returns>
        private List<FilePackage> CollectFilePackages(ImportConfiguration configuration, string folder)
        {
            // Directory.GetFiles throws if the folder does not exist.
            if (configuration == null) throw new ArgumentNullException("configuration");
            if(folder == null) throw new ArgumentNullException("folder");

            List<FilePackage> packages = new List<FilePackage>();
            // Gathers every file that gets no package of its own; inside it come emails, then
            // archives, then plain files.
            FilePackage packageWithFiles = new FilePackage();

            //get files
            var files = Directory.GetFiles(folder);

            // Classification is by lower-cased extension, so "A.ZIP" counts as an archive and
            // "B.Msg" as an email; anything else is a plain file.
            List<string> zips = files.Where(c => c.ToLower().EndsWith(".zip")).ToList();
            List<string> emails = files.Where(c => c.ToLower().EndsWith(".msg")).ToList();
            List<string> defaultFiles = new List<string>();
            foreach(var file in files)
            {
                if (!zips.Contains(file) && !emails.Contains(file))
                {
                    defaultFiles.Add(file);
                }
            }

            // Example: with a.msg, b.zip and c.pdf, EmailIsNewDocument true and
            // ArchiveIsNewDocument false give the packages [a.msg] and [b.zip, c.pdf].
            if (configuration.EmailIsNewDocument)
            {
                foreach (var file in emails)
                {
                    FilePackage package = new FilePackage();
                    package.Files.Add(new PackageFile { FileName = file, FileType = FileType.EMail });
                    packages.Add(package);
                }
            }
            else
            {
                foreach (var file in emails)
                {
                    packageWithFiles.Files.Add(new PackageFile { FileName = file, FileType = FileType.EMail });
                }
            }

            if (configuration.ArchiveIsNewDocument)
            {
                foreach (var file in zips)
                {
                    FilePackage package = new FilePackage();
                    package.Files.Add(new PackageFile { FileName = file, FileType = FileType.Archive });
                    packages.Add(package);
                }
            }
            else
            {
                foreach (var file in zips)
                {
                    packageWithFiles.Files.Add(new PackageFile { FileName = file, FileType = FileType.Archive });
                }
            }

            if (defaultFiles.Count > 0)
            {
                foreach (var file in defaultFiles)
                {
                    packageWithFiles.Files.Add(new PackageFile { FileName = file, FileType = FileType.File });
                }
            }

            // The shared package is returned only if it got at least one file, so a folder whose
            // emails and archives were all packaged separately adds no empty package.
            if (packageWithFiles.Files.Count > 0)
            {
                packages.Add(packageWithFiles);
            }

            return packages;
        }
    }
}

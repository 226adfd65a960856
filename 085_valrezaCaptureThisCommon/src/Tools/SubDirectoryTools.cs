/*
 * Path helpers for folder layouts. GetSubPath gives the lower-cased folder of a file relative to a
 * root. IsDirectory tells whether a path names an existing directory, which CreateBackup uses to
 * decide whether to append a file name. SearchForFirstExistingFileInDirectoryParents looks for a
 * file in a start directory and then in each parent in turn.
 */
using System;
using System.IO;

namespace valreza.CaptureThis.Common.Tools
{
    public static class SubDirectoryTools
    {
        public static string GetSubPath(this string rootPath, string subFile)
        {
            string retSubPath = "";
            rootPath = rootPath.ToLower();
            subFile = subFile.ToLower();

            var fileSubFile = new FileInfo(subFile);
            // DirectoryName is a full path, so a relative subFile is resolved against the current
            // directory before comparing.
            var subDir = fileSubFile.DirectoryName;

            if (String.IsNullOrWhiteSpace(subDir) || rootPath == subDir)
            {
                return retSubPath;
            }

            if (subDir.StartsWith(rootPath))
            {
                // With root "C:\Data" and file "C:\Data\In\A\x.tif" this leaves "\in\a", which the
                // trim turns into "in\a"; a file outside the root gives an empty string.
                retSubPath = subDir.Replace(rootPath, "");
            }

            return retSubPath.Trim('\\', '/');
        }

        public static bool IsDirectory(this string fileName)
        {
            bool retv = false;

            // A path that exists as neither a file nor a directory gives false, so a directory
            // that is still to be created is treated like a file name.
            if (string.IsNullOrWhiteSpace(fileName))
                return false;

            if (Directory.Exists(fileName))
            {
                return true;
            }

            if (File.Exists(fileName))
            {
                retv = (File.GetAttributes(fileName) & FileAttributes.Directory) == FileAttributes.Directory;
            }

            return retv;
        }


        /// <summary>
        /// Searchs for a file in the directory or it's parent until the file is found..
        /// </summary>
        /// <param name="fileName">The file.</param>
        /// <param name="directoryToStartSearch">The directory to start search.</param>
        public static string SearchForFirstExistingFileInDirectoryParents(string fileName, string directoryToStartSearch = null)
        {
            if (String.IsNullOrWhiteSpace(directoryToStartSearch))
                directoryToStartSearch = System.IO.Directory.GetCurrentDirectory();

            // If fileName is absolute, Path.Combine returns it unchanged, so the same path is
            // checked at every level.
            string pathToFile = Path.Combine(directoryToStartSearch, fileName);
                    
            if (File.Exists(pathToFile))
            {
                return pathToFile;
            }                            
                                
            // GetParent returns null at a drive root, which ends the recursion with null when
            // nothing was found.
            DirectoryInfo directoryInfo = Directory.GetParent(directoryToStartSearch);

            if (directoryInfo == null)
                return null; // never found..

            directoryToStartSearch = directoryInfo.FullName;

            if (String.IsNullOrWhiteSpace(directoryToStartSearch))
                return null; // never found ...
            
            return SearchForFirstExistingFileInDirectoryParents(fileName, directoryToStartSearch);
        }    

    }
}

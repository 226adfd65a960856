/*
 * Disk checks: whether a folder is writable, whether its drive has enough free space, and how to
 * rewrite or find a path whose drive is missing. Drives are matched by the path starting with the
 * drive name. Several helpers redirect paths only on developer PCs, where
 * DebugTools.GetDebuggingPath serves as the fallback folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;

using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;

namespace valreza.CaptureThis.Common.Tools
{
    public static class DiskTools
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DiskTools));

        public static bool CanWriteToPath(string path)
        {
            var result = CanWriteToPathWithRetry(path);
            return result;
        }

        /// <summary>
        /// Proves write access by writing and then deleting test_write.txt in the folder; an
        /// existing file of that name is overwritten and removed. DirectoryNotFoundException is
        /// caught before its base IOException, so a missing folder returns false at once. Other IO
        /// errors wait 500 ms and retry, giving three attempts in all (retryNo 0, 1 and 2) before
        /// false is returned. Access denial returns false, and any other exception propagates.
        /// </summary>
        private static bool CanWriteToPathWithRetry(string path, int retryNo = 0)
        {
            if (retryNo >= 3) return false;
            try
            {
                var textToWrite = string.Format("Created from: {0} at {1} to test write access", Environment.MachineName, DateTime.Now);
                var testFileName = Path.Combine(path, "test_write.txt");
                File.WriteAllText(testFileName, textToWrite);
                File.Delete(testFileName);
                return true;
            }
            catch (DirectoryNotFoundException)
            {
                return false;
            }
            catch (IOException)
            {
                Thread.Sleep(500);
                retryNo++;
                return CanWriteToPathWithRetry(path, retryNo);
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when the limit is zero or negative, or when the drive has enough space. The
        /// drive is the first ready one whose name prefixes location, ignoring case; an unknown
        /// drive returns false. Example: 500 MB becomes 524,288,000 bytes. Below that, it throws
        /// OperationCanceledException (after a 15-second wait on non-developer PCs), or returns
        /// false when allowThrowEx is false.
        /// </summary>
        public static bool StopIfLessThanMinimalSpace(long minSizeAvailableSizeInMB, string location, bool allowThrowEx = true)
        {
            if (!(minSizeAvailableSizeInMB > 0)) return true;

            DriveInfo targetDriveInfo = null;
            DriveInfo[] driveInfos = DriveInfo.GetDrives();
            foreach (DriveInfo driveInfo in driveInfos)
            {
                if (driveInfo.IsReady && location.StartsWith(driveInfo.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    targetDriveInfo = driveInfo;
                    break;
                }
            }

            if (targetDriveInfo != null)
            {
                long minSizeAvailableSizeInByte = minSizeAvailableSizeInMB * 1024 * 1024;
                if (targetDriveInfo.TotalFreeSpace < minSizeAvailableSizeInByte)
                {
                    if (allowThrowEx)
                    {
                        if (!DebugTools.IsDeveloperPC())
                        {
                            //Zeit für Tray Alert
                            Thread.Sleep(15000);
                        }
                        throw new OperationCanceledException("Disk is nearly full!");
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                if (DebugTools.IsDeveloperPC())
                {
                    _log.Warn("Disk for " + location + " not found!");
                }
                return false;
            }
            //Alles ok.
            return true;
        }

        /// <summary>
        /// An existing path is returned unchanged, and canChangeDirectory defaults to whether this
        /// is a developer PC. A missing UNC path is rewritten only on developer PCs when allowed,
        /// e.g. \\server\share becomes C:\server\share. When allowed, a missing path on no ready
        /// fixed drive becomes the debugging path plus the path's last folder name. Whatever
        /// results is created if absent.
        /// </summary>
        public static string CheckPathAndFixIfWrong(string path, bool? canChangeDirectory = null)
        {
            bool isDeveloperPC = DebugTools.IsDeveloperPC();
            if (!canChangeDirectory.HasValue)
            {
                canChangeDirectory = isDeveloperPC;
            }
            string result = path;
            if (!Directory.Exists(result))
            {
                var dirInfoName = new DirectoryInfo(result).Name;
                // A name containing ':' is a drive root such as "X:\", so no folder name is
                // carried over.
                if (!string.IsNullOrWhiteSpace(dirInfoName) && dirInfoName.Contains(":")) dirInfoName = "";
                if (result.StartsWith(@"\\"))
                {
                    if (canChangeDirectory == true && isDeveloperPC)
                    {
                        result = result.Replace(@"\\", @"C:\");
                    }
                }
                else
                {
                    var hardDisk = GetMatchingHardDriveForPath(result);
                    if (hardDisk == null)
                    {
                        if (canChangeDirectory == true)
                        {
                            result = DebugTools.GetDebuggingPath();

                            if (!string.IsNullOrWhiteSpace(dirInfoName))
                            {
                                result = Path.Combine(result, dirInfoName);
                            }
                        }
                    }
                }

                if (!Directory.Exists(result))
                {
                    Directory.CreateDirectory(result);
                }
            }
            return result;
        }

        public static DriveInfo GetMatchingHardDriveForPath(string path)
        {
            var hardDisks = DriveInfo.GetDrives().Where(x => x.IsReady && x.DriveType == DriveType.Fixed).ToList();
            var hardDisk = hardDisks.FirstOrDefault(x => path.StartsWith(x.Name, StringComparison.InvariantCultureIgnoreCase));
            return hardDisk;
        }

        public static bool IsDirectoryEmpty(string path)
        {
            // Returns false as soon as any file, and then any subdirectory, is found; it returns
            // true only when both lists are empty.
            bool isEmpty = Directory.GetFiles(path).Any();
            if (isEmpty)
            {
                return false;
            }

            isEmpty = Directory.GetDirectories(path).Any();
            if (isEmpty)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Strips the drive ("D:") or the UNC server part and tries the rest on every ready fixed
        /// drive, in the order GetDrives lists them. Example: D:\data\in becomes data\in and is
        /// tried as C:\data\in and so on, while \\server\share\in becomes share\in. A path with
        /// neither prefix, one with nothing left after stripping, or one with no match returns
        /// null.
        /// </summary>
        public static string SearchForPathOnDisks(string path)
        {
            var hardDisks = DriveInfo.GetDrives().Where(x => x.IsReady && x.DriveType == DriveType.Fixed).ToList();
            string resultPath = null;
            var relativePath = string.Empty;
            if (path.IndexOf(":") == 1 || path.IndexOf(@"\\") == 0)
            {
                relativePath = path.Substring(2);
            }

            if (relativePath.IndexOf("\\") > 0)
            {
                relativePath = relativePath.Substring(relativePath.IndexOf(@"\"));
            }
            relativePath = relativePath.TrimStart('\\');
            if (!string.IsNullOrWhiteSpace(relativePath))
            {
                foreach (var hardDisk in hardDisks)
                {
                    var newPath = Path.Combine(hardDisk.Name, relativePath);
                    if (Directory.Exists(newPath))
                    {
                        resultPath = newPath;
                        break;
                    }
                }
            }
            return resultPath;
        }
    }
}

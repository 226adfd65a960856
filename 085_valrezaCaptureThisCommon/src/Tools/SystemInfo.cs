/*
 * Reads machine facts fresh on each access: total RAM in MB, processor count, the executable's
 * folder, that folder's drive root and the drive's total size in GB. RootPath feeds RootDrive,
 * which feeds TotalSpaceInGBForRootDrive, so all three depend on the Windows Forms executable
 * path.
 */
using System;
using System.IO;
using System.Management;

namespace valreza.CaptureThis.Common.Tools
{
    public static class SystemInfo
    {
        public static ulong TotalPhysicalMemoryInMB
        {
            get
            {
                var computerInfo = new Microsoft.VisualBasic.Devices.ComputerInfo();
                ulong totalRam = computerInfo.TotalPhysicalMemory / 1024 / 1024;
                return totalRam;
            }
        }
        public static int ProcessorCount
        {
            get
            {
                return Environment.ProcessorCount;
            }
        }
        public static string RootPath
        {
            get
            {
                var rootPath = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);

                return rootPath;
            }

        }
        public static long TotalSpaceInGBForRootDrive
        {
            get
            {
                var driveInfo = new DriveInfo(RootDrive);
                // Integer division truncates, so a drive of 499.9 GB reports 499.
                long gbs = driveInfo.TotalSize / 1024 / 1024 / 1024;
                return gbs;
            }
        }
        public static string RootDrive
        {
            get
            {
                var directory = new DirectoryInfo(RootPath);
                var info = directory.Root.FullName;
                return info;
            }
        }
    }
}

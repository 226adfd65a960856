using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using log4net;

namespace valreza.SplitThis.DocumentProcessing.Utilities
{
    public static class LockFileHandler
    {
        static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public static void CreateLockFile(string importPath)
        {
            var lockFilePath = Path.Combine(importPath, "SplitThis.lock.tmp");
            
            Process currentProcess = Process.GetCurrentProcess();

            var processDescription = $"Server:{currentProcess.MachineName} Name:{currentProcess.ProcessName} PID:{currentProcess.Id}";
            var dateAsString = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            var text = "SplitThis! ImportPath for " + processDescription + " " + dateAsString;

            File.WriteAllText(lockFilePath, text);
        }

        public static void CheckForCaptureThisLockFile(string importPath)
        {
            var lockFilePath = Path.Combine(importPath, "CaptureThis.lock.tmp");

            bool exists = File.Exists(lockFilePath);

            if (exists)
            {
                var message = "SpliThis! - Input " + importPath +" is used by CaptureThis! as Input-Directory!";

                Log.FatalFormat(message);

                Thread.Sleep(TimeSpan.FromMinutes(1));
                throw new OperationCanceledException(message);
            }
        }
    }
}

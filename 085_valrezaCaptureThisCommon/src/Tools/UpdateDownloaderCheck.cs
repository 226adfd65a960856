using System.Linq;
using valreza.AF.Common.Logging;

namespace valreza.CaptureThis.Common.Tools
{
    public class UpdateDownloaderCheck
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateDownloaderCheck));

        /// <summary>
        /// Returns true when any running process has both "VALREZA" and "UPDATE" in its name,
        /// ignoring case. Errors count as "not running", so a failed check never blocks the caller.
        /// </summary>
        public static bool CheckForRunningUpdateDownloader()
        {
            try
            {
                var allProcesses = System.Diagnostics.Process.GetProcesses()
                    .Any(IsRunningUpdater);
                return allProcesses;
            }
            catch (System.Exception e)
            {
                // whatever happens, we don't want to the client, be irrated by not beeing able to check.
                _log.Error(e);
                return false;
            }
        }

        private static bool IsRunningUpdater(System.Diagnostics.Process x)
        {
            try
            {
                // Reading HasExited or ProcessName can throw for processes that have ended or are
                // not accessible. Such processes are skipped.
                if (x.HasExited)
                {
                    return false;
                }
                var processName = x.ProcessName.ToUpper();
                const string valrezaUpdateProcessname = "VALREZA";
                const string valrezaUpdateProcessname2 = "UPDATE";
                var result = 
                    processName.Contains(valrezaUpdateProcessname) 
                    && processName.Contains(valrezaUpdateProcessname2);
                return result;
            }
            catch (System.Exception e)
            {
                try
                {
                    _log.Debug($"Error at Checking {x.ProcessName}: {e.Message}");
                }
                catch(System.Exception)
                {
                    _log.Error(e);
                }
                return false;
            }
        }
    }
}

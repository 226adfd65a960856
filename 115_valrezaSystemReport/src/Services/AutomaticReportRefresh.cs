/*
 * Rebuilds the HTML system report at most once a day unless the caller forces it. Run checks a
 * static last-run time that every instance shares. When a day has passed or force is set, it
 * builds a config flagged to save into app settings. SetFileName gives that config a timestamped
 * path under the temp Reports folder, and HtmlSystemReportFactory then creates the report. The
 * result has three states: true after a successful build, false when an exception was logged, null
 * when the run was skipped.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.SystemReport.Domain;
using valreza.SystemReport.Services;
using valreza.AF.Common.Extensions;

namespace valreza.SystemReport.Services
{
    public class AutomaticReportRefresh
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AutomaticReportRefresh));
        /// <summary>
        /// Starts at MinValue, so the first call in the process always runs. It is only updated
        /// after a successful build, so a failed run is tried again on the next call.
        /// </summary>
        private static DateTime _lastRun  = DateTime.MinValue;
        
        public async Task<bool?> Run(bool force=false)
        {
            double intervalInDays = 1;
            // Example: a last run at 10:00 Monday gives a next run of 10:00 Tuesday, and a call
            // must come strictly later than that to rebuild.
            DateTime nextRun = _lastRun.AddDays(intervalInDays);
            if (force || DateTime.Now>nextRun)
            {
                try
                {
                    var sw = new System.Diagnostics.Stopwatch();
                    sw.Start();
                    var htmlSystemReportFactory = new HtmlSystemReportFactory();
                    var htmlSystemReportConfig = new HtmlSystemReportConfig
                    {
                        SaveToAppSettings = true
                    };
                    // The path must be set before Create is called, because the factory reads
                    // FileName from the config.
                    SetFileName(htmlSystemReportConfig);

                    var html = htmlSystemReportFactory.Create(htmlSystemReportConfig);
                    sw.Stop();
                    // Taken after Create returns, so the one-day interval counts from the end of a
                    // successful build.
                    _lastRun = DateTime.Now;
                    _log.Info($"Refresh Takes {sw.Elapsed.ConvertToHumanReadableTimeDuration()} - Next Run will be {_lastRun.AddDays(intervalInDays)}");
                    return true;
                }
                catch (Exception e)
                {
                    _log.Error(e);
                    return false;
                }
            }
            else
            {
                _log.Info($"Skipped Run -> Last 'RUN' was {_lastRun} next will be {nextRun}");
                return null;
            }

           
        }

        /// <summary>
        /// Builds Report_&lt;profile&gt;_&lt;timestamp&gt;.html in the temp Reports folder from the
        /// default profile's display name, with spaces turned into underscores before the remaining
        /// special characters are removed.
        /// </summary>
        private static void SetFileName(HtmlSystemReportConfig htmlSystemReportConfig)
        {
            var tempDir = CaptureThisPathHelper.GetTempDir();
            var dirPath = CaptureThisPathHelper.GetFullTempDirPath("Reports");
            var profile = IoC_Kernel.Kernel.Instance.Get<IProfileService>().GetDefaultProfile();
            string profileName = profile.DisplayName.Replace(" ", "_").RemoveSpecialCharsAndWhitespaces();
            string fileName = $"Report_{profileName}_{DateTime.Now.ToStringByDefaultLogFormat()}.html";
            string fullPath = Path.Combine(dirPath, fileName);
            htmlSystemReportConfig.FileName = fullPath;
        }
    }
}

/*
 * Appends one semicolon-separated row per license overuse check result to LicenseCounter.log in
 * the log directory, writing a header row first when the file is missing. Rows are throttled by a
 * static timestamp and written only while a named lock is held. Exceptions are logged and
 * swallowed, so callers never see a write failure.
 */
using System;
using System.IO;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities.Licensing;

namespace valreza.Learning.Core.Services.Licensing
{
  public static class LicenseOveruseCheckResultToCSVWriter
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof (LicenseOveruseCheckResultToCSVWriter));
    /// <summary>
    /// Starts at MinValue so the first call passes the throttle check and writes.
    /// </summary>
    private static DateTime _lastWrite = DateTime.MinValue;

    public static void WriteCSVtoLogPath(LicenseOveruseCheckResult result, double intervalInHours)
    {
      DateTime now = DateTime.Now;
      // Skips the call until more than intervalInHours have passed. Example: with interval 1 and
      // last write at 10:00, calls at 10:30 and at exactly 11:00 return, while 11:01 writes.
      if (_lastWrite.AddHours(intervalInHours) >= now)
        return;

      try
      {
        string sLockObjectName = "valreza.capturethis.licenseCounterLog.lock";
        using (var mutexLock = new valreza.AF.Common.Lock.MutexTaskLock(sLockObjectName))
        {
          // If the lock is not obtained, no row is written, yet the timestamp below is still
          // updated.
          bool bIsLocked = mutexLock.TrySetLock(10000, 10, true);
          if (bIsLocked)
          {
            string sLogDir = LogHelper.GetLogDirectory();
            string path = Path.Combine(sLogDir, "LicenseCounter.log");

            // The header is written only when the file is created, so existing files keep their
            // first header.
            if (!File.Exists(path))
            {
              var sbHeader  = new System.Text.StringBuilder();
              sbHeader.Append("Date");
              sbHeader.Append(";");
              sbHeader.Append("IntervalStart");
              sbHeader.Append(";");
              sbHeader.Append("IntervalEnd");
              sbHeader.Append(";");
              sbHeader.Append("DocumentsUsedInInterval");
              sbHeader.Append(";");
              sbHeader.Append("AllDocumentsConsumed");
              sbHeader.Append(";");
              sbHeader.Append("MaxTotalDocuments");
              sbHeader.Append(";");
              sbHeader.Append("PossibleOverusageDetected");
              sbHeader.Append(";");
              sbHeader.Append("DocumentsRemainingInInterval");
              sbHeader.AppendLine(";");
              string header = sbHeader.ToString();
              File.AppendAllText(path, header);
            }

            var sb = new System.Text.StringBuilder();
            sb.Append(now.ToString("yyyyMMdd_HHmmss"));
            sb.Append(";");
            sb.Append(result.IntervalStart.ToString("yyyyMMdd"));
            sb.Append(";");
            sb.Append(result.IntervalEnd.ToString("yyyyMMdd"));
            sb.Append(";");
            sb.Append(result.DocumentsUsedInInterval);
            sb.Append(";");
            sb.Append(result.AllDocumentsConsumed);
            sb.Append(";");
            sb.Append(result.MaxTotalDocuments);
            sb.Append(";");
            sb.Append(result.PossibleOverusageDetected);
            sb.Append(";");
            sb.Append(result.DocumentsRemainingInInterval);
            sb.AppendLine(";");
            string data = sb.ToString();
            File.AppendAllText(path, data);
          }
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
      }
      // Runs after failures too, so a failed write still delays the next attempt by a full
      // interval.
      _lastWrite = now;
    }
  }
}

/*
 * Creates performance loggers by name and can keep them in a static cache shared by every factory
 * instance, so cached loggers can be written out together later. SaveAllToDisk writes each cached
 * logger to a CSV file in the debugging folder, opens that folder, and empties the cache by
 * default.
 */
using System.Collections.Generic;
using System.IO;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Extensions;

namespace valreza.CaptureThis.Common.Tools
{
  public class PerformanceLoggerFactory
  {
    /// <summary>
    /// Static, so Clear or SaveAllToDisk called on one factory also affects loggers cached through
    /// any other factory.
    /// </summary>
    private static readonly Dictionary<string, IPerformanceLogger> _data = new Dictionary<string, IPerformanceLogger>();

    public IPerformanceLogger Create(string name)
    {
      return Create(name, false);
    }
    public IPerformanceLogger Create(string name, bool useCache)
    {
      PerformanceLogger performanceLogger;
      if (useCache)
      {
        // A cached logger of this name is returned as it is, even if it already holds entries.
        if (_data.TryGetValue(name, out var storedLogger))
        {
          return storedLogger;
        }
      }

      performanceLogger = new PerformanceLogger(name, true);
      if (useCache)
      {
        _data[name] = performanceLogger;
      }
      return performanceLogger;
    }

    public PerformanceLoggerFactory Clear()
    {
      _data.Clear();
      return this;
    }

    public PerformanceLoggerFactory SaveAllToDisk(bool andClear = true)
    {
      var targetPath = DebugTools.GetDebuggingPath(true);
      // The timestamp comes from application startup rather than from the save time, so every file
      // of one run carries the same suffix, giving names of the form Name_<startup time>.csv.
      var timeStamp = StartupLog.ApplicationStartup.ToStringByDefaultLogFormat();
      foreach (var performanceLogger in _data.Values)
      {
        SaveToDisk(performanceLogger, timeStamp, targetPath);
      }
      ExplorerController.OpenAndRememberExplorer(targetPath);
      if(andClear)
        Clear();
      return this;
    }

    public PerformanceLoggerFactory SaveToDisk(IPerformanceLogger performanceLogger)
    {
      var targetPath = DebugTools.GetDebuggingPath(true);
      var timeStamp = StartupLog.ApplicationStartup.ToStringByDefaultLogFormat();
      SaveToDisk(performanceLogger, timeStamp, targetPath);
      return this;
    }

    public PerformanceLoggerFactory SaveToDisk(IPerformanceLogger performanceLogger, string timeStamp, string targetPath)
    {
      var fileName = performanceLogger.Name + "_" + timeStamp + ".csv";
      var saveFileName = Path.Combine(targetPath, fileName);
      performanceLogger.SaveToDisk( saveFileName, true);
      DebugCTTools.WriteLine4Debug("Saved " + performanceLogger.Name + " to " + saveFileName, true);
      return this;
    }


  }
}

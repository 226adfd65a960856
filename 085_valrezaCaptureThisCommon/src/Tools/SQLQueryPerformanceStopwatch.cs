/*
 * Times a database query from construction to Dispose and logs a calling method's name, the
 * elapsed milliseconds and the query text: as a warning when above the threshold, otherwise at
 * debug level.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using valreza.AF.Common.Logging;

namespace valreza.CaptureThis.Common.Tools
{
  //https://msdn.microsoft.com/en-us/library/x7e7xz23(v=vs.110).aspx
  public class SQLQueryPerformanceStopwatch : IDisposable
  {
    private readonly string _query;
    private readonly ILog _log;
    private readonly int _thresholdInMs;
    private readonly string _stackTrace;

    /// <summary>
    /// It's from the DbSqlAccessLogger of valreza.Data
    /// </summary>
    /// <param name="query"></param>
    /// <param name="log"></param>
    /// <param name="thresholdInMs"></param>
    public SQLQueryPerformanceStopwatch( string query, ILog log, int thresholdInMs )
    {
      _query = query;
      _log = log;
      _thresholdInMs = thresholdInMs;

      _stopwatch.Start();
      var trace = new StackTrace();
      var stackFrames = trace.GetFrames();

      // Frame 0 is this constructor and frame 1 the method that created it, so index 2 names that
      // method's caller.
      var stackFrame = stackFrames[2];
      MethodBase methodBase = stackFrame.GetMethod();
      _stackTrace = methodBase.Name;
    }

    /// <summary>
    /// Field initializers run before the constructor body, so this stopwatch already exists when
    /// the constructor starts it.
    /// </summary>
    private readonly Stopwatch _stopwatch = new Stopwatch();

    public TimeSpan Elapsed
    {
      get
      {
        return _stopwatch.Elapsed;
      }
    }

    public void Dispose()
    {
      _stopwatch.Stop();
      long elapsedMilliseconds = _stopwatch.ElapsedMilliseconds;
      // Strictly greater: with a 500 ms threshold, 500 ms logs at debug level and 501 ms warns.
      if ( elapsedMilliseconds > _thresholdInMs )
      {
        _log.Warn( $"{_stackTrace}={elapsedMilliseconds}ms for: '{_query}'" );
      }
      else
      {
        _log.Debug( $"{_stackTrace}={elapsedMilliseconds}ms for: '{_query}'" );
      }
    }
  }
}

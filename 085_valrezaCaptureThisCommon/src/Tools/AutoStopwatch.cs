/*
 * Times a code region from construction to Dispose and appends a Start row and a Stop row, the
 * Stop row with elapsed milliseconds, to a semicolon-separated file named by the static FileName.
 * Each instance takes a sequence number from a shared counter and records a calling method's name
 * once, at construction. A null or whitespace FileName turns file output off for every instance,
 * and write errors are logged instead of thrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using valreza.AF.Common.Logging;

namespace valreza.CaptureThis.Common.Tools
{
  public class AutoStopwatch : IDisposable
  {
    /// <summary>
    /// Counter ceiling: once _globalIndex passes 10,000,000 it restarts at 0, so issued numbers run
    /// from 0 to 10,000,000.
    /// </summary>
    private const int maxIndex = 10000000;
    private static readonly ILog _log = LogManager.GetLogger( typeof( AutoStopwatch ) );
    private static volatile int _globalIndex;
    /// <summary>
    /// Shared by all instances so the header check and the appends from different threads don't
    /// interleave in the file.
    /// </summary>
    private static readonly object _lock = new object();
    private readonly string _context;
    private readonly string _stackTrace;
    private readonly Stopwatch _stopwatch = new Stopwatch();
    private readonly int _currentIndex;

    public static string FileName { get; set; }

    internal AutoStopwatch( string context = "-" )
    {
      if ( _globalIndex > maxIndex  )
      {
        _globalIndex = 0;
      }
      _currentIndex = _globalIndex++;

      _context = context;

      _stopwatch.Start();
      var trace = new StackTrace();
      var stackFrames = trace.GetFrames();

      // Frame 0 is this constructor and frame 1 its direct caller, so when created through
      // AutoStopwatchFactory.Create, index 2 names the method that asked for the stopwatch.
      var stackFrame = stackFrames[2];
      MethodBase methodBase = stackFrame.GetMethod();
      _stackTrace = methodBase.Name;

      WriteLogFile( "N/A", "Start" );
    }

    public void Dispose()
    {
      _stopwatch.Stop();
      long elapsedMilliseconds = _stopwatch.ElapsedMilliseconds;
      WriteLogFile( elapsedMilliseconds + "ms", "Stop" );
    }

    private void WriteLogFile( string elapsedMilliseconds, string startStop )
    {
      try
      {
        var fileName = FileName;
        if ( !string.IsNullOrWhiteSpace( fileName ) )
        {
          if ( SubDirectoryTools.IsDirectory( fileName ) )
          {
            // log file is Directory and not a File..
            return;
          }

          lock ( _lock )
          {
            if ( File.Exists( fileName ) == false )
            {
              // The header row is written only when the file doesn't exist yet, inside the lock so
              // two first writers can't both add it.
              File.AppendAllText( fileName, string.Format( "\"{0}\";\"{1}\";\"{2}\";\"{3}\";\"{4}\";\"{5}\";\"{6}\"", "#", "Date", "ThreadId", "Function", "Context", "Type", "Time" ) + Environment.NewLine );
            }
            var nowString = DateTime.Now.ToString( "yyyy.MM.dd HH:mm:ss.fff" );
            var line = string.Format( "\"{0}\";\"{1}\";\"{2}\";\"{3}\";\"{4}\";\"{5}\";\"{6}\"", _currentIndex, nowString, Thread.CurrentThread.ManagedThreadId, this._stackTrace, this._context, startStop, elapsedMilliseconds );
            File.AppendAllText( fileName, line + Environment.NewLine );
            if ( Environment.UserInteractive )
            {
              Console.WriteLine( line );
            }
          }
        }
      }
      catch ( Exception ex )
      {
        _log.Error( ex );
      }
    }
  }
}

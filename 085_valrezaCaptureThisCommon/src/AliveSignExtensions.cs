/*
 * RunTimer starts a System.Timers.Timer that raises Elapsed every 60 seconds. Each tick calls
 * WriteAliveSign, which logs any exception it catches so that nothing escapes into the timer
 * thread.
 */
using System;
using System.Timers;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;

namespace valreza.CaptureThis.Common
{
  public static class AliveSignExtensions
  {
      private static readonly ILog _log = LogManager.GetLogger(typeof (AliveSignExtensions));

      static volatile object _lock = new object();

      public static void WriteAliveSign()
      {
          try
          {
          }
          catch (Exception ex)
          {
              _log.Error(ex);
          }
      }

      public static void RunTimer()
      {
          var aTimer = new Timer();
          aTimer.Elapsed += OnTimedEvent;
          aTimer.Interval = 60000;// every minute
          aTimer.Enabled = true;
      }

      private static void OnTimedEvent(object source, ElapsedEventArgs e)
      {
          // Elapsed can fire on several thread-pool threads at once, so the shared lock makes the
          // calls run one at a time.
          lock (_lock)
          {
              WriteAliveSign();
          }
      }
  }
}

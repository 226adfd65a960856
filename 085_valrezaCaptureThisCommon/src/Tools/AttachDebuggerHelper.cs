using System;
using System.Diagnostics;
using System.Threading;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;

namespace valreza.CaptureThis.Common.Tools
{
  public static class AttachDebuggerHelper
  {
    private static bool _hasBeenAttached;
    private static bool _breakWaitLoop;

    /// <summary>
    ///   On a developer PC waits up to 60 seconds for a debugger to be attached to the current process;
    ///   Ctrl+C ends the waiting early
    /// </summary>
    /// <param name="forceBreak">Waits again and breaks into the attached debugger</param>
    public static void AttachDebugger(bool forceBreak = false)
    {
      if (!DebugTools.IsDeveloperPC())
        return;
      // Without forceBreak the wait runs only until a debugger has once been attached; later calls
      // return at once.
      if (!forceBreak && _hasBeenAttached)
        return; // run once, because it could be used in all use cases

      if (!Debugger.IsAttached)
      {
        _breakWaitLoop = false;
        var log = LogManager.GetLogger(typeof(DebugCTTools));
        log.InfoFormat("Wait for attached Debugger");
        var processId = Process.GetCurrentProcess().Id;
        // The handler is added only for the wait loop and removed right after, so Ctrl+C behaves
        // normally outside it.
        Console.CancelKeyPress += Console_CancelKeyPress;
        // Counts down from 59 to 0, so the loop sleeps at most 60 times of one second each.
        for (var i = 59; i >= 0; i--)
        {
          if (Debugger.IsAttached || _breakWaitLoop)
          {
            break;
          }
          Console.WriteLine(string.Format("Wait for attached Debugger for Process:{0}! {1} Seconds left to attach!",
            processId, i));
          Console.Beep();
          Thread.Sleep(1000);
        }
        Console.CancelKeyPress -= Console_CancelKeyPress;
        if (!Debugger.IsAttached)
        {
          Console.Beep();
          Console.Beep();
          Console.Beep();
          log.ErrorFormat("Can not attach Debugger");
        }
      }
      if (Debugger.IsAttached)
      {
        _hasBeenAttached = true;
      }
      // Breaking needs a debugger, so a failed wait never breaks.
      if (forceBreak && Debugger.IsAttached)
      {
        DebugTools.BreakIfDebuggerIsAttached();
      }
    }

    private static void Console_CancelKeyPress(object sender, ConsoleCancelEventArgs e)
    {
      _breakWaitLoop = true;
      Console.WriteLine("Break Wait Loop");
      // Setting Cancel keeps the Ctrl+C from ending the process; it only flags the wait loop to end.
      e.Cancel = true;
    }
  }
}

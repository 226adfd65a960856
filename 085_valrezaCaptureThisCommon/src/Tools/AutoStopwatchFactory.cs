/*
 * Hands out started AutoStopwatch instances, whose constructor is internal to this assembly.
 */
namespace valreza.CaptureThis.Common.Tools
{
  public class AutoStopwatchFactory
  {
    public AutoStopwatch Create(string context = "-")
    {
      AutoStopwatch stopwatch = new AutoStopwatch( context );
      return stopwatch;
    }
  }
}

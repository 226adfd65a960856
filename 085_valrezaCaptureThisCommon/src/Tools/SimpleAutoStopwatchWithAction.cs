/*
 * Runs an action inside the constructor after the base constructor has started timing, so the
 * measured time covers the action. The optional callback receives the context and elapsed
 * milliseconds before Dispose stops the stopwatch and logs. An exception from the action leaves no
 * instance to dispose.
 */
using System;

namespace valreza.CaptureThis.Common.Tools
{
    public class SimpleAutoStopwatchWithAction : SimpleAutoStopwatch
    {
        public delegate void MessageOnFinish(string message);
        public SimpleAutoStopwatchWithAction(Action actionToRun, string context = "-", MessageOnFinish messageOnFinish = null) : base(context)
        {
            actionToRun.Invoke();

            if (messageOnFinish != null)
                messageOnFinish(string.Format("{0} in {1}ms", Context, ElapsedMilliseconds));
        }

        public static void Measure(Action action, string context = "-", MessageOnFinish messageOnFinish = null)
        {
            new SimpleAutoStopwatchWithAction(action, context, messageOnFinish).Dispose();
        }
    }
}

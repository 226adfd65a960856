using System;
using System.Collections.Generic;
using System.Diagnostics;

using valreza.AF.Common.Logging;

namespace valreza.CaptureThis.Common.Tools
{
	/// <summary>
	/// Named stopwatches across the whole program (e.g. "Anmeldemaske laden" from Main until the login mask is shown).
	/// With the PERFORMANCECHECK argument each measured time is logged and written to the console.
	/// </summary>
	public static class GlobalPerformanceStopWatch
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(GlobalPerformanceStopWatch));
		private static readonly Dictionary<string, Stopwatch> _watches = new Dictionary<string, Stopwatch>();

		/// <summary>Starts (or restarts) the stopwatch of this name.</summary>
		public static void Start(string name)
		{
			lock (_watches)
			{
				_watches[name] = Stopwatch.StartNew();
			}
		}

		/// <summary>Stops the stopwatch of this name and returns its time; TimeSpan.Zero when it was not started.</summary>
		public static TimeSpan Stop(string name)
		{
			Stopwatch watch;
			lock (_watches)
			{
				if (!_watches.TryGetValue(name, out watch))
					return TimeSpan.Zero;
				_watches.Remove(name);
			}

			watch.Stop();
			if (DebugCTTools.IsPerformanceCheckActive)
			{
				string message = $"Performance: {name} {watch.Elapsed.TotalMilliseconds:0} ms";
				_log.Info(message);
				Console.WriteLine(message);
			}
			return watch.Elapsed;
		}
	}
}

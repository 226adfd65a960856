/*
 * Sleeps the calling thread for a random number of milliseconds, from the minimum inclusive to the
 * maximum exclusive, using bounds given per call or stored by Initialize. One shared Random,
 * seeded with the process id, is locked for each draw.
 */
namespace valreza.CaptureThis.Common.Tools
{
	using System;
	using System.Diagnostics;
	using System.Threading;

	public class RandomSleeper
	{
		private static readonly Random _randomSleepTimer;

		static RandomSleeper()
		{
			var processId = Process.GetCurrentProcess().Id;
			_randomSleepTimer = new Random(processId);
		}

		public static int MinMilliseconds { get; set; }

		public static int MaxMilliseconds { get; set; }

		public static void Initialize(int minMs, int maxMs)
		{
			MinMilliseconds = minMs;
			MaxMilliseconds = maxMs;
		}

		public static void Sleep()
		{
			Sleep(MinMilliseconds, MaxMilliseconds);
		}

		public static void Sleep(int minMs, int maxMs)
		{
			int sleepTime;
			lock (_randomSleepTimer)
			{
				sleepTime = _randomSleepTimer.Next(minMs, maxMs);
			}

			Thread.Sleep(sleepTime);
		}
	}
}

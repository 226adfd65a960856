/*
 * Keeps timestamped CPU readings in a FixedSizedQueue sized 60 and answers questions about a time
 * window, from now back secondsToAnalyse seconds. The timestamp is the local time at which
 * AddUsageOfCPU was called, not the time of the measurement. PrintData lists all held readings,
 * oldest first.
 */
namespace valreza.CaptureThis.Common.Tools
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	public class ProcessorUsageContainer
	{
		private readonly FixedSizedQueue<ProcessorUsage> _data = new FixedSizedQueue<ProcessorUsage>(60);

		public void AddUsageOfCPU(float usage)
		{
			var processorUsage = new ProcessorUsage(usage);
			_data.Enqueue(processorUsage);
		}

		public int Count => _data.Count();

		public bool HasEnoughtResults(int secondsToAnalyse)
		{
			var fromDateTime = DateTime.Now.AddSeconds(secondsToAnalyse * -1);

			// The window counts only when at least one reading is at or before its start, which
			// shows that the data reaches back far enough.
			if (!_data.Any(x => x.DateTime <= fromDateTime))
			{
				return false;
			}

			// For example, secondsToAnalyse 30 requires one reading that is at least 30 s old plus
			// three or more newer readings.
			List<ProcessorUsage> usages = _data.Where(x => x.DateTime > fromDateTime).ToList();

			if (!usages.Any())
			{
				return false;
			}

			if (usages.Count < 3)
			{
				return false;
			}

			return true;
		}

		public float? GetAverageSince(int secondsToAnalyse)
		{
			var fromDateTime = DateTime.Now.AddSeconds(secondsToAnalyse * -1);

			List<ProcessorUsage> usages = _data.Where(x => x.DateTime > fromDateTime).ToList();

			// Returns null rather than 0 when no reading falls inside the window.
			if (!usages.Any())
			{
				return null;
			}

			return usages.Average(x => x.PercentUsage);
		}

		public override string ToString()
		{
			return PrintData();
		}

		public string PrintData()
		{
			if (!_data.Any())
			{
				return "Empty";
			}

			var b = new StringBuilder();
			var ordered = _data.OrderBy(x => x.DateTime).ToList();

			foreach (ProcessorUsage processorUsage in ordered)
			{
				b.AppendLine(processorUsage.ToString());
			}

			return b.ToString();
		}

		private class ProcessorUsage
		{
			private readonly DateTime _dateTime;
			private readonly float _percentUsage;

			public ProcessorUsage(float percentUsage)
			{
				this._percentUsage = percentUsage;
				_dateTime = DateTime.Now;
			}

			public float PercentUsage => _percentUsage;

			public DateTime DateTime => this._dateTime;

			public override string ToString()
			{
				return string.Format("{0:T} {1:0.00}%", DateTime, PercentUsage);
			}
		}
	}
}

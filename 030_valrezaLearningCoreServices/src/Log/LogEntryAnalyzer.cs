/*
 * Builds a plain-text timing report from log entries. It keeps only entries from the "Erkennung"
 * station, then only those with the highest revision, and reports the span between their earliest
 * and latest timestamps, in total and per page. It then walks the entries in time order and lists,
 * numbered, each neighbouring pair whose gap is three seconds or more, before repeating the
 * per-page summary. An empty string comes back when no entry matches the station.
 */
using valreza.AF.Common.Tools;
using valreza.Learning.Domain.Entities.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace valreza.Learning.Core.Services.Log
{
	public static class LogEntryAnalyzer
	{
		public static string AnalyzeLogEntries(List<LogEntry> logEntries, int documentPageCount = 1)
		{
			string station = "Erkennung";
			logEntries = (from x in logEntries
						  where x.Stationname == station
						  select x).ToList();
			if (!logEntries.Any())
			{
				return string.Empty;
			}
			// Different runs are told apart by revision, so only the latest revision's entries
			// feed the timings below.
			int maxRevision = logEntries.Max((LogEntry x) => x.Revision);
			logEntries = (from x in logEntries
						  where x.Revision == maxRevision
						  select x).ToList();
			if (!logEntries.Any())
			{
				return string.Empty;
			}
			DateTime minTimestamp = logEntries.Min((LogEntry x) => x.TimeStamp);
			DateTime maxTimestamp = logEntries.Max((LogEntry x) => x.TimeStamp);
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("### Timeanalyze: ###");
			TimeSpan duration = maxTimestamp - minTimestamp;
			// This is double division, so a page count of 0 gives Infinity, or NaN when the
			// duration is also zero, instead of throwing; for example, 90 seconds over 3 pages
			// gives 30.
			double secondsPerPage = duration.TotalSeconds / (double)documentPageCount;
			sb.AppendLine($"Revision: {maxRevision} from {station}");
			sb.AppendLine($"Min: {minTimestamp} Max: {maxTimestamp}");
			sb.AppendLine($"Time per Page       : {secondsPerPage} in Seconds");
			if (documentPageCount > 1)
			{
				sb.AppendLine($"Time for Document   : {duration.TotalSeconds} in Seconds");
			}
			sb.AppendLine();
			logEntries = logEntries.OrderBy((LogEntry x) => x.TimeStamp).ToList();
			LogEntry previousLogEntry = logEntries.FirstOrDefault();
			if (previousLogEntry != null)
			{
				sb.AppendLine($"First: '{previousLogEntry.TimeStamp:HH:mm:ss}' '{previousLogEntry.Message}'");
				sb.AppendLine();
				int itemCount = 1;
				// The loop starts at index 0, so the first pass compares the first entry with
				// itself; that gap of zero is never reported, and itemCount numbers only the
				// reported gaps, starting at 1.
				for (int i = 0; i < logEntries.Count; i++)
				{
					LogEntry logEntry = logEntries[i];
					TimeSpan takes = logEntry.TimeStamp - previousLogEntry.TimeStamp;
					// Gaps of exactly 3.0 seconds are reported too; for example, 12:00:01 to
					// 12:00:05 is 4 seconds and produces one block, while 12:00:05 to 12:00:07 is
					// skipped.
					if (!(takes.TotalSeconds < 3.0))
					{
						sb.AppendLine($"#{itemCount} Check action takes: {takes.ConvertToHumanReadableTimeDuration()}");
						sb.AppendLine($"  >  '{previousLogEntry.TimeStamp:HH:mm:ss}' '{previousLogEntry.Message}'");
						sb.AppendLine($"  >  '{logEntry.TimeStamp:HH:mm:ss}' '{logEntry.Message}'");
						sb.AppendLine();
						itemCount++;
					}
					previousLogEntry = logEntry;
				}
				sb.AppendLine($"Last: '{previousLogEntry.TimeStamp:HH:mm:ss}' '{previousLogEntry.Message}'");
				sb.AppendLine();
			}
			sb.AppendLine($"Time per Page       : {secondsPerPage} in Seconds");
			if (documentPageCount > 1)
			{
				sb.AppendLine($"Time for Document   : {duration.TotalSeconds} in Seconds");
			}
			return sb.ToString();
		}
	}
}

/*
 * Collects wall-clock timings keyed by a trimmed context string and writes them out as a
 * semicolon-separated file. Both public methods carry Conditional("DEBUG"), so calls to them exist
 * only in DEBUG builds, and even there they do nothing unless IsActive is set. The first
 * WritePerformanceLog call for a context records its start, and every later call for it overwrites
 * the stop and prints the entry to the console. WriteToFile replaces any existing file and, by
 * default, clears the collected entries afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace valreza.Jalretor.WebServiceClients.CommonDataExchange
{
    public class PerfomanceLogger
    {
        /// <summary>
        /// Holds one entry per trimmed context; its start is set only by the first call for that
        /// context.
        /// </summary>
        private readonly Dictionary<string, PerfomanceObject> _data = new Dictionary<string, PerfomanceObject>();

        public bool IsActive { get; set; }

        
        [Conditional("DEBUG")]
        public void WriteToFile(string fileName, bool andReset = true)
        {
            if (!IsActive) return;

            // With no entries, no file is written and any existing file is left as it is.
            if (_data.Values.Any())
            {
                var sb = new StringBuilder();

                sb.AppendLine("Context;Start;Stop;TotalSeconds");
                foreach (var p in _data.Values)
                {
                    sb.AppendLine(
                        p.Context + ";" +
                        p.Start.TimeOfDay + ";" +
                        p.Stop.TimeOfDay + ";" +
                        p.UsedTime.TotalSeconds
                        );
                }

                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

                File.WriteAllText(fileName, sb.ToString());

                // The reset happens only when a file was written.
                if (andReset)
                {
                    _data.Clear();
                }
            }
        }

        [Conditional("DEBUG")]
        public void WritePerformanceLog(string context)
        {
            if (!IsActive) return;

            // Trimming makes "Load" and " Load " share one entry; a null context throws here.
            context = context.Trim();
            var isStart = false;
            if (!_data.ContainsKey(context))
            {
                _data[context] = new PerfomanceObject(context);
                isStart = true;
            }

            var perf = _data[context];

            if (isStart)
            {
                perf.Start = DateTime.Now;
            }
            else
            {
                perf.Stop = DateTime.Now;

                Console.WriteLine(perf);
            }
        }

        private class PerfomanceObject
        {
            private DateTime _start = DateTime.Now;
            /// <summary>
            /// Until a stop is recorded, UsedTime reads about 30 days, which marks an unfinished
            /// entry.
            /// </summary>
            private DateTime _stop = DateTime.Now.AddDays(30);

            public string Context { get; set; }

            public DateTime Start
            {
                get => _start;
                set => _start = value;
            }

            public DateTime Stop
            {
                get => _stop;
                set => _stop = value;
            }

            public TimeSpan UsedTime
            {
                get
                {
                    // For example, a start of 10:00:00 and a stop of 10:00:02.5 give
                    // 00:00:02.5000000, which the file shows as 2.5 TotalSeconds.
                    var time = Stop - Start;
                    return time;
                }
            }

            public PerfomanceObject(string context)
            {
                Context = context;
            }

            public override string ToString()
            {
                return $"{Context} -> {UsedTime}";
            }
        }
    }
}

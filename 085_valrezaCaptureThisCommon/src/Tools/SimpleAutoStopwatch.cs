/*
 * Times a block of code from construction until Dispose, which suits a using statement. The
 * constructor writes a start line through DebugCTTools and starts the stopwatch. Dispose stops it,
 * writes an end line with a readable duration and logs the context with the elapsed milliseconds
 * at Info level. The static Measure creates and disposes an instance at once, so it logs only a
 * near-zero time for the context.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using System;
using System.Diagnostics;

namespace valreza.CaptureThis.Common.Tools
{
    public class SimpleAutoStopwatch : IDisposable
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SimpleAutoStopwatch));

        public static void Measure(string context = "-")
        {
            new SimpleAutoStopwatch(context).Dispose();
        }

        private readonly Stopwatch _stopwatch = new Stopwatch();
        private readonly string _context = null;

        public SimpleAutoStopwatch(string context = "-")
        {
            this._context = context;

            DebugCTTools.WriteLine4Debug("Start " + this._context + " ...", true);
            this._stopwatch.Start();
        }

        public string Context
        {
            get { return _context; }
        }

        public long ElapsedMilliseconds
        {
            get { return this._stopwatch.ElapsedMilliseconds; }
        }  

        public void Dispose()
        {
            this._stopwatch.Stop();
            var elapsedMilliseconds = this._stopwatch.ElapsedMilliseconds;

            DebugCTTools.WriteLine4Debug("End " + this._context + " in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(this._stopwatch), true);
           
            _log.Info(string.Format("{0} in {1}ms",this._context, elapsedMilliseconds));
        }

        /// <summary>
        /// Can be called while timing runs; after Dispose the elapsed value stays at the stopped
        /// time.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Context: {0}, ElapsedMilliseconds: {1}", Context, ElapsedMilliseconds);
        }
    }
}

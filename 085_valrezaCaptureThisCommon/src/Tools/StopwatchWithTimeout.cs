/*
 * A Stopwatch that must be started like any other and lets a loop poll TimeoutReached. Once the
 * elapsed time strictly exceeds the limit, it throws a TimeoutException naming both values, such
 * as "5001ms > 5000ms", or returns true when throwEx is false.
 */
using System;
using System.Diagnostics;

namespace valreza.CaptureThis.Common.Tools
{
    public class StopwatchWithTimeout : Stopwatch
    {
        private readonly long _timeoutInMilliseconds;

        public StopwatchWithTimeout(long timeoutInMilliseconds)
        {
            this._timeoutInMilliseconds = timeoutInMilliseconds;
        }

        public bool TimeoutReached(bool throwEx = true)
        {
            if (this.ElapsedMilliseconds > this._timeoutInMilliseconds)
            {
                if (throwEx)
                {
                    string message = string.Format("{0}ms > {1}ms", this.ElapsedMilliseconds, this._timeoutInMilliseconds);
                    var ex = new TimeoutException(message);
                    
                    throw ex;
                }
                else return true;
            }
            else return false;
        }
    }
}

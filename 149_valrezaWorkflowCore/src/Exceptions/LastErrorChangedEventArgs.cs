/*
 * Event data carrying the new value of LastError, which is null when LastError is set to null.
 */
using System;

namespace valreza.Workflow.Core.Exceptions
{
    public class LastErrorChangedEventArgs : EventArgs
    {
        public LastErrorChangedEventArgs(Exception lastError)
        {
            LastError = lastError;
        }

        public Exception LastError { get; private set; }
    }
}

/*
 * Event data carrying the exception that occurred while processing, read through Error.
 */
using System;

namespace valreza.Workflow.Core.Exceptions
{
    public class ErrorProcessingEventArgs : EventArgs
    {
        public ErrorProcessingEventArgs(Exception error)
        {
            Error = error;
        }

        public Exception Error { get; private set; }
    }
}

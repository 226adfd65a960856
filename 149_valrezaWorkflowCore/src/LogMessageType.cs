/*
 * Severity levels for log messages; Info is the zero default.
 */
using System;

namespace valreza.Workflow.Core
{


    [Flags]
    public enum LogMessageType
    {
        Info = 0,
        Warning = 1,
        Error = 2,
        Critical = 3,
        Debug = 4,
    }
}

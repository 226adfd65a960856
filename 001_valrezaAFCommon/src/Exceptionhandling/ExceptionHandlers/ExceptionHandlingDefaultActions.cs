namespace valreza.AF.Common.Exceptionhandling.ExceptionHandlers
{
    /// <summary>
    /// The ExceptionHandlingDefaultActions defines what happens when an error occurs.
    /// </summary>
    public enum ExceptionHandlingDefaultActions
    {
        /// <summary>
        /// Prints the exception and information about the originating system to a log file and raises a new exception. This action should be applied to critical exceptions.
        /// </summary>
        LogAndQuit = 1,

        /// <summary>
        /// Prints the exception and information about the originating system to a log file and notifies the user with a message.
        /// </summary>
        LogAndNotify = 2,

        /// <summary>
        /// Prints the exception and information about the originating system to a log file and resumes client execution.
        /// </summary>
        LogAndContinue = 3,

        // Names used by the callers of the exception classes; the first ones stand for the actions above.
        LogAndThrow = LogAndQuit,
        LogAndShowErrorMessage = LogAndNotify,
        ExceptionLogAndMessage = LogAndNotify,
        Log = LogAndContinue,
        Warning = 4,
        Trace = 5,
        LogToDb = 6,
        Cancel = 7,
        AbortProcessing = 8,
        Rethrow = 9,
        ThrowOriginal = 10,
        ThrowExceptionWithTranslation = 11,
        ThowCTScriptErrorAndStopAfterScriptExecution = 12,
        NoWriteAndDontThrow = 13,
        EnableLogExceptionForEventLog = 14,
        ExceptionType = 15,
    }
}

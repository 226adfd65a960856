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
    }
}

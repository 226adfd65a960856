using System;

namespace valreza.AF.Common.Exceptionhandling.ExceptionHandlers
{
    /// <summary>
    /// Enables all exceptions to be processed by the exception handling framework
    /// </summary>
    public interface IExceptionHandler
    {
        ///<summary>
        ///Handles the given exception.
        ///</summary>
        ///<param name="ex">the exception.</param>
        void HandleException(Exception ex);

        /// <summary>
        ///Handles the given exception with the specified message.
        ///</summary>
        ///<param name="message">the message.</param>
        ///<param name="ex">the exception.</param>
        void HandleException(string message, Exception ex);
    }
}

using System;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;

namespace valreza.AF.Common.Exceptionhandling.Exceptions
{
    /// <summary>
    /// A data connection that a script object needs is not configured or cannot be reached.
    /// </summary>
    public class DataConnectionException : ExceptionBase
    {
        public DataConnectionException(string message)
            : base(message)
        {
        }

        public DataConnectionException(string message, Exception inner, ExceptionHandlingDefaultActions defaultAction)
            : base(message, inner, defaultAction)
        {
        }
    }
}

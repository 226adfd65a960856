/*
 * Exception type for script processing errors. It adds no members and passes message, inner
 * exception and default action, all required, to ExceptionBase.
 */
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using System;

namespace valreza.Recognition.Exceptions
{
    public class ProcessScriptException : ExceptionBase
    {

        public ProcessScriptException(string message, Exception inner, ExceptionHandlingDefaultActions defaultAction)
            : base(message, inner, defaultAction)
        {

        }
    }
}

/*
 * Exception for script initialization failures that forwards everything to ExceptionBase. By
 * default it has no inner exception and uses ThowCTScriptErrorAndStopAfterScriptExecution as the
 * default action.
 */
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using System;

namespace valreza.Recognition.Exceptions
{
    public class InitializeScriptException : ExceptionBase
    {

        public InitializeScriptException(string message, Exception inner = null, ExceptionHandlingDefaultActions defaultAction = ExceptionHandlingDefaultActions.ThowCTScriptErrorAndStopAfterScriptExecution)
            : base(message, inner, defaultAction)
        {

        }
    }
}

/*
 * ExceptionBase subtype for aborted train loading. Its only constructor needs a message, an inner
 * exception and a default handling action together.
 */
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using System;

namespace valreza.CaptureThis.Common.Exceptions
{
    public class TrainLoadingAbortedException : ExceptionBase
    {
        public TrainLoadingAbortedException(string message, Exception inner, ExceptionHandlingDefaultActions defaultAction) : base(message, inner, defaultAction) { }
    }
}

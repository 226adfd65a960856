/*
 * ExceptionBase subtype named NoFilesToTrainExceptions. Its single constructor needs a message, an
 * inner exception and a default handling action together.
 */
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using System;

namespace valreza.CaptureThis.Common.Exceptions
{
    public class NoFilesToTrainExceptions : ExceptionBase
    {
        public NoFilesToTrainExceptions(string message, Exception inner, ExceptionHandlingDefaultActions defaultAction) : base(message, inner, defaultAction) { }
    }
}

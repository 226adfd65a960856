/*
 * ExceptionBase subtype named ArchiveLinNotDefinedException. One constructor takes just a message;
 * the other also passes an inner exception and a default handling action to the base.
 */
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using System;

namespace valreza.CaptureThis.Common.Exceptions
{
    public class ArchiveLinNotDefinedException : ExceptionBase
    {
        public ArchiveLinNotDefinedException(string message) : base(message) { }
        public ArchiveLinNotDefinedException(string message, Exception inner, ExceptionHandlingDefaultActions defaultAction) : base(message, inner, defaultAction) { }
    }
}

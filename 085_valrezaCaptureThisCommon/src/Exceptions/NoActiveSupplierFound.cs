/*
 * ExceptionBase subtype named NoActiveSupplierFound. It has no message-only constructor: both
 * constructors need an inner exception, and one also takes a default handling action.
 */
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using System;

namespace valreza.CaptureThis.Common.Exceptions
{
    public class NoActiveSupplierFound : ExceptionBase
    {
        public NoActiveSupplierFound(string message, Exception inner) : base(message, inner) { }
        public NoActiveSupplierFound(string message, Exception inner, ExceptionHandlingDefaultActions defaultAction) : base(message, inner, defaultAction) { }
    }
}

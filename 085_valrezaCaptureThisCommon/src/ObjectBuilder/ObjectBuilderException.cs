using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using System;

namespace valreza.CaptureThis.Common.ObjectBuilder
{
    /// <summary>
    /// Raised when the ObjectBuilderBaseFactory cannot create a type, an object or its properties.
    /// </summary>
    public class ObjectBuilderException : ExceptionBase
    {
        public ObjectBuilderException(string message, Exception inner, ExceptionHandlingDefaultActions defaultAction) : base(message, inner, defaultAction) { }
    }
}

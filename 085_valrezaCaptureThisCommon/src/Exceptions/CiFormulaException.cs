/*
 * ExceptionBase subtype named CiFormulaException. It has a message-only constructor and one that
 * also forwards an inner exception and a default handling action.
 */
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using System;

namespace valreza.CaptureThis.Common.Exceptions
{
    public class CiFormulaException : ExceptionBase
    {
        public CiFormulaException(string message) : base(message) { }

        public CiFormulaException(string message, Exception inner, ExceptionHandlingDefaultActions defaultAction) : base(message, inner, defaultAction) { }
    }
}

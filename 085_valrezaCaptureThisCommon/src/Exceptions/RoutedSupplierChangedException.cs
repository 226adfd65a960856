/*
 * ExceptionBase subtype for a routed supplier that has changed. It can be raised with a message
 * alone, or with an inner exception and a default handling action as well.
 */
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using System;

namespace valreza.CaptureThis.Common.Exceptions
{
    public class RoutedSupplierChangedException : ExceptionBase
    {
        public RoutedSupplierChangedException(string message) : base(message) { }
        public RoutedSupplierChangedException(string message, Exception inner, ExceptionHandlingDefaultActions defaultAction) : base(message, inner, defaultAction) { }
    }
}

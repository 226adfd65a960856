/*
 * ExceptionBase subtype for a missing archive link. It can be built from a message alone, or from
 * a message, an inner exception and a default handling action.
 */
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using System;

namespace valreza.CaptureThis.Common.Exceptions
{
    public class ArchiveLinkMissingException : ExceptionBase
    {
        public ArchiveLinkMissingException(string message) : base(message) { }
        public ArchiveLinkMissingException(string message, Exception inner, ExceptionHandlingDefaultActions defaultAction) : base(message, inner, defaultAction) { }
    }
}

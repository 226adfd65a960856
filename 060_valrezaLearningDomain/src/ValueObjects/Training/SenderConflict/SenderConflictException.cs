using System;
using System.Collections.Generic;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Exceptionhandling.Exceptions;

namespace valreza.Learning.Domain.ValueObjects.Training.SenderConflict
{
    /// <summary>
    /// Thrown when the keywords of a sender rule conflict with other rules or company data; carries
    /// the conflicts found.
    /// </summary>
    public class SenderConflictException : ExceptionBase
    {
        public SenderConflictException(string message, string detailedMessage, ExceptionHandlingDefaultActions defaultAction)
            : base(message, null, defaultAction)
        {
            DetailedMessage = detailedMessage;
            ConflictEntries = new List<SenderConflictInfo>();
        }

        public string DetailedMessage { get; private set; }

        public List<SenderConflictInfo> ConflictEntries { get; private set; }
    }
}

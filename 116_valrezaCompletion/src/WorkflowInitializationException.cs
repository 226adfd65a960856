using System;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Exceptionhandling.Exceptions;

namespace valreza.Completion
{
    /// <summary>
    /// The completion screen's workstation could not be initialized for its workflow station.
    /// </summary>
    public class WorkflowInitializationException : ExceptionBase
    {
        public WorkflowInitializationException(string message, Exception inner, ExceptionHandlingDefaultActions defaultAction)
            : base(message, inner, defaultAction)
        {
        }
    }
}

using System;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;

namespace valreza.AF.Common.Exceptionhandling.Exceptions
{
    /// <summary>
    /// Base of the project's own exceptions; carries the action a handler takes by default.
    /// </summary>
    public class ExceptionBase : Exception
    {
        public ExceptionBase(string message)
            : base(message)
        {
        }

        public ExceptionBase(string message, Exception inner)
            : base(message, inner)
        {
        }

        public ExceptionBase(string message, Exception inner, ExceptionHandlingDefaultActions defaultAction)
            : base(message, inner)
        {
            DefaultAction = defaultAction;
        }

        public ExceptionHandlingDefaultActions? DefaultAction { get; }
    }
}

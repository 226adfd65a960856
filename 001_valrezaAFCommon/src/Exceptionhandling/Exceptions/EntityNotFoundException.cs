using System;

namespace valreza.AF.Common.Exceptionhandling.Exceptions
{
    /// <summary>
    /// An entity that was asked for by its key is not stored; the message names it.
    /// </summary>
    public class EntityNotFoundException : Exception
    {
        public EntityNotFoundException(string message)
            : base(message)
        {
        }
    }
}

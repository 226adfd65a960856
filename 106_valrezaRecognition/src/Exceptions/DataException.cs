using System;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;

namespace valreza.AF.Common.Exceptionhandling.Exceptions
{
    /// <summary>
    /// The master data that a script data connection reads is missing (its data provider returned nothing).
    /// Kept in the recognition engine, its only user: in 001 the name would clash with System.Data.DataException
    /// in the parts that import both namespaces.
    /// </summary>
    public class DataException : ExceptionBase
    {
        public DataException(string message)
            : base(message)
        {
        }

        public DataException(string message, Exception inner, ExceptionHandlingDefaultActions defaultAction)
            : base(message, inner, defaultAction)
        {
        }
    }
}

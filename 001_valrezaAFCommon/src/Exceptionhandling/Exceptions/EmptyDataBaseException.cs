/*
 * Exception type offering the standard constructors: empty, message only, or message with a
 * wrapped inner exception.
 */
using System;

namespace valreza.AF.Common.Exceptionhandling.Exceptions
{
	public class EmptyDataBaseException : Exception
	{
		public EmptyDataBaseException() { }
		public EmptyDataBaseException(string message) : base(message) { }
		public EmptyDataBaseException(string message, Exception innerException) : base(message, innerException) { }
	}
}

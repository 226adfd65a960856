/*
 * Signals an invalid data-connection configuration. It carries a message and an optional inner
 * exception, and through the first constructor a default handling action that is passed on to
 * ExceptionBase.
 */
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using System;

namespace valreza.Core.Exceptionhandling.Exceptions
{
	public class DataConnectionWrongConfigurationException : ExceptionBase
	{
		public DataConnectionWrongConfigurationException(string message, Exception inner, ExceptionHandlingDefaultActions defaultAction) : base(message, inner, defaultAction)
		{
		}

		public DataConnectionWrongConfigurationException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}

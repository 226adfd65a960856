/*
 * Exception carrying an optional caption beside its message; the constructors that take a caption
 * chain to the message-only ones, then set Caption.
 */
using System;

namespace valreza.AF.Common.Exceptionhandling.Exceptions
{
	public class SimpleMessageException : Exception
	{
		private string caption;

		public SimpleMessageException(string message)
			: base(message)
		{
		}

		public SimpleMessageException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public SimpleMessageException(string caption, string message)
			: this(message)
		{
			Caption = caption;
		}

		public SimpleMessageException(string caption, string message, Exception innerException)
			: this(message, innerException)
		{
			Caption = caption;
		}

		public string Caption
		{
			// An unset or null caption reads as an empty string, never null.
			get { return (caption ?? string.Empty); }
			set { caption = value; }
		}


		public override string ToString()
		{
			// With no caption the result still starts with the separator, e.g. " : Disk full".
			return Caption + " : " + Message;
		}
	}
}

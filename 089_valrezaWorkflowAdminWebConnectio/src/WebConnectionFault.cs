using System;
using System.Runtime.Serialization;


namespace valreza.Workflow.Admin.WebConnection
{
	/// <summary>
	/// Data contract whose only serialized member is Message, which holds the text built by
	/// whichever constructor ran.
	/// </summary>
	[DataContract]
	public class WebConnectionFault
	{
		public WebConnectionFault(string message)
		{
			if (null == message)
				throw new ArgumentNullException("message");

			_report = message;
		}

		public WebConnectionFault(Exception innerException)
		{
			if (null == innerException)
				throw new ArgumentNullException("innerException");

			_report = innerException.Message;
		}

		public WebConnectionFault(string msg, Exception innerException)
		{
			// Only the exception is checked; a null msg becomes empty in concatenation, giving a
			// leading space.
			if (null == innerException)
				throw new ArgumentNullException("innerException");

			// For example, "Save failed" plus an inner "Timeout" yields "Save failed Timeout".
			_report = msg + " " + innerException.Message;
		}

		#region Public Properties
		[DataMember]
		public string Message
		{
			get { return _report; }
			set { _report = value; }
		}
		#endregion

		#region Private Declarations
		private string _report;
		#endregion
	}
}

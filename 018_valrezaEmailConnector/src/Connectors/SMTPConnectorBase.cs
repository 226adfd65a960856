using System;
using System.Text;

namespace valreza.EmailConnector.Connectors
{
	/// <summary>
	/// What the SMTP connectors share: the subject prefix that marks a clearing mail (such a mail is not
	/// sent again) and the error text that a clearing mail carries.
	/// </summary>
	public abstract class SMTPConnectorBase
	{
		public const string ClearingSubjectPrefix = "VALREZA CaptureThis! Import-Error:";

		protected static string FormatExForClearingMail(Exception reasonEx)
		{
			var sb = new StringBuilder();
			sb.AppendLine("Reason:");
			for (var ex = reasonEx; ex != null; ex = ex.InnerException)
			{
				sb.AppendLine(ex.GetType().Name + ": " + ex.Message);
			}
			return sb.ToString();
		}
	}
}

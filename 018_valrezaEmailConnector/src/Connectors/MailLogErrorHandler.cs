/*
 * Writes import errors to a per-day log file and can also mail the same text through the
 * IMailService resolved from the Ninject kernel. Mail goes out only when the caller asks for it
 * and DebugTools.IsValrezaPC() holds. Every failure inside is caught and logged, so logging never
 * interrupts the caller.
 */
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Mail;
using Ninject;
using System;
using System.IO;
using System.Net.Mail;

namespace valreza.EmailConnector.Connectors
{
	public class MailLogErrorHandler
    {
		private static readonly ILog _log = LogManager.GetLogger(typeof(MailLogErrorHandler));


	  public void Log(string mailDetails, Exception exception, bool sendMail = false)
		{
			try
			{
				var path = GetCurrentLogFile();
				_log.InfoFormat("Write Logfile to {0}", path);
				// Null-conditional access keeps a null exception from throwing; its message and
				// stack trace then become empty text.
				var message = $"ERR: {mailDetails} at {exception?.Message} ({exception?.StackTrace})";
				File.AppendAllText(path, message);
				if (sendMail && DebugTools.IsValrezaPC())
				{
					SendMail(message);
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}
		}

		public string GetCurrentLogFile()
		{
			var logPath = LogHelper.GetLogDirectory();

			// Uses the local date, so a new file named Emailimport_ plus yyyyMMdd starts at local
			// midnight.
			var dtString = DateTime.Now.ToString("yyyyMMdd");
			var errorLogFile = "Emailimport_" + dtString + ".log";
			var path = Path.Combine(logPath, errorLogFile);
			return path;
		}

		private void SendMail(string message)
		{
			if (string.IsNullOrWhiteSpace(message))
			{
				_log.Error("No Mail Text set!");
				return;
			}
			try
			{
				// The service is resolved on each call rather than held in a field; a resolution
				// or send failure is only logged.
				var mailSvc = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IMailService>();
				const string mailSubject = "ERROR in E-Mail Import";
				mailSvc.SendMail(mailSubject, MailCategory.Enduser, message, true, MailPriority.Normal);
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}
		}

	}
}

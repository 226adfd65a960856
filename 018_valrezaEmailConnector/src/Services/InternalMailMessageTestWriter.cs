using valreza.AF.Common.Logging;

namespace valreza.EmailConnector.Services
{
	/// <summary>
	/// Writes what a connection test read from the mailbox to the log; nothing in the mailbox is changed.
	/// </summary>
	public static class InternalMailMessageTestWriter
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(InternalMailMessageTestWriter));

		public static void Write(InternalMailMessage mail)
		{
			if (mail == null) return;
			_log.InfoFormat("Test read: {0} to {1}", mail, string.Join(";", mail.Recipients));
			foreach (var attachment in mail.Attachments)
			{
				_log.InfoFormat("  Attachment '{0}' ({1}, {2} bytes)", attachment.Name, attachment.Type, attachment.Attachment?.Length ?? 0);
			}
		}
	}
}

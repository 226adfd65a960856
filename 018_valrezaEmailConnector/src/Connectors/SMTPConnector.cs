/*
 * Copies subject, date, sender, To recipients and body of an AE.Net.Mail message into a new
 * MimeMessage and sends it through MailkitSMTPConnector. Attachments and Cc are not carried over.
 */
using System;
using System.Linq;
using AE.Net.Mail;
using MimeKit;
using valreza.Learning.Domain.Entities.Email;

namespace valreza.EmailConnector.Connectors
{
	/// <summary>
	/// Clearing mails for the AE.Net.Mail IMAP connector: the mail that AE.Net.Mail read is handed on to
	/// MailKit's SMTP client through MailkitSMTPConnector.
	/// </summary>
	public class SMTPConnector : SMTPConnectorBase
	{
		private readonly MailkitSMTPConnector _mailkitSMTPConnector;

		public SMTPConnector(ISMTPConfiguration config)
		{
			_mailkitSMTPConnector = new MailkitSMTPConnector(config);
		}

		public bool SendClearingMail(MailMessage mailMessage, string clearingEmailaddress, Exception reasonEx = null)
		{
			if (mailMessage == null) throw new ArgumentNullException(nameof(mailMessage));
			var mimeMessage = new MimeMessage { Subject = mailMessage.Subject ?? string.Empty, Date = mailMessage.Date };
			// Sender takes precedence over From; with neither, no Sender is set.
			var sender = mailMessage.Sender ?? mailMessage.From;
			if (sender != null)
			{
				mimeMessage.Sender = new MailboxAddress(sender.DisplayName ?? string.Empty, sender.Address);
			}
			mimeMessage.To.AddRange(mailMessage.To.Select(x => new MailboxAddress(x.DisplayName ?? string.Empty, x.Address)));
			// The body is always sent as plain text; a null body becomes empty.
			mimeMessage.Body = new TextPart("plain") { Text = mailMessage.Body ?? string.Empty };
			// The result is whatever MailkitSMTPConnector reports for the send.
			return _mailkitSMTPConnector.SendClearingMail(mimeMessage, clearingEmailaddress, reasonEx);
		}
	}
}

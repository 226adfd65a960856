/*
 * Both methods copy subject, body, sender, sent date and a de-duplicated recipient list, then add
 * each attachment as name, content type and bytes. Only the MimeKit path also stores the whole
 * message as EML bytes.
 */
using System.Linq;
using AE.Net.Mail;
using MimeKit;
using valreza.EmailConnector.Services;

namespace valreza.EmailConnector.Helper
{
	/// <summary>
	/// Turns a mail as a client library reads it (AE.Net.Mail, MimeKit) into the InternalMailMessage that
	/// SingleEmailProcessor takes.
	/// </summary>
	public static class InternalMailMessageFactory
	{
		public static InternalMailMessage CreateInternalMailMessage4MailMessage(MailMessage mailMessage)
		{
			// From takes precedence over Sender here, the reverse of SMTPConnector; with neither,
			// address and name are null.
			var internalMailMessage = new InternalMailMessage
			{
				Subject = mailMessage.Subject,
				Body = mailMessage.Body,
				FromAddress = (mailMessage.From ?? mailMessage.Sender)?.Address,
				FromName = (mailMessage.From ?? mailMessage.Sender)?.DisplayName,
				DateTimeSent = mailMessage.Date,
				Recipients = mailMessage.To.Concat(mailMessage.Bcc).Concat(mailMessage.Cc).Select(x => x.Address).Distinct().ToList()
			};
			// GetData supplies the attachment content as bytes.
			foreach (var attachment in mailMessage.Attachments)
			{
				internalMailMessage.Attachments.Add(new InternalAttachment { Name = attachment.Filename, Type = attachment.ContentType, Attachment = attachment.GetData() });
			}
			return internalMailMessage;
		}

		public static InternalMailMessage CreateInternalMailMessage4MimeMessage(MimeMessage mimeMessage)
		{
			// The first From mailbox, else Sender; with neither, address and name are null.
			var from = mimeMessage.From.Mailboxes.FirstOrDefault() ?? mimeMessage.Sender;
			var internalMailMessage = new InternalMailMessage
			{
				Subject = mimeMessage.Subject,
				Body = mimeMessage.TextBody ?? mimeMessage.HtmlBody,
				FromAddress = from?.Address,
				FromName = from?.Name,
				DateTimeSent = mimeMessage.Date.LocalDateTime,
				Recipients = mimeMessage.To.Mailboxes.Concat(mimeMessage.Bcc.Mailboxes).Concat(mimeMessage.Cc.Mailboxes).Select(x => x.Address).Distinct().ToList()
			};
			using (var stream = new System.IO.MemoryStream())
			{
				// The whole message, attachments included, is serialized into the EML bytes.
				mimeMessage.WriteTo(stream);
				internalMailMessage.EmlFileContent = stream.ToArray();
			}
			// OfType<MimePart> skips attached messages, which are not MimeParts, so a forwarded
			// mail sent as an attachment yields no InternalAttachment.
			foreach (var part in mimeMessage.Attachments.OfType<MimePart>())
			{
				using (var stream = new System.IO.MemoryStream())
				{
					// DecodeTo removes the transfer encoding, such as base64, so the stored bytes
					// are the file itself.
					part.Content.DecodeTo(stream);
					internalMailMessage.Attachments.Add(new InternalAttachment { Name = part.FileName, Type = part.ContentType?.MimeType, Attachment = stream.ToArray() });
				}
			}
			return internalMailMessage;
		}
	}
}

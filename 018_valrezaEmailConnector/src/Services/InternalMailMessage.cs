using System;
using System.Collections.Generic;

namespace valreza.EmailConnector.Services
{
	/// <summary>
	/// A fetched mail as every connector (IMAP, POP3, Exchange) hands it to SingleEmailProcessor.
	/// </summary>
	public class InternalMailMessage
	{
		public byte[] EmlFileContent { get; set; }

		public List<InternalAttachment> Attachments { get; } = new List<InternalAttachment>();

		public string Body { get; set; }

		public string Subject { get; set; }

		public string FromAddress { get; set; }

		public string FromName { get; set; }

		public List<string> Recipients { get; set; } = new List<string>();

		public DateTime DateTimeSent { get; set; }

		public override string ToString()
		{
			return $"'{Subject}' from '{FromAddress}' sent {DateTimeSent} ({Attachments.Count} attachments)";
		}
	}

	/// <summary>
	/// One file attached to an InternalMailMessage.
	/// </summary>
	public class InternalAttachment
	{
		public byte[] Attachment { get; set; }

		public string Name { get; set; }

		public string Type { get; set; }
	}
}

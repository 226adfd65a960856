// Stand-in for the AE.Net.Mail library (IMAP client and its mail message), which no registry serves here.
// Only the members that valreza.EmailConnector calls. The IMAP client does not connect: it refuses, so the
// connector selected by the appSetting ImapConnector=AE.Net.Mail ends in its error path; the default IMAP
// connector goes through MailKit.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Mail;
using AE.Net.Mail.Imap;

namespace AE.Net.Mail
{
	public enum AuthMethods { Login, CRAMMD5, SaslOAuth }

	[Flags]
	public enum Flags { None = 0, Seen = 1, Answered = 2, Flagged = 4, Deleted = 8, Draft = 16 }

	public enum MailPriority { Normal = 3, Low = 5, High = 1 }

	public class Attachment
	{
		public string Filename { get; set; }
		public string ContentType { get; set; }
		public byte[] Body { get; set; }
		public byte[] GetData() => Body;
	}

	public class MailMessage
	{
		public string Uid { get; set; }
		public MailAddress Sender { get; set; }
		public MailAddress From { get; set; }
		public Collection<MailAddress> To { get; } = new Collection<MailAddress>();
		public Collection<MailAddress> Cc { get; } = new Collection<MailAddress>();
		public Collection<MailAddress> Bcc { get; } = new Collection<MailAddress>();
		public DateTime Date { get; set; }
		public string Subject { get; set; }
		public string Body { get; set; }
		public MailPriority Importance { get; set; }
		public ICollection<Attachment> Attachments { get; } = new List<Attachment>();
	}

	public class MailFolder
	{
		public string Name { get; set; }
	}

	public class SearchCondition
	{
		public string Value { get; private set; }
		public static SearchCondition Seen() => new SearchCondition { Value = "SEEN" };
		public static SearchCondition Unseen() => new SearchCondition { Value = "UNSEEN" };
	}

	public class ImapClient : IDisposable
	{
		public ImapClient(string host, string username, string password, AuthMethods method, int port, bool secure, bool skipSslValidation)
		{
			throw new NotSupportedException("AE.Net.Mail is not on this machine: connect to " + host + ":" + port + " through MailKit (appSetting ImapConnector).");
		}

		/// <summary>
		/// IsConnected is always false here, while the library's client reports whether its
		/// connection is open.
		/// </summary>
		public bool IsConnected => false;
		public Mailbox SelectMailbox(string mailboxName) => throw new NotSupportedException();
		public Lazy<MailMessage>[] SearchMessages(SearchCondition criteria, bool headersOnly, bool setSeen) => throw new NotSupportedException();
		public void SetFlags(Flags flags, params MailMessage[] messages) => throw new NotSupportedException();
		public void MoveMessage(string uid, string folderName) => throw new NotSupportedException();
		public void Expunge() => throw new NotSupportedException();
		public Mailbox[] ListMailboxes(string reference, string pattern) => throw new NotSupportedException();
		public void CreateMailbox(string mailbox) => throw new NotSupportedException();
		/// <summary>
		/// Dispose does nothing here, while the library's client closes its connection.
		/// </summary>
		public void Dispose() { }
	}
}

namespace AE.Net.Mail.Imap
{
	public class Mailbox
	{
		public string Name { get; set; }
	}
}

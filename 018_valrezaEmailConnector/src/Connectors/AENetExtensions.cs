/*
 * Wraps an AE.Net.Mail IMAP client with mailbox helpers: existence is checked by listing every
 * mailbox and matching names exactly, and creation happens only when that check fails. Selection
 * first ensures the mailbox exists, so one call can create and then select.
 */
using System;
using System.Linq;
using AE.Net.Mail;
using AE.Net.Mail.Imap;

namespace valreza.EmailConnector.Connectors
{
	public static class AENetExtensions
	{
		public static bool ExistsMailBox(this ImapClient imapClient, string mailboxPath)
		{
			if (string.IsNullOrWhiteSpace(mailboxPath))
			{
				return false;
			}

			var mailboxes = imapClient.ListMailboxes(string.Empty, "*");
			return mailboxes.Any(x => string.Equals(x.Name, mailboxPath, StringComparison.InvariantCulture));
		}

		public static Mailbox SelectMailboxAndCreateIfNotExists(this ImapClient imapClient, string mailboxPath)
		{
			if (!string.IsNullOrWhiteSpace(mailboxPath))
			{
				CreateMailBoxIfNotExists(imapClient, mailboxPath);
			}
			// A blank path skips creation but is still passed to SelectMailbox.
			var mailbox = imapClient.SelectMailbox(mailboxPath);
			return mailbox;
		}

		public static void CreateMailBoxIfNotExists(this ImapClient imapClient, string mailboxPath)
		{
			if (!string.IsNullOrWhiteSpace(mailboxPath))
			{
				if (!ExistsMailBox(imapClient, mailboxPath))
				{
					imapClient.CreateMailbox(mailboxPath);
				}
			}
		}
	}
}

/*
 * Fetches mails from an IMAP folder through MailKit and hands each to SingleEmailProcessor, then
 * flags it Seen and moves it to the processed or the error folder. InitializeAsync must run first:
 * until it stores an ImapConfiguration, every public method throws OperationCanceledException.
 * Each public call opens its own connection through MailServiceConnector and disconnects at the
 * end, so no client is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using MimeKit;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.EmailConnector.Configuration;
using valreza.EmailConnector.Helper;
using valreza.EmailConnector.Services;
using valreza.Learning.Domain.Entities.Email;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.EmailConnector.Connectors
{
	/// <summary>
	/// The IMAP connector through MailKit (EmailConnectorFactory's default for an ImapConfiguration): the same
	/// steps as the AE.Net.Mail connector, and mails are sent through MailkitSMTPConnector.
	/// </summary>
	public class MimekitImapConnector : IEmailConnectorWithFolders
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(MimekitImapConnector));
		private ImapConfiguration _config;

		public Task InitializeAsync(IEmailConfiguration emailConfiguration)
		{
			if (emailConfiguration == null) throw new ArgumentNullException(nameof(emailConfiguration));
			// The as-cast leaves _config null for a configuration of another type. This call then
			// succeeds and later calls throw "Initialize first!".
			_config = emailConfiguration as ImapConfiguration;
			// Already completed; no asynchronous work happens.
			return Task.FromResult(0);
		}

		public ConnectionTestResult TestConnection()
		{
			if (_config == null) throw new OperationCanceledException("Initialize first!");
			try
			{
				string overview;
				using (var imapClient = CreateImapClient())
				{
					var inbox = OpenInbox(imapClient);
					// Gives a summary such as "INBOX: 12 mails, 3 unread". Any failure is returned
					// as a false result carrying the exception message instead of being thrown.
					overview = $"{inbox.FullName}: {inbox.Count} mails, {inbox.Search(SearchQuery.NotSeen).Count} unread";
					imapClient.Disconnect(true);
				}
				return new ConnectionTestResult(true, overview);
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				return new ConnectionTestResult(false, ex.Message);
			}
		}

		public bool DownloadEmails(string destinationDirectory, Profile profile, int clientId)
		{
			if (_config == null) throw new OperationCanceledException("Initialize first!");
			// With ProcessReadMails the Seen search would find handled mails again, so they must leave the inbox.
			if (_config.ProcessReadMails && string.IsNullOrWhiteSpace(_config.OutboxFolderForProcessed))
			{
				throw new OperationCanceledException("OutboxFolderForProcessed not defined!");
			}

			// Defaults to 5 when the profile has no value. Further mails wait for the next call.
			var maxItemsPerConnect = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EMAIL_IMPORT_MAX_ITEMS_PER_CONNECT, 5);
			bool hasError = false;
			using (var imapClient = CreateImapClient())
			{
				var inbox = OpenInbox(imapClient);
				var uids = inbox.Search(SearchQuery.NotSeen);
				// Read mails are handled only when no unread mail remains, and only with
				// ProcessReadMails.
				if (!uids.Any() && _config.ProcessReadMails)
				{
					uids = inbox.Search(SearchQuery.Seen);
				}

				foreach (var uid in uids.Take(maxItemsPerConnect))
				{
					// The download is outside the try, so a failed fetch ends the method with an
					// exception instead of counting in hasError.
					var mailMessage = inbox.GetMessage(uid);
					try
					{
						var internalMailMessage = InternalMailMessageFactory.CreateInternalMailMessage4MimeMessage(mailMessage);
						new SingleEmailProcessor().Process(internalMailMessage, destinationDirectory, profile, clientId, _config.BarcodeEmailGroupId);
						// Flagged Seen before the move, so with no processed folder configured the
						// mail stays in the folder but is not found by the unread search again.
						inbox.AddFlags(uid, MessageFlags.Seen, true);
						MoveTo(imapClient, inbox, uid, _config.OutboxFolderForProcessed);
					}
					catch (Exception ex)
					{
						_log.Error(ex);
						hasError = true;
						HandleEmailProcessingError(imapClient, inbox, uid, mailMessage, ex);
					}
				}
				imapClient.Disconnect(true);
			}
			// True only when every mail handled in this call succeeded; zero mails also gives
			// true.
			return !hasError;
		}

		public bool SendEmail(string senderName, List<string> receiverList, string headerText, string mailText, List<string> fullFileNames, bool isHtml)
		{
			if (_config == null) throw new OperationCanceledException("Initialize first!");
			return new MailkitSMTPConnector(_config).SendEmail(senderName, receiverList, headerText, mailText, fullFileNames, isHtml);
		}

		public IEnumerable<string> GetFolders()
		{
			if (_config == null) throw new OperationCanceledException("Initialize first!");
			// The empty entry sorts before every folder name and so stays first in the result.
			var result = new List<string> { string.Empty };
			using (var imapClient = CreateImapClient())
			{
				// Only folders of the first personal namespace are listed.
				result.AddRange(imapClient.GetFolders(imapClient.PersonalNamespaces[0]).Select(x => x.FullName));
				imapClient.Disconnect(true);
			}
			return result.OrderBy(x => x).ToList();
		}

		private void HandleEmailProcessingError(ImapClient imapClient, IMailFolder inbox, UniqueId uid, MimeMessage mailMessage, Exception ex)
		{
			try
			{
				// The check looks at ClearingEmailaddress, but the mail is sent to
				// ClearingReceivers.
				if (!string.IsNullOrWhiteSpace(_config.ClearingEmailaddress))
				{
					new MailkitSMTPConnector(_config).SendClearingMail(mailMessage, _config.ClearingReceivers.ToList(), ex);
				}
				// Failures here are logged as fatal and swallowed so the remaining mails are still
				// processed.
				inbox.AddFlags(uid, MessageFlags.Seen, true);
				MoveTo(imapClient, inbox, uid, _config.OutboxFolderForErrors);
			}
			catch (Exception eInException)
			{
				_log.Fatal(eInException);
			}
		}

		private static void MoveTo(ImapClient imapClient, IMailFolder inbox, UniqueId uid, string folderName)
		{
			// With no folder name the mail is left where it is.
			if (string.IsNullOrWhiteSpace(folderName)) return;
			inbox.MoveTo(uid, GetOrCreateFolder(imapClient, folderName));
		}

		private IMailFolder OpenInbox(ImapClient imapClient)
		{
			// An empty InboxFolderToObserve means the server's INBOX; a named folder is created if
			// it does not exist.
			var inbox = string.IsNullOrWhiteSpace(_config.InboxFolderToObserve) ? imapClient.Inbox : GetOrCreateFolder(imapClient, _config.InboxFolderToObserve);
			// Read-write access is needed for AddFlags and MoveTo.
			inbox.Open(FolderAccess.ReadWrite);
			return inbox;
		}

		private static IMailFolder GetOrCreateFolder(ImapClient imapClient, string folderName)
		{
			try
			{
				return imapClient.GetFolder(folderName);
			}
			catch (FolderNotFoundException)
			{
				// A missing folder is created under the root of the first personal namespace as a
				// folder that can hold messages.
				return imapClient.GetFolder(imapClient.PersonalNamespaces[0]).Create(folderName, true);
			}
		}

		private ImapClient CreateImapClient()
		{
			var imapClient = new ImapClient();
			// The caller owns the connected client and disposes it.
			new MailServiceConnector().Connect(imapClient, _config.ImapHost, _config.ImapPort, _config.ImapWithSSL, _config.Username, _config.Password, _config.AdditionalConfig);
			return imapClient;
		}
	}
}

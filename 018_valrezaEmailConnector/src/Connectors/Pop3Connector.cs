/*
 * Fetches mails from a POP3 mailbox through MailKit and passes each to SingleEmailProcessor. Like
 * the IMAP connector, it needs InitializeAsync with a Pop3Configuration first, and each public
 * call opens and closes its own session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MailKit.Net.Pop3;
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
	/// The POP3 connector through MailKit. POP3 has no folders and no read flag: a processed mail is deleted
	/// from the server; a failed one is deleted only once its clearing mail went out, else it is tried again.
	/// </summary>
	public class Pop3Connector : IEmailConnector
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(Pop3Connector));
		private Pop3Configuration _config;

		public Task InitializeAsync(IEmailConfiguration emailConfiguration)
		{
			if (emailConfiguration == null) throw new ArgumentNullException(nameof(emailConfiguration));
			// A configuration of another type leaves _config null, so later calls throw
			// "Initialize first!".
			_config = emailConfiguration as Pop3Configuration;
			return Task.FromResult(0);
		}

		public ConnectionTestResult TestConnection()
		{
			if (_config == null) throw new OperationCanceledException("Initialize first!");
			try
			{
				string overview;
				using (var pop3Client = CreatePop3Client())
				{
					// Count is the number of messages on the server when the session opened.
					overview = $"{pop3Client.Count} mails";
					pop3Client.Disconnect(true);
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
			// Defaults to 5 when the profile has no value.
			var maxItemsPerConnect = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EMAIL_IMPORT_MAX_ITEMS_PER_CONNECT, 5);
			bool hasError = false;
			using (var pop3Client = CreatePop3Client())
			{
				// Deleting only marks a message, so indices do not shift within the session. With
				// 12 mails and a limit of 5, indices 0 to 4 are read, and the next call starts
				// again at index 0 with the mails that remain.
				for (int index = 0; index < Math.Min(pop3Client.Count, maxItemsPerConnect); index++)
				{
					// The download is outside the try, so a fetch error ends the method with an
					// exception.
					var mailMessage = pop3Client.GetMessage(index);
					try
					{
						var internalMailMessage = InternalMailMessageFactory.CreateInternalMailMessage4MimeMessage(mailMessage);
						new SingleEmailProcessor().Process(internalMailMessage, destinationDirectory, profile, clientId, _config.BarcodeEmailGroupId);
						pop3Client.DeleteMessage(index);
					}
					catch (Exception ex)
					{
						_log.Error(ex);
						hasError = true;
						// Without a sent clearing mail the message stays on the server and is read
						// again first next time, counting against the limit.
						if (SendClearingMail(mailMessage, ex))
						{
							pop3Client.DeleteMessage(index);
						}
					}
				}
				// The deletions take effect when the session ends with QUIT.
				pop3Client.Disconnect(true);
			}
			return !hasError;
		}

		public bool SendEmail(string senderName, List<string> receiverList, string headerText, string mailText, List<string> fullFileNames, bool isHtml)
		{
			if (_config == null) throw new OperationCanceledException("Initialize first!");
			return new MailkitSMTPConnector(_config).SendEmail(senderName, receiverList, headerText, mailText, fullFileNames, isHtml);
		}

		private bool SendClearingMail(MimeMessage mailMessage, Exception ex)
		{
			try
			{
				// False when no clearing address is set; otherwise the result of the send. A
				// thrown error is logged as fatal and also gives false, so the mail is kept.
				return !string.IsNullOrWhiteSpace(_config.ClearingEmailaddress)
					&& new MailkitSMTPConnector(_config).SendClearingMail(mailMessage, _config.ClearingEmailaddress, ex);
			}
			catch (Exception eInException)
			{
				_log.Fatal(eInException);
				return false;
			}
		}

		private Pop3Client CreatePop3Client()
		{
			var pop3Client = new Pop3Client();
			// The caller owns and disposes the connected client.
			new MailServiceConnector().Connect(pop3Client, _config.Pop3Host, _config.Pop3Port, _config.Pop3WithSSL, _config.Username, _config.Password, _config.AdditionalConfig);
			return pop3Client;
		}
	}
}

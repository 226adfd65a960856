/*
 * Stores the SMTP host, port, SSL flag, credentials, mailbox address and extra config as plain
 * properties. Unlike the IMAP and POP3 classes, it sets no default ports, so SmtpPort stays 0
 * until assigned.
 */
using System;
using valreza.Learning.Domain.Entities.Email;


namespace valreza.EmailConnector.Configuration
{
	[Serializable]
	public class SMTPConfiguration : ISMTPConfiguration
	{
		#region Field(s)

		private string _smtpHost;
		private int _smtpPort;
		private bool _isSsl;
		private string _username;
		private string _password;
		private string _emailaddressOfMailbox;
		private string _additionalConfig;

		#endregion
		#region Properties

		public string SmtpHost
		{
			get => _smtpHost;
			set => _smtpHost = value;
		}

		public int SmtpPort
		{
			get => _smtpPort;
			set => _smtpPort = value;
		}

		/// <summary>
		/// Backed by _isSsl.
		/// </summary>
		public bool SmtpWithSSL
		{
			get => _isSsl;
			set => _isSsl = value;
		}

		public string Username
		{
			get => _username;
			set => _username = value;
		}

		public string Password
		{
			get => _password;
			set => _password = value;
		}

		public string EmailaddressOfMailbox
		{
			get => _emailaddressOfMailbox;
			set => _emailaddressOfMailbox = value;
		}

		public string AdditionalConfig
		{
			get => _additionalConfig;
			set => _additionalConfig = value;
		}

		#endregion
	}
}

/*
 * Holds IMAP and SMTP settings for a mailbox, including folders. The construction path fills
 * default ports, and the per-protocol SSL flags fall back to the older single IsSSL value.
 */
using System;
using valreza.Learning.Domain.Entities.Email;
using MailKit.Security;


namespace valreza.EmailConnector.Configuration
{
	[Serializable]
    public class ImapConfiguration : EmailConfigurationWithFolders, ICloneable, ISMTPConfiguration
    {
		#region Field(s)

	    private bool? _smtpWithSSL;
	    private bool? _imapWithSSL;
	    [NonSerialized]
	    private SecureSocketOptions _lastSelectedSecureSocketOptions = SecureSocketOptions.Auto;

		#endregion
		#region Constructors

		public ImapConfiguration()
		{
			// On a fresh object the ports are 0 and IsSSL is false, so the SSL getters lock in
			// false and the ports become 143 and 25.
			SetPortsIfEmpty();
		}

		public int BarcodeEmailGroupId { get; set; } = -1;

		public object Clone()
		{
			// The constructor fills default ports here, and the copied values below overwrite
			// them.
			var clonned = new ImapConfiguration();
			clonned.Name = base.Name;
			clonned.IsActive = base.IsActive;
			clonned.EmailaddressOfMailbox = base.EmailaddressOfMailbox;
			clonned.ImapHost = ImapHost;
			clonned.ImapPort = ImapPort;
			clonned.SmtpHost = SmtpHost;
			clonned.SmtpPort = SmtpPort;
			clonned.ImapWithSSL = ImapWithSSL;
			clonned.SmtpWithSSL = SmtpWithSSL;
            // The SSL flags are already set explicitly above, so this value no longer changes
            // them.
            clonned.IsSSL = IsSSL;
			clonned.Username = Username;
			clonned.Password = Password;
			clonned.ClearingEmailaddress = base.ClearingEmailaddress;
			clonned.InboxFolderToObserve = base.InboxFolderToObserve;
			clonned.OutboxFolderForProcessed = base.OutboxFolderForProcessed;
			clonned.OutboxFolderForErrors = base.OutboxFolderForErrors;
			clonned.ProcessReadMails = base.ProcessReadMails;
			clonned.AdditionalConfig = base.AdditionalConfig;
			clonned.BarcodeEmailGroupId = BarcodeEmailGroupId;
			return clonned;
		}

		#endregion

		#region Properties

		public override String Username { get; set; }
		public override String Password { get; set; }
		public String ImapHost { get; set; }
		public int ImapPort { get; set; }
		public String SmtpHost { get; set; }
		public int SmtpPort { get; set; }
        [Obsolete("Wird aktuell nur noch Übergangsweise verwendet. SSL ist jetzt für IMAP und SMTP einzeln einstellbar")]
        private bool IsSSL { get; set; }

        public bool SmtpWithSSL
		{
			get
			{
				// The first read copies IsSSL into the field, and later changes to IsSSL do not
				// affect it. The constructor already reads it, so the copy happens at
				// construction.
				if (!_smtpWithSSL.HasValue)
				{
                    _smtpWithSSL = IsSSL;
				}

				return _smtpWithSSL.Value;
			}
			set { _smtpWithSSL = value; }
		}

		public bool ImapWithSSL
		{
			get
			{
				if (!_imapWithSSL.HasValue)
				{
                    _imapWithSSL = IsSSL;
				}

				return _imapWithSSL.Value;
			}
			set { _imapWithSSL = value; }
		}

		public SecureSocketOptions LastSelectedSecureSocketOptions
		{
			get => _lastSelectedSecureSocketOptions;
			set => _lastSelectedSecureSocketOptions = value;
		}

		#endregion
		#region Method(s)

		/// <summary>
		/// A port of zero or less counts as empty. With ImapWithSSL true and ImapPort 0, the port
		/// becomes 993; set values are left alone.
		/// </summary>
		public void SetPortsIfEmpty()
		{
			if ( ImapPort <= 0 )
			{
				ImapPort = ImapWithSSL ? 993 : 143;
			}

			if ( SmtpPort <= 0 )
			{
				SmtpPort = SmtpWithSSL ? 465 : 25;
			}
		}
		public override string ToString()
		{
			if (!String.IsNullOrWhiteSpace(base.Name))
			{
				return base.Name;	
			}

			if (!String.IsNullOrWhiteSpace(ImapHost))
			{
				return ImapHost;
			}

			return "IMAP";
		}

		#endregion
	}
}

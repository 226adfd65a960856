/*
 * Holds POP3 and SMTP settings for a mailbox. Ports are filled with defaults on construction, and
 * Clone copies the settings into a fresh instance.
 */
using System;
using valreza.Learning.Domain.Entities.Email;


namespace valreza.EmailConnector.Configuration
{
	[Serializable]
	public class Pop3Configuration : EmailConfigurationBase, ICloneable, ISMTPConfiguration
	{
		#region Constructors

		public Pop3Configuration()
		{
			// Both SSL flags start false, so a new object gets POP3 port 110 and SMTP port 25.
			SetPortsIfEmpty();
		}

		public int BarcodeEmailGroupId { get; set; } = -1;

		public object Clone()
		{
			// The ports set by the constructor are overwritten by the copied values below.
			var clonned = new Pop3Configuration();
			clonned.Name = base.Name;
			clonned.IsActive = base.IsActive;
			clonned.EmailaddressOfMailbox = base.EmailaddressOfMailbox;
			clonned.Pop3Host = Pop3Host;
			clonned.Pop3Port = Pop3Port;
			clonned.SmtpHost = SmtpHost;
			clonned.SmtpPort = SmtpPort;
			clonned.Pop3WithSSL = this.Pop3WithSSL;
			clonned.SmtpWithSSL = SmtpWithSSL;
			clonned.Username = Username;
			clonned.Password = Password;
			clonned.ClearingEmailaddress = base.ClearingEmailaddress;
			clonned.AdditionalConfig = base.AdditionalConfig;
			clonned.BarcodeEmailGroupId = BarcodeEmailGroupId;
			return clonned;
		}

		#endregion
		#region Properties

		public String Pop3Host { get; set; }
		public int Pop3Port { get; set; }
		public String SmtpHost { get; set; }
		public int SmtpPort { get; set; }
		public bool Pop3WithSSL { get; set; }
		public bool SmtpWithSSL { get; set; }

		public override String Username { get; set; }
		public override String Password { get; set; }

		#endregion
		#region Method(s)

		public void SetPortsIfEmpty()
		{
			// Zero or less means unset: for example, Pop3WithSSL true with port 0 gives 995.
			if ( Pop3Port <= 0 )
			{
				Pop3Port = Pop3WithSSL ? 995 : 110;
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

			if (!String.IsNullOrWhiteSpace(Pop3Host))
			{
				return Pop3Host;
			}

			return "Pop3";
		}

		#endregion
	}
}

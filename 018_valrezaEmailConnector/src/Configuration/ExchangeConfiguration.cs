/*
 * Holds the settings for reaching an Exchange mailbox over EWS: service URL, credentials, server
 * version, shared folder and the folder settings inherited from the base. ToString gives a display
 * name, and Clone gives a copy; because it starts from MemberwiseClone, the copy keeps the runtime
 * subtype.
 */
using System;
using valreza.Learning.Domain.Entities.Email;
using Microsoft.Exchange.WebServices.Data;


namespace valreza.EmailConnector.Configuration
{
	[Serializable]
	public class ExchangeConfiguration : EmailConfigurationWithFolders, ICloneable
	{
		#region Field(s)

		private string _sharedFolder;
		/// <summary>
		/// A new instance targets Exchange2013_SP1 until Version is set.
		/// </summary>
		private ExchangeVersion _version = ExchangeVersion.Exchange2013_SP1;

		#endregion
		#region Properties

		/// <summary>
		/// Starts at -1, and Clone carries the value over.
		/// </summary>
		public int BarcodeEmailGroupId { get; set; } = -1;

		public String WebserviceUrl { get; set; }

		public override String Username { get; set; }

		public override String Password { get; set; }

		public ExchangeVersion Version
		{
			get { return _version; }
			set { _version = value; }
		}

		public String SharedFolder
		{
			get { return _sharedFolder; }
			set { _sharedFolder = value; }
		}

		#endregion
		#region Method(s)

		/// <summary>
		/// Falls back from Name to WebserviceUrl to a fixed label, skipping whitespace-only values;
		/// with Name "  " and no URL, it returns "Exchange".
		/// </summary>
		public override string ToString()
		{
			if (!String.IsNullOrWhiteSpace(base.Name))
			{
				return base.Name;
			}

			if (!String.IsNullOrWhiteSpace(WebserviceUrl))
			{
				return WebserviceUrl;
			}

			return "Exchange";
		}

		/// <summary>
		/// Copies every field, those of the OAuth subtypes included, and keeps the subtype; strings
		/// are immutable.
		/// </summary>
		public object Clone()
		{
			// The cast holds for the OAuth subclasses because MemberwiseClone returns an object of
			// the same runtime type.
			var cloneConfiguration = (ExchangeConfiguration)MemberwiseClone();
			cloneConfiguration.Name = base.Name;
			cloneConfiguration.IsActive = base.IsActive;
			cloneConfiguration.Version = this.Version;
			cloneConfiguration.WebserviceUrl = this.WebserviceUrl;
			cloneConfiguration.Username = this.Username;
			cloneConfiguration.Password = this.Password;
			cloneConfiguration.ClearingEmailaddress = this.ClearingEmailaddress;
			cloneConfiguration.SharedFolder = this.SharedFolder;
			cloneConfiguration.InboxFolderToObserve = this.InboxFolderToObserve;
			cloneConfiguration.OutboxFolderForProcessed = this.OutboxFolderForProcessed;
			cloneConfiguration.OutboxFolderForErrors = this.OutboxFolderForErrors;
			cloneConfiguration.ProcessReadMails = this.ProcessReadMails;
			cloneConfiguration.AdditionalConfig = this.AdditionalConfig;
			cloneConfiguration.BarcodeEmailGroupId = this.BarcodeEmailGroupId;

			return cloneConfiguration;
		}

		#endregion
	}
}

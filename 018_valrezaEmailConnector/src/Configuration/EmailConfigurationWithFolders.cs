using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.Entities.Email;

namespace valreza.EmailConnector.Configuration
{
	/// <summary>
	/// A mailbox configuration with the folders to observe and to move processed and failed mails to (IMAP, Exchange).
	/// </summary>
	[Serializable]
	public abstract class EmailConfigurationWithFolders : EmailConfigurationBase, IEmailConfigurationWithFolders
	{
		public string InboxFolderToObserve { get; set; }

		public string OutboxFolderForProcessed { get; set; }

		public string OutboxFolderForErrors { get; set; }

		public bool ProcessReadMails { get; set; }

		/// <summary>
		/// The clearing addresses one by one; ClearingEmailaddress may hold several, separated by ';' or ','.
		/// </summary>
		public ICollection<string> ClearingReceivers
		{
			get
			{
				return (ClearingEmailaddress ?? string.Empty).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
					.Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
			}
		}
	}
}

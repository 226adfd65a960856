using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Email;

namespace valreza.EmailConnector
{
	/// <summary>
	/// The mailboxes of one client and where their mails are put, as EmailConnectorRunner gets them.
	/// </summary>
	public class ClientEmailConfiguration
	{
		public int ClientId { get; set; }

		public string ClientName { get; set; }

		public string DestinationDirectory { get; set; }

		public List<IEmailConfiguration> EmailConfigurations { get; set; } = new List<IEmailConfiguration>();
	}
}

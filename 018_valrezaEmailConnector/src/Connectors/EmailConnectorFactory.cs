/*
 * Maps an email configuration to a connector by its exact runtime type, so a subclass of a listed
 * configuration type matches no branch and gets NotImplementedException. GetAndInitialize also
 * awaits the connector's InitializeAsync before handing it back.
 */
using System;
using System.Configuration;
using System.Threading.Tasks;
using valreza.Learning.Domain.Entities.Email;

namespace valreza.EmailConnector.Connectors
{
	public class EmailConnectorFactory
	{
		public async Task<IEmailConnector> GetAndInitialize(IEmailConfiguration config)
		{
			var connector = Get(config);
			await connector.InitializeAsync(config);
			return connector;
		}

		public IEmailConnector Get(IEmailConfiguration config)
		{
			if (config == null)
			{
				throw new ArgumentNullException(nameof(config));
			}

			if (config.GetType() == typeof(EmailConnector.Configuration.ExchangeOAuth20DelegatedAuthenticationConfiguration))
			{
				return new ExchangeOAuth20DelegatedAuthenticationConnector();
			}
			else if (config.GetType() == typeof(EmailConnector.Configuration.ExchangeOAuth20RegisterdApplicationConfiguration))
			{
				return new ExchangeOAuth20RegisteredApplicationConnector();
			}
			else if (config.GetType() == typeof(EmailConnector.Configuration.ExchangeConfiguration))
			{
				return new ExchangeConnector();
			}
			else if (config.GetType() == typeof(EmailConnector.Configuration.ImapConfiguration))
			{
				// The ImapConnector app setting is compared upper-cased, so "ae.net.mail" also
				// selects the AE.Net.Mail connector. Any other value, or a missing setting,
				// selects MimekitImapConnector.
				var useSetting = (ConfigurationManager.AppSettings["ImapConnector"]??"").ToUpper();
				switch (useSetting)
				{
					case "AE.NET.MAIL":
						return new ImapConnector(); 
					default:
						return new MimekitImapConnector();
				}
			}
			else if (config.GetType() == typeof(EmailConnector.Configuration.Pop3Configuration))
			{
				return new Pop3Connector();
			}

			throw new NotImplementedException("Unknown configuration");
		}
	}
}

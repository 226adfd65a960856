/*
 * Sets up an Exchange Web Services client for a username and password account. InitializeAsync
 * runs the base InitializeAsyncCore with the configuration, then builds an ExchangeService from
 * MailConfiguration's version, credentials and web service URL. Any failure, such as a malformed
 * URL, is logged and rethrown.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities.Email;
using Microsoft.Exchange.WebServices.Data;

namespace valreza.EmailConnector.Connectors
{
    public class ExchangeConnector : ExchangeConnectorBase, IEmailConnectorWithFolders
    {
	    private static readonly ILog _log = LogManager.GetLogger(typeof(ExchangeConnector));
	    
        #region IEmailConnector-Implementation

        public async System.Threading.Tasks.Task InitializeAsync(IEmailConfiguration emailConfiguration)
        {
	        InitializeAsyncCore(emailConfiguration);
	        try
	        {
		        _exchangeService = new ExchangeService(MailConfiguration.Version)
		        {
			        Credentials = new NetworkCredential(MailConfiguration.Username, MailConfiguration.Password),
			        Url = new Uri(MailConfiguration.WebserviceUrl),
		        };
	        }
	        catch (Exception ex)
	        {
		        _log.Error($"Error: {ex}");
		        throw;
	        }
        }
        #endregion
    }
}

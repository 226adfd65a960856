/*
 * Connects to Exchange Web Services with an app-only token from MSAL's client-credentials flow,
 * using the configured application id, client secret and tenant. The token gives access without a
 * signed-in user. The service then acts on the configured mailbox through EWS impersonation plus
 * the anchor mailbox header. No token cache is persisted here, so each InitializeAsync call
 * requests a fresh token. Failures are logged with the configuration details and rethrown.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.EmailConnector.Configuration;
using valreza.Learning.Core.IServices.Mail;
using valreza.Learning.Core.Services.Mail;
using valreza.Learning.Domain.Entities.Email;
using Microsoft.Exchange.WebServices.Data;
using Microsoft.Identity.Client;
using LogLevel = Microsoft.Identity.Client.LogLevel;
using Ninject;
using valreza.CaptureThis.Common.Tools;

using Task = System.Threading.Tasks.Task;

namespace valreza.EmailConnector.Connectors;

#pragma warning disable 618
public class ExchangeOAuth20RegisteredApplicationConnector : ExchangeConnectorBase, IEmailConnectorWithFolders
#pragma warning restore 618
{
	private const string LoggingName = "EOA2RAC";

	private static readonly ILog _log = LogManager.GetLogger(typeof(ExchangeOAuth20RegisteredApplicationConnector));

	public async Task InitializeAsync(IEmailConfiguration emailConfiguration)
	{
		InitializeAsyncCore(emailConfiguration);
		// The cast follows the base setup, so a wrong configuration type throws
		// InvalidCastException after InitializeAsyncCore has run.
		ExchangeOAuth20RegisterdApplicationConfiguration oAuthConfig =
			(ExchangeOAuth20RegisterdApplicationConfiguration) emailConfiguration;

		if (ApplicationExecutableHelper.IsCompletionOrTraining)
		{
			string message = GetOAuthConfigText(oAuthConfig);
			_log.Info(message);
		}

		IConfidentialClientApplication cca = ConfidentialClientApplicationBuilder.Create(oAuthConfig.ApplicationId)
			.WithClientSecret(oAuthConfig.ClientSecret)
			.WithTenantId(oAuthConfig.DirectoryId)
			.WithLogging(
				LoggingCallback,
				LogLevel.Verbose,
				enablePiiLogging: false)
			.Build();

		string[] ewsScopes = new string[] {oAuthConfig.EwsScope};
		try
		{
			// The client-credentials flow needs no account or user interaction, so it also works
			// when the process is not interactive.
			AuthenticationResult authResult = await cca.AcquireTokenForClient(ewsScopes).ExecuteAsync();
			_exchangeService = new ExchangeService();
			_exchangeService.Url = new Uri(oAuthConfig.WebserviceUrl);
			_exchangeService.Credentials = new OAuthCredentials(authResult.AccessToken);
			// Impersonation by SMTP address makes requests act on the configured mailbox rather
			// than on the application identity.
			_exchangeService.ImpersonatedUserId =
				new ImpersonatedUserId(ConnectingIdType.SmtpAddress, oAuthConfig.EmailaddressOfMailbox);
			_exchangeService.HttpHeaders.Add("X-AnchorMailbox", oAuthConfig.EmailaddressOfMailbox);
		}
		catch (MsalServiceException e)
		{
			// Handled before MsalException because it is a subclass, so service errors also log
			// the configuration.
			string message = GetOAuthConfigText(oAuthConfig);
			_log.Error($"{LoggingName} Error acquiring access token: {e} with {message}");
			throw;
		}
		catch (MsalException e)
		{
			_log.Error($"{LoggingName} Error acquiring access token: {e}");
			throw;
		}
		catch (Exception e)
		{
			_log.Error($"{LoggingName} Error: {e}");
			throw;
		}
	}

	private static string GetOAuthConfigText(ExchangeOAuth20RegisterdApplicationConfiguration oAuthConfig)
	{
		StringBuilder builder = new StringBuilder();
		builder.AppendLine("EOA2RAC ApplicationId: " + oAuthConfig.ApplicationId);
		builder.AppendLine("DirectoryId: " + oAuthConfig.DirectoryId);
		// Only the first characters of the secret are logged; SubstringWithLengthCheck presumably
		// tolerates secrets shorter than three characters.
		builder.AppendLine("ClientSecret: " + oAuthConfig.ClientSecret.SubstringWithLengthCheck(3) + "...");
		string returnValue = builder.ToString();
		return returnValue;
	}

	private static void LoggingCallback(LogLevel level, string message, bool containspii)
	{
		Console.WriteLine($"{LoggingName} {level}: {message}");
	}
}

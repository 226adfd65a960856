/*
 * Connects to Exchange Web Services with a delegated OAuth 2.0 token obtained through MSAL as a
 * public client, with MSAL's user token cache stored by an injected service under the
 * configuration's GUID. InitializeAsync builds the client and attaches that cache. It tries a
 * silent token for the first cached account, and falls back to an interactive sign-in only when
 * the process is interactive. It then sets up the shared _exchangeService with the token and the
 * anchor mailbox header. Login runs only the interactive sign-in against the same GUID-keyed
 * cache, and TestConnection refuses to run until that cache holds a token. Failures are logged and
 * rethrown.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;
using valreza.EmailConnector.Configuration;
using valreza.Learning.Core.IServices.Mail;
using valreza.Learning.Domain.Entities.Email;
using Microsoft.Exchange.WebServices.Data;
using Microsoft.Identity.Client;
using LogLevel = Microsoft.Identity.Client.LogLevel;
using Ninject;

using Application = System.Windows.Forms.Application;
using Task = System.Threading.Tasks.Task;

namespace valreza.EmailConnector.Connectors
{
#pragma warning disable 618
	public class ExchangeOAuth20DelegatedAuthenticationConnector : ExchangeConnectorBase, IEmailConnectorWithFolders, IEmailConnectorWithTokenCache
#pragma warning restore 618
	{
		private const string LoggingName = "EOA2DAC";

		/// <summary>
		/// Resolved from the Ninject kernel when the object is constructed, so a missing binding
		/// fails at construction rather than at first use.
		/// </summary>
		private readonly IAzureUserTokenCacheService _azureUserTokenCacheService
			= IoC_Kernel.Kernel.Instance.Get<IAzureUserTokenCacheService>();

		private static readonly ILog Log = LogManager.GetLogger(typeof(ExchangeOAuth20DelegatedAuthenticationConnector));

		public async Task InitializeAsync(IEmailConfiguration emailConfiguration)
		{
			// Runs before the cast below, so a configuration of the wrong type still reaches the
			// base setup before an InvalidCastException is thrown.
			InitializeAsyncCore(emailConfiguration);
			ExchangeOAuth20DelegatedAuthenticationConfiguration oAuthConfig =
				(ExchangeOAuth20DelegatedAuthenticationConfiguration) emailConfiguration;

			if (ApplicationExecutableHelper.IsCompletionOrTraining)
			{
				// Only the GUID, application id and directory id are written; this configuration
				// has no client secret to leak.
				string message = GetOAuthConfigText(oAuthConfig);
				Log.Info(message);
			}

			PublicClientApplicationOptions pcaOptions = new PublicClientApplicationOptions
			{
				ClientId = oAuthConfig.ApplicationId,
				// Gets the Active Directory Id directly from the settings page. No Entry there means common.
				TenantId = oAuthConfig.DirectoryId,
				// tenant Id or domain name
				ClientName = Application.ProductName,
				ClientVersion = Application.ProductVersion,
			};

			// The native-client redirect URI is the one MSAL desktop public clients use for the
			// interactive browser flow.
			IPublicClientApplication pca = PublicClientApplicationBuilder
				.CreateWithApplicationOptions(pcaOptions)
				.WithRedirectUri("https://login.microsoftonline.com/common/oauth2/nativeclient")
				// use .WithLogging to get basic diagnostics information.
				.WithLogging(
					LoggingCallback,
					LogLevel.Verbose,
					enablePiiLogging: false)
				.Build();

			string[] ewsScopes = {oAuthConfig.EwsScope};

			// cache init code
			AzureUserTokenCacheHelper tokenCacheHelper = new AzureUserTokenCacheHelper(_azureUserTokenCacheService,
				oAuthConfig.ConfigurationGuid);
			// Must happen before GetAccountsAsync, otherwise the accounts stored for this
			// configuration GUID are not loaded and firstAccount would be null.
			tokenCacheHelper.EnableSerialization(pca.UserTokenCache);
			// cache init code end

			try
			{
				var accounts = await pca.GetAccountsAsync();
				// Reuses the array when MSAL already returned one, so the sequence is not
				// enumerated twice.
				var enumerableAccount = accounts as IAccount[] ?? accounts.ToArray();
				// Null when the cache is empty, in which case AcquireTokenSilent throws
				// MsalUiRequiredException and control moves to the interactive branch.
				var firstAccount = enumerableAccount.FirstOrDefault();

				// attempt to get a token from cache.
				AuthenticationResult authResult = null;

				try
				{
					// The specific MsalUiRequiredException handler must stay ahead of the general
					// one, or every cache miss would be treated as a hard error.
					authResult = await pca.AcquireTokenSilent(ewsScopes, firstAccount).ExecuteAsync();
					Log.Debug($"{LoggingName} Use existing token");
				}
				catch (MsalUiRequiredException exception)
				{
					// A non-interactive process cannot show a sign-in window, so it rethrows
					// and _exchangeService stays unset. The caller gets the exception.
					if (!Environment.UserInteractive)
					{
						Log.Error(
							$"{LoggingName} A new token is required. User intervention required. {exception}");
						// Silent acquire token does not work, specified user is required and we are not interactive, signal error.
						throw;
					}

					// No token found in the cache or Azure AD insists that a form interactive auth is required.
					Log.Debug($"{LoggingName} acquiring access token");
					// multi-factor authentication (MFA) request. Get the Token interactively and open a Broswer.
					authResult = await pca.AcquireTokenInteractive(ewsScopes).WithAccount(firstAccount)
						.ExecuteAsync();
				}
				catch (Exception exception)
				{
					// Other failures are logged here and again by the outer handlers after the
					// rethrow.
					Log.Error(exception);
					throw;
				}

				// Each successful call replaces any previous service, so the connector always uses
				// the token acquired last.
				_exchangeService = new ExchangeService();
				_exchangeService.Url = new Uri(oAuthConfig.WebserviceUrl);
				_exchangeService.Credentials = new OAuthCredentials(authResult.AccessToken);
				// The anchor mailbox header tells Exchange which mailbox the requests target, so
				// they are routed to the server that hosts it.
				_exchangeService.HttpHeaders.Add("X-AnchorMailbox", oAuthConfig.EmailaddressOfMailbox);
			}
			catch (MsalServiceException exception)
			{
				// MsalServiceException derives from MsalException, so this handler has to come
				// first to add the configuration details.
				string message = GetOAuthConfigText(oAuthConfig);
				Log.Error($"{LoggingName} Error acquiring access token: {exception} with {message}");
				throw;
			}
			catch (MsalException exception)
			{
				Log.Error($"{LoggingName} Error acquiring access token: {exception}");
				throw;
			}
			catch (Exception exception)
			{
				Log.Error($"{LoggingName} Error: {exception}");
				throw;
			}
		}

		public bool HasCachedToken(ExchangeOAuth20DelegatedAuthenticationConfiguration config)
		{
			// Checks the persisted cache entry for this GUID directly, without building an MSAL
			// client.
			return _azureUserTokenCacheService.HasCachedToken(config.ConfigurationGuid);
		}

		private static string GetOAuthConfigText(ExchangeOAuth20DelegatedAuthenticationConfiguration oAuthConfig)
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendLine(
				$"{LoggingName} ConfigurationGuid: {oAuthConfig.ConfigurationGuid}");
			builder.AppendLine("ApplicationId: " + oAuthConfig.ApplicationId);
			builder.AppendLine("DirectoryId: " + oAuthConfig.DirectoryId);
			string returnValue = builder.ToString();
			return returnValue;
		}

		/// <summary>
		/// The PII flag is ignored; the builders pass enablePiiLogging false, so MSAL's verbose
		/// output goes to the console without personal data.
		/// </summary>
		private static void LoggingCallback(LogLevel level, string message, bool containspii)
		{
			Console.WriteLine($"{LoggingName} {level}: {message}");
		}

		/// <summary>
		/// Forces a browser sign-in whether or not a cached account exists. The result is not kept
		/// here; its only lasting effect is what MSAL writes through the attached cache
		/// serialization.
		/// </summary>
		public async Task Login(ExchangeOAuth20DelegatedAuthenticationConfiguration oAuthConfig)
		{
			InitSecurityProtocol();

			PublicClientApplicationOptions pcaOptions = new PublicClientApplicationOptions
			{
				ClientId = oAuthConfig.ApplicationId,
				// Gets the Active Directory Id directly from the settings page. No Entry there means common.
				TenantId = oAuthConfig.DirectoryId,
				// tenant Id or domain name
				ClientName = Application.ProductName,
				ClientVersion = Application.ProductVersion,
			};

			IPublicClientApplication pca = PublicClientApplicationBuilder
				.CreateWithApplicationOptions(pcaOptions)
				.WithRedirectUri("https://login.microsoftonline.com/common/oauth2/nativeclient")
				// use .WithLogging to get basic diagnostics information.
				.WithLogging(
					LoggingCallback,
					LogLevel.Verbose,
					enablePiiLogging: false)
				.Build();

			string[] ewsScopes = {oAuthConfig.EwsScope};

			// cache init code
			AzureUserTokenCacheHelper tokenCacheHelper = new AzureUserTokenCacheHelper(_azureUserTokenCacheService,
				oAuthConfig.ConfigurationGuid);

			tokenCacheHelper.EnableSerialization(pca.UserTokenCache);
			// cache init code end

			try
			{
				var accounts = await pca.GetAccountsAsync();
				var enumerableAccount = accounts as IAccount[] ?? accounts.ToArray();
				// If the cache is empty, WithAccount gets null and the sign-in starts without a
				// preselected account.
				var firstAccount = enumerableAccount.FirstOrDefault();
				Log.Debug($"{LoggingName} acquiring access token");
				// multi-factor authentication (MFA) request. Get the Token interactively and open a Broswer.
				var authResult = await pca.AcquireTokenInteractive(ewsScopes).WithAccount(firstAccount)
					.ExecuteAsync();
			}
			catch (MsalServiceException exception)
			{
				string message = GetOAuthConfigText(oAuthConfig);
				Log.Error($"{LoggingName} Error acquiring access token: {exception} with {message}");
				throw;
			}
			catch (MsalException exception)
			{
				Log.Error($"{LoggingName} Error acquiring access token: {exception}");
				throw;
			}
			catch (Exception exception)
			{
				Log.Error($"{LoggingName} Error: {exception}");
				throw;
			}
		}

		public void ResetCache(ExchangeOAuth20DelegatedAuthenticationConfiguration config)
		{
			// Clears the persisted cache for this GUID, so the next InitializeAsync finds no
			// account and needs an interactive sign-in.
			_azureUserTokenCacheService.ResetCache(config.ConfigurationGuid);
		}

		public ConnectionTestResult TestConnection(IEmailConfiguration emailConfiguration)
		{
			ExchangeOAuth20DelegatedAuthenticationConfiguration oAuthConfig =
				emailConfiguration as ExchangeOAuth20DelegatedAuthenticationConfiguration;
			// A non-null configuration of another type also ends up here, because the as-cast
			// yields null.
			if (oAuthConfig == null)
			{
				throw new ArgumentNullException(nameof(emailConfiguration),
					$"Must be of type {nameof(ExchangeOAuth20DelegatedAuthenticationConfiguration)}");
			}

			// Without a cached token a non-interactive InitializeAsync would fail, so the test is
			// cancelled and the user is told to sign in first.
			if (_azureUserTokenCacheService.HasCachedToken(oAuthConfig.ConfigurationGuid) == false)
			{
				throw new OperationCanceledException(
					"TA token must be requested first. Log in with a Microsoft account within the configuration.");
			}

			return TestConnection();
		}
	}
}

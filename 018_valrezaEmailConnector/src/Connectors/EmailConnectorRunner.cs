/*
 * Runs each active email configuration of a client for downloading, sending or a connection test,
 * creating a connector per configuration through EmailConnectorFactory. When a debugger is
 * attached, licensing is off, or either of two environment checks holds, download and send first
 * pass each configuration through IsTestAccount. That method accepts only hosts or addresses in
 * developer domains from the profile and throws for the rest. Download isolates failures per
 * configuration, send collects failed sends and throws once at the end, and the test only looks at
 * the first configuration.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.EmailConnector.Configuration;
using valreza.Learning.Core.Services.Licensing;
using valreza.Learning.Domain.Entities.Email;
using valreza.Learning.Domain.Entities.Profiles;
using ProfileExtensions = valreza.Learning.Domain.Entities.Profiles.ProfileExtension;

namespace valreza.EmailConnector.Connectors
{
	public class EmailConnectorRunner
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(EmailConnectorRunner));

		/// <summary>
		/// Each configuration runs inside its own try, so a failing connector or a rejection thrown
		/// by IsTestAccount is logged and the loop moves on to the next configuration.
		/// </summary>
		public async Task Process(ClientEmailConfiguration emailConfiguration, Profile profile)
		{
			if (emailConfiguration == null) throw new ArgumentNullException(nameof(emailConfiguration));
			if (emailConfiguration.EmailConfigurations.Any())
			{
				// Evaluated once before the loop; true means only configurations accepted by
				// IsTestAccount are processed.
				var useOnlyTestAccounts = DebugTools.IsValrezaPC()
				                          || Debugger.IsAttached
				                          || DebugCTTools.IsAutomatedTestServer()
				                          || (LicensingCounterHelper.UseLicensing() == false);
				var emailConnectorFactory = new EmailConnectorFactory();
				foreach (var config in emailConfiguration.EmailConfigurations)
				{
					try
					{
						if (!config.IsActive)
						{
							continue;
						}

						if (useOnlyTestAccounts)
						{
							if (!IsTestAccount(config, profile))
							{
								continue;
							}
						}

						_log.InfoFormatOrConsole("Check Mails for Config: " + config.Name);
						var clientId = emailConfiguration.ClientId;
						// A fresh connector is created and initialized for every configuration,
						// then downloads into the client's destination directory.
						var connector = await emailConnectorFactory.GetAndInitialize(config);
						connector.DownloadEmails(emailConfiguration.DestinationDirectory, profile, clientId);
					}
					catch (Exception ex)
					{
						// The message includes the full exception through its ToString and the
						// client configuration's string form.
						_log.Error($"Error {ex.Message} at {ex} for ClientId: {emailConfiguration.ClientId} - {emailConfiguration}");
					}
				}
			}
		}

		/// <summary>
		/// Unlike Process, nothing here catches exceptions, so an initialization failure or a
		/// rejection from IsTestAccount ends the whole call, and later configurations are not sent
		/// through.
		/// </summary>
		public async Task SendEmail(ClientEmailConfiguration emailConfiguration, Profile profile, List<string> receiver,
			string headerText, string mailText, List<string> fullFileNames, bool isHtml)
		{
			if (emailConfiguration == null) throw new ArgumentNullException(nameof(emailConfiguration));
			if (emailConfiguration.EmailConfigurations.Any())
			{
				var useOnlyTestAccounts = DebugTools.IsValrezaPC()
				                          || Debugger.IsAttached
				                          || DebugCTTools.IsAutomatedTestServer()
				                          || (LicensingCounterHelper.UseLicensing() == false);

				var emailConnectorFactory = new EmailConnectorFactory();
				// A connector returning false only records an error. All such errors are joined by
				// newlines and thrown as one OperationCanceledException after every configuration
				// has been tried.
				var errors = new List<string>();
				foreach (var config in emailConfiguration.EmailConfigurations)
				{
					if (config.IsActive == false)
					{
						continue;
					}

					if (useOnlyTestAccounts)
					{
						if (!IsTestAccount(config, profile))
						{
							continue;
						}
					}

					var connector = await emailConnectorFactory.GetAndInitialize(config);
					var emailSent = connector.SendEmail(emailConfiguration.ClientName, receiver, headerText, mailText,
						fullFileNames, isHtml);
					if (!emailSent)
					{
						errors.Add($"Send E-Mail failed for {emailConfiguration}");
					}
				}

				if (errors.Any())
				{
					throw new OperationCanceledException(string.Join(Environment.NewLine, errors));
				}
			}
		}

		/// <summary>
		/// Decides whether a configuration may be used in a test environment. Configurations of a
		/// type not matched below fall through and are accepted.
		/// </summary>
		private static bool IsTestAccount(IEmailConfiguration config, Profile profile)
		{
			// Fixed to true, so a rejected configuration throws OperationCanceledException instead
			// of returning false.
			bool throwIfNotAllowed = true;
			var developerEmailServer =
				ProfileExtensions.GetCustomSettingValue(profile, ProfileCustomSettingConstants.Mail_TestEmailServer, "");
			// The array is passed to GetCustomSettingValues together with the setting key; every
			// returned entry is then used as a plain suffix in EndsWith tests.
			var developerEmailDomainInList =
				ProfileExtensions.GetCustomSettingValues(profile, ProfileCustomSettingConstants.Developer_Email_Domains,
					new[] { "kasserver.com", "@devcompany.example", "@devtenant.example" });

			if (config is ImapConfiguration imapConfiguration)
			{
				var isDeveloperImapEmailServer =
					developerEmailDomainInList.Any(developerEmailDomain =>
						imapConfiguration.ImapHost.EndsWith(developerEmailDomain));
				var isDeveloperSmtpEmailServer =
					developerEmailDomainInList.Any(developerEmailDomain =>
						imapConfiguration.SmtpHost.EndsWith(developerEmailDomain));
				// Both hosts must end with some listed domain; otherwise both must end with the
				// single test mail server from the profile. Example: ImapHost imap.a.test and
				// SmtpHost smtp.b.test with only a.test listed fails the first check, but a test
				// server value of .test accepts both.
				if ((isDeveloperImapEmailServer == false) || (isDeveloperSmtpEmailServer == false))
				{
					if (string.IsNullOrWhiteSpace(developerEmailServer)
					    || imapConfiguration.ImapHost.EndsWith(developerEmailServer) == false
					    || imapConfiguration.SmtpHost.EndsWith(developerEmailServer) == false)
					{
						if (throwIfNotAllowed)
						{
							throw new OperationCanceledException(
								"EmailConfiguration " + imapConfiguration.Name + " für Test/Dev nicht erlaubt!");
						}

						return false;
					}
				}
			}
			else if (config is Pop3Configuration pop3Configuration)
			{
				// Same two-step rule as IMAP, using the POP3 host in place of the IMAP host.
				var isDeveloperImapEmailServer =
					developerEmailDomainInList.Any(developerEmailDomain =>
						pop3Configuration.Pop3Host.EndsWith(developerEmailDomain));
				var isDeveloperSmtpEmailServer =
					developerEmailDomainInList.Any(developerEmailDomain =>
						pop3Configuration.SmtpHost.EndsWith(developerEmailDomain));
				if ((isDeveloperImapEmailServer == false) || (isDeveloperSmtpEmailServer == false))
				{
					if (string.IsNullOrWhiteSpace(developerEmailServer)
					    || pop3Configuration.Pop3Host.EndsWith(developerEmailServer) == false
					    || pop3Configuration.SmtpHost.EndsWith(developerEmailServer) == false)
					{
						if (throwIfNotAllowed)
						{
							throw new OperationCanceledException(
								"EmailConfiguration " + pop3Configuration.Name + " für Test/Dev nicht erlaubt!");
						}

						return false;
					}
				}
			}
			else if (config is ExchangeOAuth20RegisterdApplicationConfiguration exchangeOAuth20RegisterdApplicationConfiguration)
			{
				var isMailServerAllowed =
					developerEmailDomainInList.Any(developerEmailDomain =>
						exchangeOAuth20RegisterdApplicationConfiguration.EmailaddressOfMailbox.EndsWith(developerEmailDomain));
				// A blank clearing address counts as allowed; a set one must end with a listed
				// domain, like the mailbox address.
				var isClearingServerAllowed = (string.IsNullOrWhiteSpace(exchangeOAuth20RegisterdApplicationConfiguration
					                              .ClearingEmailaddress)
				                              || developerEmailDomainInList.Any(developerEmailDomain =>
					                              exchangeOAuth20RegisterdApplicationConfiguration.ClearingEmailaddress.EndsWith(
						                              developerEmailDomain)));
				var isAllowed = (isMailServerAllowed && isClearingServerAllowed);
				if (!isAllowed)
				{
					if (throwIfNotAllowed)
					{
						throw new OperationCanceledException(
							"EmailConfiguration "
							+ exchangeOAuth20RegisterdApplicationConfiguration.Name
							+ " für Test/Dev nicht erlaubt!");
					}
					return false;
				}
			}
			else if (config is ExchangeOAuth20DelegatedAuthenticationConfiguration exchangeOAuth20DelegatedAuthenticationConfiguration)
			{
				var isMailServerAllowed =
					developerEmailDomainInList.Any(developerEmailDomain =>
						exchangeOAuth20DelegatedAuthenticationConfiguration.EmailaddressOfMailbox.EndsWith(developerEmailDomain));
				var isClearingServerAllowed = (string.IsNullOrWhiteSpace(exchangeOAuth20DelegatedAuthenticationConfiguration
					                              .ClearingEmailaddress)
				                              || developerEmailDomainInList.Any(developerEmailDomain =>
					                              exchangeOAuth20DelegatedAuthenticationConfiguration.ClearingEmailaddress
						                              .EndsWith(developerEmailDomain)));
				var isAllowed = (isMailServerAllowed && isClearingServerAllowed);
				if (!isAllowed)
				{
					if (throwIfNotAllowed)
					{
						throw new OperationCanceledException(
							"EmailConfiguration "
							+ exchangeOAuth20DelegatedAuthenticationConfiguration.Name
							+ " für Test/Dev nicht erlaubt!");
					}
					return false;
				}
			}
			else if (config is ExchangeConfiguration exchangeConfiguration)
			{
				// Plain Exchange configurations are checked by the suffix of Username rather than
				// a mailbox address, with the same clearing address rule.
				var isMailServerAllowed =
					developerEmailDomainInList.Any(developerEmailDomain =>
						exchangeConfiguration.Username.EndsWith(developerEmailDomain));
				var isClearingServerAllowed = (string.IsNullOrWhiteSpace(exchangeConfiguration.ClearingEmailaddress)
				                              || developerEmailDomainInList.Any(developerEmailDomain =>
					                              exchangeConfiguration.ClearingEmailaddress.EndsWith(developerEmailDomain)));
				var isExchangeAllowed = (isMailServerAllowed && isClearingServerAllowed);
				if (isExchangeAllowed == false)
				{
					if (throwIfNotAllowed)
					{
						throw new OperationCanceledException(
							"EmailConfiguration " + exchangeConfiguration.Name + " für Test/Dev nicht erlaubt!");
					}

					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Only the first configuration is initialized and tested, whether or not it is active and
		/// without the test-account filter. An empty list yields a failed result with "No config!".
		/// </summary>
		public async Task<ConnectionTestResult> Test(ClientEmailConfiguration emailConfiguration)
		{
			if (emailConfiguration == null) throw new ArgumentNullException(nameof(emailConfiguration));
			if (emailConfiguration.EmailConfigurations.Any())
			{
				var emailConnectorFactory = new EmailConnectorFactory();
				foreach (var config in emailConfiguration.EmailConfigurations)
				{
					var connector = await emailConnectorFactory.GetAndInitialize(config);
					var result = connector.TestConnection();
					return result;
				}
			}

			return new ConnectionTestResult(false, "No config!");
		}
	}
}

/*
 * Fetches mail for every client of a profile into an import directory and runs as pre-input batch
 * processing. Process is throttled by static state shared by all instances and profiles. A
 * _running flag returns at once while a run is in progress, and _lastEmailCheck skips calls within
 * the configured interval, 60 seconds by default. After a license check, it lists the profile's
 * clients. For each client with active configurations, it resolves a destination directory and
 * runs EmailConnectorRunner.Process synchronously. Per-client errors are logged and written to the
 * system log, and the loop continues with the next client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services.Licensing;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Email;
using valreza.Learning.Domain.Entities.Profiles;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;

namespace valreza.EmailConnector
{
    [Programmability("Emails abholen und im Import Ordner abspeichern", 999999)]
    public class EmailDownloader :IPreInputBatchProcessing
    {
        private static readonly ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(EmailDownloader));
        /// <summary>
        /// Static, so a check for one profile also delays checks for every other profile.
        /// </summary>
        private static DateTime _lastEmailCheck = DateTime.MinValue;
        private static readonly object _lock = new object();
        /// <summary>
        /// Volatile so the unlocked read at the start sees the value set inside the lock by another
        /// thread. Callers arriving during a run return instead of queueing on the lock.
        /// </summary>
        private static volatile bool _running = false;

        public void Process(string targetDirectoryName, Profile profile)
        {
            // Two threads can both pass this check before either sets the flag; the lock then runs
            // them one after the other.
            if(_running)
                return;

            var checkIntervalInSeconds = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EMAIL_IMPORT_CHECKINTERVAL_IN_SECONDS, 60d);
            // Negated so it can be added to the current time: 60 becomes -60 and the cutoff is one
            // minute ago. A setting of 0 gives a cutoff of now, so every call proceeds.
            if (checkIntervalInSeconds > 0)
                checkIntervalInSeconds *= -1; //-60

            if (_lastEmailCheck >= DateTime.Now.AddSeconds(checkIntervalInSeconds))
                return;

            // A failed license check returns without updating _lastEmailCheck, so the next call
            // checks again.
            if (!LicensingCounterHelper.CheckLicense(false))
            {
                return;
            }

            // ReSharper disable once InconsistentlySynchronizedField
            lock (_lock)
            {
                try
                {
                    _running = true;
                    // Stamped at the start, so the interval is measured from the start of the
                    // previous run, not its end.
                    _lastEmailCheck = DateTime.Now;
                    var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                    List<Client> clients = clientService.GetClientsByProfile(profile.Id);
                    foreach (Client client in clients)
                    {
                        try
                        {
                            var clientEmailService = IoC_Kernel.Kernel.Instance.Get<IClientEmailService>();
                            var emailConfigurations = clientEmailService.GetConfigs(client.Id).Where(x => x.IsActive).ToList();

                            // Clients without an active configuration are skipped without any log
                            // entry.
                            if (emailConfigurations.Any())
                            {
                                // A missing directory setting throws here, outside the inner try,
                                // and is handled by the per-client catch below.
                                string destinationDirectory = GetDestinationDirectoryForMail
                                (targetDirectoryName, profile, client);

                                try
                                {
                                    var clientEmailConfiguration = new ClientEmailConfiguration
                                    {
                                        ClientId = client.Id,
                                        DestinationDirectory = destinationDirectory,
                                        EmailConfigurations = emailConfigurations
                                    };

                                    _log.InfoFormatOrConsole("Check Mails for Client " + client.FullName + "...");
                                    var af = new Connectors.EmailConnectorRunner();
                                    var task = af.Process(clientEmailConfiguration, profile);
                                    // Blocks while holding the lock, so clients are processed
                                    // strictly one after another.
                                    task.Wait();

                                    _log.InfoFormatOrConsole("Check Mails for Client " + client.FullName + " finished");
                                }

                                catch (OperationCanceledException ex)
                                {
                                    // Only the message goes to the log file, while the system log
                                    // receives the full exception text.
                                    _log.Error(ex.Message);
                                    LogToSystemLogEntries(ex.ToString());
                                }

                                catch (System.Exception ex)
                                {
                                    _log.Error(ex);
                                    LogToSystemLogEntries(ex.ToString());
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            _log.Error(ex);
                            LogToSystemLogEntries(ex.ToString());
                        }
                    }
                }
                finally
                {
                    // Reset even when an exception escapes; otherwise every later call would
                    // return at the first check.
                    _running = false;
                }
            }
        }



        /// <summary>
        /// A failure to write the system log is only logged here, so it never breaks the client
        /// loop.
        /// </summary>
        private static void LogToSystemLogEntries(string message)
        {
            try
            {
                var systemLogService = IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.Log.ISystemLogService>();
                systemLogService.Insert("E-Mail-Import", message, "Error");
            }
            catch (System.Exception ex)
            {
                _log.Error(ex);
            }
        }

        private static string GetDestinationDirectoryForMail(
            string targetDirectoryName,
            Profile profile,
            Client client)
        {
            // Uses a client-specific value looked up by ExternalNumber, else the global value,
            // else targetDirectoryName.
            var destinationDirectory = profile.GetCustomSettingValueForClientOrGlobal
            (ProfileCustomSettingConstants.EMAIL_INPUT_DIR, targetDirectoryName, client.ExternalNumber);

            if (string.IsNullOrWhiteSpace(destinationDirectory))
                throw new OperationCanceledException("Bitte konfigurieren Sie das 'EMAIL_INPUT_DIR' im Profil!");

            // The comparison happens before Trim, so a value differing only by surrounding spaces
            // is reported as a different target.
            if (destinationDirectory != targetDirectoryName)
            {
                _log.InfoFormatOrConsole("Use " + destinationDirectory + " as Target (NOT " + targetDirectoryName + ")");
            }

            return destinationDirectory.Trim();
        }
    }
}

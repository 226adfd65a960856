/*
 * Runs the workflow health checks and stores the active workstation data through
 * HealthMonitorRepository. Each check runs in its own unit of work, where it is recorded as done.
 * A check that returns a message has failed: the message is logged and, at most once per
 * ResendSystemErrorsAfter per check type, mailed as HTML with the documents involved. The disk
 * check stands apart: it reads the local drive directly and mails each time it fails. The public
 * overloads that take a string dictionary build the settings with HealthMonitorSettingFactory
 * first. Workstation insert, update, delete and lookup run through the same unit-of-work wrapper.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Workflow;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.HealthMonitor;
using valreza.Learning.Data.IRepositories.HealthMonitor;
using valreza.Learning.Data.Repositories.HealthMonitor;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Workflow;
using valreza.Learning.Domain.ValueObjects.Workflow;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.Learning.Core.Services.HealthMonitor
{
    /// <summary>
    /// Watches the workflow for the observation service: stations that stopped reporting, steps
    /// whose documents no station takes, documents in error, suspended or too long in the
    /// workflow, and the free disk and database space. Each check is noted as done; a failed check
    /// is mailed (IMailService) at most once per ResendSystemErrorsAfter.
    /// </summary>
    public class HealthMonitorService : ServiceBase.ServiceBase, IHealthMonitorService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(HealthMonitorService));

        // The states of documents still on their way through the workflow.
        private static readonly List<DocumentStatus> RunningStates = new List<DocumentStatus>
        {
            DocumentStatus.Ready, DocumentStatus.Created, DocumentStatus.CreatedWithOcr, DocumentStatus.InProcessing, DocumentStatus.Wait
        };

        /// <summary>
        /// Each call builds a new settings object from the key/value pairs, so the values are read
        /// again on every run.
        /// </summary>
        public void CheckHealth(Dictionary<string, string> settings)
        {
            CheckHealth(HealthMonitorSettingFactory.CreateFromConfiguration(settings));
        }

        public void CheckHealth(HealthMonitorSettings healthMonitorSettings)
        {
            // When disabled, nothing runs, not even the space checks. Otherwise the flags select
            // the workflow checks, while the disk and database checks always run, in this order.
            if (healthMonitorSettings.IsHealthCheckDisabled)
                return;
            if (healthMonitorSettings.CheckStationsActive)
                CheckStationsActive(healthMonitorSettings);
            if (healthMonitorSettings.CheckStationsNotStartedProcessingStepsActive)
                CheckStationsNotStarted(healthMonitorSettings);
            if (healthMonitorSettings.CheckErrorDocuments)
                CheckErrorDocuments(healthMonitorSettings);
            if (healthMonitorSettings.Check4ToOldDocuments)
                CheckDocumentsTooOld(healthMonitorSettings);
            if (healthMonitorSettings.CheckSuspendedDocuments)
                CheckSuspendedDocuments(healthMonitorSettings);
            CheckDiskSpaceError(healthMonitorSettings);
            CheckDatabaseSpaceError(healthMonitorSettings);
        }

        public void CheckStationsActive(Dictionary<string, string> settings)
        {
            CheckStationsActive(HealthMonitorSettingFactory.CreateFromConfiguration(settings));
        }

        public void CheckErrorDocuments(Dictionary<string, string> settings)
        {
            CheckErrorDocuments(HealthMonitorSettingFactory.CreateFromConfiguration(settings));
        }

        public void CheckDocumentsTooOld(Dictionary<string, string> settings)
        {
            CheckDocumentsTooOld(HealthMonitorSettingFactory.CreateFromConfiguration(settings));
        }

        public void CheckStationsNotStarted(Dictionary<string, string> settings)
        {
            CheckStationsNotStarted(HealthMonitorSettingFactory.CreateFromConfiguration(settings));
        }

        public void CheckSuspendedDocuments(Dictionary<string, string> settings)
        {
            CheckSuspendedDocuments(HealthMonitorSettingFactory.CreateFromConfiguration(settings));
        }

        public bool CheckDiskSpaceError(Dictionary<string, string> settings)
        {
            return CheckDiskSpaceError(HealthMonitorSettingFactory.CreateFromConfiguration(settings));
        }

        /// <summary>
        /// The settings are the profile's custom settings whose keys start with "HealthMonitor_".
        /// </summary>
        public HealthMonitorSettings GetHealthMonitorSettingsFromProfile(Profile profile)
        {
            // Only keys with the factory's prefix, compared case-sensitively, are passed on;
            // ToDictionary throws if two settings share a key.
            var settings = profile.CustomSettings
                .Where(s => s.Key.StartsWith(HealthMonitorSettingFactory.Prefix, StringComparison.Ordinal))
                .ToDictionary(s => s.Key, s => s.Value);
            return HealthMonitorSettingFactory.CreateFromConfiguration(settings);
        }

        /// <summary>
        /// True when the database is closer than CheckDatabaseSpace MB to MaxDatabaseSpace.
        /// </summary>
        public bool CheckDatabaseSpaceError(HealthMonitorSettings healthMonitorSettings)
        {
            return Check(HealthCheckType.DatabaseSize, healthMonitorSettings, repository =>
            {
                // name and size alternate, e.g. ["db", "512.00 MB"]
                List<string> size = repository.GetSizeOfDatabase();
                // The number is the text before the first space in the second entry, e.g. "512.00
                // MB" gives 512.0. With fewer than two entries the size counts as 0.
                double sizeInMb = size.Count < 2 ? 0 : double.Parse(size[1].Split(' ')[0], CultureInfo.InvariantCulture);
                // With MaxDatabaseSpace 10000 and CheckDatabaseSpace 1000, sizes above 9000 MB
                // fail the check; exactly 9000 passes.
                bool error = sizeInMb > healthMonitorSettings.MaxDatabaseSpace - healthMonitorSettings.CheckDatabaseSpace;
                return error ? string.Format("Datenbank {0}: {1} MB von {2} MB belegt", size[0], sizeInMb, healthMonitorSettings.MaxDatabaseSpace) : null;
            }, null);
        }

        public void Insert(ActiveWorkstation station)
        {
            // Each write commits in its own unit of work, apart from any other call.
            Use(repository => repository.Insert(station));
        }

        public void Delete(ActiveWorkstation station)
        {
            Use(repository => repository.Delete(station));
        }

        public void Update(ActiveWorkstation station)
        {
            Use(repository => repository.Update(station));
        }

        public List<ActiveWorkstation> GetWorkStationConfigsByProcessingStep(int processingStep)
        {
            // Every active workstation is loaded and then filtered in memory; the by-station
            // lookup below works the same way.
            return GetAllActiveWorkstations().Where(s => s.ProcessingStep == processingStep).ToList();
        }

        public List<ActiveWorkstation> GetWorkStationConfigsByStationId(int stationId)
        {
            return GetAllActiveWorkstations().Where(s => s.WorkstationId == stationId).ToList();
        }

        public void ResetAllActiveWorkstations()
        {
            Use(repository => repository.ResetAllActiveWorkstations());
        }

        public void SetStoragePath(string workflowName, string storagePath)
        {
            Use(repository => repository.SetStoragePath(workflowName, storagePath));
        }

        public string GetStoragePath(string workflowName)
        {
            string result = null;
            // The lambda stores the value in the outer local, which is read after the unit of work
            // has been committed and disposed.
            Use(repository => result = repository.GetStoragePath(workflowName));
            return result;
        }

        private List<ActiveWorkstation> GetAllActiveWorkstations()
        {
            List<ActiveWorkstation> result = null;
            Use(repository => result = repository.GetAllActiveWorkstations());
            return result;
        }

        private void CheckStationsActive(HealthMonitorSettings settings)
        {
            Check(HealthCheckType.ActiveStations, settings, repository =>
            {
                // Stations whose last report is older than now minus StationInactiveTolerance
                // count as inactive; the message lists them as "name (id)".
                var inactive = repository.GetInactiveWorkstations(DateTime.Now - settings.StationInactiveTolerance);
                return inactive.Count == 0 ? null
                    : "Stationen ohne Meldung: " + string.Join(", ", inactive.Select(s => s.ComputerName + " (" + s.WorkstationId + ")"));
            }, null);
        }

        /// <summary>
        /// Documents that wait longer than StationNotStartedTolerance for a step that no active
        /// station works on.
        /// </summary>
        private void CheckStationsNotStarted(HealthMonitorSettings settings)
        {
            // Declared outside the lambda so that the documents callback, which runs after the
            // unit of work, can pass the same list to the mail.
            List<HealthMonitorDocument> waiting = null;
            Check(HealthCheckType.StationsNotStarted, settings, repository =>
            {
                // The steps that at least one active workstation works on.
                var activeSteps = new HashSet<int>(repository.GetAllActiveWorkstations().Select(s => s.ProcessingStep));
                // Only Ready documents unchanged since the tolerance cutoff count. Those whose
                // NextStep is in the active set are left out.
                waiting = repository.GetDocumentsLastChangeOnOlderThen(DateTime.Now - settings.StationNotStartedTolerance, new List<DocumentStatus> { DocumentStatus.Ready })
                    .Where(d => !activeSteps.Contains(d.NextStep)).ToList();
                return waiting.Count == 0 ? null
                    : "Keine Station für die Schritte: " + string.Join(", ", waiting.Select(d => d.NextStep).Distinct());
            }, () => waiting);
        }

        private void CheckErrorDocuments(HealthMonitorSettings settings)
        {
            CheckDocuments(HealthCheckType.ErrorDocuments, settings, "Dokumente mit Fehler", repository => repository.GetDocumentsWithError());
        }

        private void CheckDocumentsTooOld(HealthMonitorSettings settings)
        {
            // Only documents still in a running state count, measured by creation time, not last
            // change.
            CheckDocuments(HealthCheckType.DocumentsInSystemTime, settings, "Dokumente zu lange im Workflow",
                repository => repository.GetDocumentsCreationTimeOlderThen(DateTime.Now - settings.DocumentInWorkflowTolerance, RunningStates));
        }

        private void CheckSuspendedDocuments(HealthMonitorSettings settings)
        {
            CheckDocuments(HealthCheckType.SuspendedDocuments, settings, "Angehaltene Dokumente",
                repository => repository.GetDocumentsLastChangeOnOlderThen(DateTime.Now, new List<DocumentStatus> { DocumentStatus.Suspended }));
        }

        /// <summary>
        /// True when the drive of the support path (else of the working directory) has less than
        /// CheckDiskSpace MB free.
        /// </summary>
        private bool CheckDiskSpaceError(HealthMonitorSettings settings)
        {
            // A blank support path falls back to the process's working directory.
            string path = string.IsNullOrWhiteSpace(settings.SupportPath) ? Environment.CurrentDirectory : settings.SupportPath;
            // GetFullPath resolves a relative path first, so GetPathRoot always yields the drive
            // root, e.g. "C:\".
            var drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path)));
            // Integer division rounds down, e.g. 1,572,864 bytes gives 1 MB; free space equal to
            // CheckDiskSpace passes.
            long freeMb = drive.AvailableFreeSpace / (1024 * 1024);
            if (freeMb >= settings.CheckDiskSpace)
                return false;
            string message = string.Format("Laufwerk {0}: nur {1} MB frei", drive.Name, freeMb);
            _log.Error(message);
            // This mail skips Check, so no resend interval and no done record apply to it; each
            // failed run sends another one.
            Report("HealthMonitor: Speicherplatz", message, new List<HealthMonitorDocument>());
            return true;
        }

        private void CheckDocuments(HealthCheckType checkType, HealthMonitorSettings settings, string headline,
            Func<HealthMonitorRepository, List<HealthMonitorDocument>> find)
        {
            List<HealthMonitorDocument> documents = null;
            Check(checkType, settings, repository =>
            {
                documents = find(repository);
                // The message gives only the count, e.g. "Dokumente mit Fehler: 3", while the
                // documents themselves go to the mail.
                return documents.Count == 0 ? null : headline + ": " + documents.Count;
            }, () => documents);
        }

        /// <summary>
        /// Runs one check; a message means it failed. The failure is mailed unless it was
        /// reported less than ResendSystemErrorsAfter ago.
        /// </summary>
        private bool Check(HealthCheckType checkType, HealthMonitorSettings settings, Func<HealthMonitorRepository, string> check,
            Func<List<HealthMonitorDocument>> documents)
        {
            // Both values are set inside the unit of work and read after it is committed.
            string message = null;
            bool report = false;
            Use(repository =>
            {
                message = check(repository);
                // The check is recorded as done whether it passed or failed.
                repository.SetHealthCheckDone(checkType);
                // With a one-hour ResendSystemErrorsAfter and a report 30 minutes ago, the failure
                // is logged and true is returned, but no mail is sent.
                if (message != null && DateTime.Now - repository.GetLastErrorReportForType(checkType) >= settings.ResendSystemErrorsAfter)
                {
                    // The report time is committed before the mail goes out, so the next mail
                    // waits out the interval even if this send throws.
                    repository.SetHealthErrorReportedOn(checkType);
                    report = true;
                }
            });
            if (message == null)
                return false;
            _log.Error(message);
            if (report)
                Report("HealthMonitor: " + checkType, message, documents?.Invoke() ?? new List<HealthMonitorDocument>());
            return true;
        }

        private static void Report(string headline, string message, List<HealthMonitorDocument> documents)
        {
            string text = new HealthMonitorEmailHTMLBuilder().GetText(documents, headline, message);
            // The mail service is resolved from the kernel on each report.
            Kernel.Instance.Get<IMailService>().SendMail(headline, text);
        }

        private void Use(Action<HealthMonitorRepository> action)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                action(new HealthMonitorRepository(unitOfWork));
                // Commit runs only when the action completes; if it throws, the unit of work is
                // disposed without a commit and the exception goes to the caller.
                unitOfWork.Commit();
            }
        }
    }
}

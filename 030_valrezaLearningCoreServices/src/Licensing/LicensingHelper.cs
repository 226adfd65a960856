/*
 * Gates document processing on a licence and counts processed documents against it. Both public
 * actions first ask InitializeAndDesideUsage, which decides once per process whether licensing
 * applies. On excluded machines it runs UseNonLicense, which enforces an expiry derived from the
 * build timestamp and grants a fixed feature set once. When licensing applies and the container is
 * present and not in statistic mode, CheckBeforeAction verifies the database identity and licence
 * expiry through ILicensingService, and IncreaseAfterAction raises the counter. Separate helpers
 * locate the machine's .lic file and write a request file for one.
 */
#region Imports

using System;
using System.Security;
using System.Threading;
using valreza.AF.Common;
using valreza.AF.Common.DateAndTime;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Workflow;
using valreza.Data;
using valreza.Learning.Core.IServices.Licensing;
using valreza.Learning.Domain.Entities.Licensing;
using valreza.Workflow.Core;
using Ninject;

#endregion

namespace valreza.Learning.Core.Services.Licensing
{
    /// <summary>
    /// Prozesse überwachen um die Nutzung der Lizenzen zu überprüfen.
    ///
    /// Siehe Dokument in Doku!
    /// 
    /// </summary>
    public sealed class LicensingHelper
    {
        #region Fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(LicensingHelper));
        /// <summary>
        /// Null until UseLicensing first runs. After that it caches the decision for the life of
        /// the process, so the machine checks run only once.
        /// </summary>
        private static bool? _useLicensingMarker;
        /// <summary>
        /// Set after UseNonLicense has written its feature set, so the feature flags are assigned
        /// only on its first call.
        /// </summary>
        private static bool _isInitialized = false;

        #endregion

        #region Methods

        /// <summary>
        /// Lizenzzugang holen und Lizenz prüfen!
        ///
        /// - Datenbank für Lizenzzugang
        ///
        /// </summary>
        public static void CheckBeforeAction(DocumentContainer documentContainer)
        {
            // Returns false for a null or statistic-mode container, so such calls skip the licence
            // check even on licensed machines.
            bool useLicensing = InitializeAndDesideUsage(documentContainer);
            if (useLicensing)
            {
                ILicensingService licensingService = Kernel.Instance.Get<ILicensingService>();
                CheckLicense(licensingService);
            }
        }

        /// <summary>
        /// Das Lizenzeintrag erhöhen, weil das Dokument ist erfolgreich nach Transfer an DMS zugestellt.
        /// </summary>
        public static void IncreaseAfterAction(DocumentContainer documentContainer)
        {
            // Uses the same gate as CheckBeforeAction, so the counter only moves when licensing
            // applies and the container is present and not in statistic mode.
            bool useLicensing = InitializeAndDesideUsage(documentContainer);
            if (useLicensing)
            {
                ILicensingService licensingService = Kernel.Instance.Get<ILicensingService>();
                IncreaseLicenseCounter(licensingService, documentContainer);
            }
        }

        /// <summary>
        /// The licence file of this machine in the program folder (machine name with .lic); false when there is none.
        /// </summary>
        public static bool GetLicenceFile(out string fileName)
        {
            // The name comes from the machine name, so each machine looks for its own file. It is
            // returned even when the file is missing, so a caller can pass it to
            // CreateLicDummyFile.
            fileName = System.IO.Path.Combine(valreza.CaptureThis.Common.CaptureThisPathHelper.GetRootDir(), EnvironmentTools.MachineName + ".lic");
            return System.IO.File.Exists(fileName);
        }

        /// <summary>
        /// Writes the request that support needs to issue a licence for this machine: machine, user, time and program version.
        /// It holds no licence data.
        /// </summary>
        public static void CreateLicDummyFile(string fileName)
        {
            // WriteAllLines replaces any existing file of this name. The "s" format writes local
            // time in sortable form without a time zone.
            System.IO.File.WriteAllLines(fileName, new[]
            {
                "ComputerName=" + EnvironmentTools.MachineName,
                "User=" + Environment.UserName,
                "Created=" + DateTime.Now.ToString("s"),
                "Version=" + typeof(LicensingHelper).Assembly.GetName().Version
            });
        }

        /// <summary>
        /// Es soll das Licensing nicht für Debug-Rechner und für den CI-Server verwendet, falls ein Sonderlicense für den Test vorhanden sein sollte, bitte prüfen.
        /// </summary>
        public static bool UseLicensing()
        {
            if (!_useLicensingMarker.HasValue)
            {
                bool useLicensingFlag = true;
                // This test PC disables licensing without the warning that the other excluded
                // machines log.
                if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.D4_CapsLockTest))
                {
                    useLicensingFlag = false;
                }
                else
                {
                    // The name is lower-cased before comparison, so every listed name must be
                    // written in lower case to match.
                    string machinename = EnvironmentTools.MachineName.ToLower();
                    if (DebugTools.IsDevelperPC() || DebugTools.IsDemoPC() || DebugTools.IsTestPC() || DebugCTTools.IsAutomatedTestServer() ||
                        machinename == "testhost01.example" ||
                        machinename == "wks-a01.example" || machinename == "wks-a02.example" ||
                        machinename == "wks-b01.example" ||
                        machinename == "wks-c01.example" || machinename == "wks-c02.example" ||
                        machinename == "wks-d01.example" ||
                        machinename == "wks-e01.example" ||
                        machinename == "wks-f01.example" ||
                        machinename == "wks-g01.example" || machinename == "wks-g02.example" ||
                        machinename == "wks-h01.example" ||
                        machinename == "wks-i01.example" ||
                        machinename == "wks-j01.example" || machinename == "wks-k01.example" ||
                        machinename == "wks-l01.example" || machinename == "wks-l02.example" ||
                        machinename == "wks-m01.example" ||
                        machinename == "wks-n01.example" ||
                        machinename == "wks-o01.example" || machinename == "wks-o02.example" || machinename == "wks-p01.example" ||
                        machinename == "wks-q01.example" || machinename == "wks-r01.example")
                    {
                        useLicensingFlag = false;
                        _log.WarnFormat("Valreza CaptureThis! Lizenz wird nicht verwendet!");
                    }
                }
                _useLicensingMarker = useLicensingFlag;
            }

            return _useLicensingMarker.Value;
        }

        private static bool InitializeAndDesideUsage(DocumentContainer documentContainer)
        {
            // UseNonLicense runs on every action of an unlicensed machine, so its date checks are
            // repeated each time.
            bool useLicensing = UseLicensing();
            if (!useLicensing)
            {
                UseNonLicense();
                // es soll die Funktion trotzdem ausgeführt werden, sonst ist die Licensing-Tabelle nicht gefüllt
            }

            // This test comes after UseNonLicense, so a null or statistic-mode container on an
            // unlicensed machine still goes through the build-date expiry.
            if (documentContainer == null || documentContainer.IsStatisticMode)
            {
                useLicensing = false;
                return useLicensing;
            }

            return useLicensing;
        }

        /// <summary>
        /// Überprüfung der ID-Einträge (IP's, Machine-GUID, DiskC Serial Key)
        /// </summary>
        internal static void CheckLicense(ILicensingService licensingService)
        {
            // Feature settings must already be loaded. Otherwise the action aborts with
            // OperationCanceledException instead of running unchecked.
            LearningSettings learningSettings = Kernel.Instance.Get<LearningSettings>();
            if (!learningSettings.AreFeaturesLoaded)
                throw new OperationCanceledException("Lizenzeinstellungen wurden nicht geladen!");


            // License
            IDbIdentityService dbIdentityService = Kernel.Instance.Get<IDbIdentityService>();
            // In Sales-Version wird ein anderer Modus für die ID-Prüfung verwendet, weil sie mehrere IP-Adressen haben könnte.
            IdCheckMethodEnum idCheckModus = IdCheckMethodEnum.IpList;
            if (licensingService.SalesVersion)
                idCheckModus = IdCheckMethodEnum.TcpConnection;
            // The server of a newly created connection is what CheckID validates, and it is also
            // logged if the check throws.
            string server = Kernel.Instance.Get<IDBConnectionFactory>().Create().Server;

            // Machine und DB vorhanden??
            bool isIdOk = false;
            try
            {
                isIdOk = dbIdentityService.CheckID(idCheckModus, server);
            }
            catch (Exception e)
            {
                // Logged together with the server, then rethrown unchanged to the caller.
                _log.ErrorFormat("{0} at {1}", e, server);
                throw;
            }

            if (!isIdOk)
            {
                string msg = "Datenbank konnte nicht authentifiziert werden. Hat sich die IP-Adresse des Servers geändert?";
                _log.Fatal(msg);
                // Only non-interactive processes wait one minute before the exception. Interactive
                // sessions fail at once.
                if (!Environment.UserInteractive)
                    Thread.Sleep(TimeSpan.FromMinutes(1));
                throw new SecurityException(msg);
            }

            DateTime now = Kernel.Instance.Get<IDateTimeFactory>().Now;
            bool isCounterEnabeld;
            int documentMaxCount;
            int daysToExpiredCount;

            // The same timestamp is used for all three licence calls, so they all judge the
            // licence at one moment.
            licensingService.CheckExpiredLicenses(now);

            documentMaxCount = licensingService.GetDocumentMaxCount(out isCounterEnabeld, out daysToExpiredCount, now);
            // Only a licence without an enabled counter is tested for expiry here. With the
            // counter enabled, the method ends after CheckExpiredLicenses.
            if (isCounterEnabeld == false)
            {
                bool isExpared = licensingService.IsLicenseExpired(documentMaxCount, now);

                if (isExpared)
                {
                    // Unlike the identity failure, this one-minute delay also applies in
                    // interactive sessions.
                    string msg = "Ihre Lizenz ist abgelaufen";
                    _log.Fatal(msg);
                    // Verhindern von Benutzung
                    Thread.Sleep(TimeSpan.FromMinutes(1));
                    throw new SecurityException(msg); // SecurityException ist eine Erklärung für Benutzer, sonst wird eine Exception vom System gestartet
                }
            }
        }

        /// <summary>
        /// Hochzahlen von CopyCounter, falls Lizenz ok ist..
        /// </summary>
        private static void IncreaseLicenseCounter(ILicensingService licensingService, DocumentContainer documentContainer)
        {
            if (licensingService == null)
                throw new ArgumentNullException("licensingService");
            if (documentContainer == null)
                throw new ArgumentNullException("documentContainer");

            // If StatisticMode don't add to CopyCounter
            if (!documentContainer.IsStatisticMode)
            {
                // The settings check is repeated because IncreaseAfterAction does not go through
                // CheckLicense.
                LearningSettings learningSettings = Kernel.Instance.Get<LearningSettings>();
                if (!learningSettings.AreFeaturesLoaded)
                    throw new OperationCanceledException("Lizenzeinstellungen wurden nicht geladen!");

                // With file-based accounting, each document counts as one. Otherwise pages count:
                // a PropPageCount of 5 adds 5, and 0 or less still adds 1 through Math.Max.
                if (learningSettings.FileBasedAccounting)
                {
                    licensingService.IncreaseCounter(1);
                }
                else
                {
                    int counter = Math.Max(1, documentContainer.PropPageCount);
                    licensingService.IncreaseCounter(counter);
                }
            }
            else
            {
                // Don't Increase Counter!
            }
        }

        internal static void UseNonLicense()
        {
            // Watch Timestamp for Linker
            DateTime buildTime = BuildDateTool.RetrieveLinkerTimestamp();
            DateTime now = DateTime.Now;
            // A linker timestamp later than the current clock is treated as an invalid system time
            // and aborts the action.
            if (buildTime > now)
            {
                throw new OperationCanceledException("System datetime is invalid!");
            }
            DateTime expireDateWarning = buildTime.AddMonths(6);
            DateTime expireDate = buildTime.AddMonths(3);

            // On these PCs expiry is always 30 days after now and the warning 16 days after now,
            // so neither the exception nor the delay below is reached.
            if (DebugTools.IsValrezaPC())
            {
                expireDate = DateTime.Now.AddDays(30); // Ende verlaengert im Abstand von 30 Tagen ab heute
            }
            else
            {
                // Expiry is 31 December of the year three months after the build. A May build
                // gives August, so that year's end. A November build gives February, so the end of
                // the following year.
                expireDate = new DateTime(buildTime.AddMonths(3).Year, 12, 31);
            }
            // The warning window is the last 14 days, for example from 17 December when expiry is
            // 31 December.
            expireDateWarning = expireDate.AddDays(-14);

            string message;
            if (expireDate < now)
            {
                message = "No License active -> Default expired!!!";
                _log.FatalFormat(message);
                throw new OperationCanceledException(message);
            }
            // In the warning window processing continues, but each call logs and then sleeps one
            // minute.
            if (expireDateWarning < now)
            {
                message = "No License active -> Default expired!!! Contact Valreza!";
                _log.ErrorFormat(message);
                Thread.Sleep(TimeSpan.FromMinutes(1));
            }

            // Features are granted once per process. Later calls repeat only the date checks.
            if (!_isInitialized)
            {
                LearningSettings learningSettings = Kernel.Instance.Get<LearningSettings>();
                // Starts from NotAvailable and ORs in each flag, so the result is exactly the
                // listed features, with LicenseType set to Complete.
                learningSettings.AvailableFeatures = valreza.Licensing.Features.NotAvailable;
                learningSettings.AvailableFeatures |= valreza.Licensing.Features.RunLearningService;
                learningSettings.AvailableFeatures |= valreza.Licensing.Features.CloudCt;
                learningSettings.AvailableFeatures |= valreza.Licensing.Features.UseSeparation;
                learningSettings.AvailableFeatures |= valreza.Licensing.Features.WriteTimeValues;
                learningSettings.AvailableFeatures |= valreza.Licensing.Features.PhysicalFileDeletion;

                learningSettings.AvailableFeatures |= valreza.Licensing.Features.CommunicationPlatform;
                learningSettings.AvailableFeatures |= valreza.Licensing.Features.ContoRobot;

                learningSettings.AvailableFeatures |= valreza.Licensing.Features.OutlookIntegration;

                learningSettings.AvailableFeatures |= valreza.Licensing.Features.GdPictureOnline;
                learningSettings.AvailableFeatures |= valreza.Licensing.Features.EnterpriseQueryMaximumNumberOfHidsExceeded;
                learningSettings.AvailableFeatures |= valreza.Licensing.Features.DocumentClassifier;
                learningSettings.AvailableFeatures |= valreza.Licensing.Features.ImportExport;

                learningSettings.AvailableFeatures |= valreza.Licensing.Features.OrderRobot;
                learningSettings.LicenseType = valreza.Licensing.LicenseType.Complete;
                _isInitialized = true;
            }
        }
        #endregion
    }
}

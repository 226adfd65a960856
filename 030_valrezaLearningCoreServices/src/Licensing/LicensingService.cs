using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Core.IServices.Licensing;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Domain.Entities.Licensing;
using valreza.Learning.Domain.ValueObjects.Licensing;
using Ninject;

namespace valreza.Learning.Core.Services.Licensing
{
    /// <summary>
    /// The licence of this database: its feature entries (LciFeatureAccounts, encrypted against the
    /// database id) and the recognized-document counters per client (LciAssemblyManagement).
    /// A counting feature ("Dokumente:N", "DummyDokumente:N", "DummyDokumentePersistent:N",
    /// "Unlimitiert", "DummyUnlimitiert") grants N documents, or any number, from its activation
    /// to its expiration date; the documents used are the counter of all clients together.
    /// Features are only ever stored as activated elsewhere: this service makes no licence.
    /// </summary>
    public class LicensingService : ServiceBase.ServiceBase, ILicensingService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LicensingService));

        private static readonly string[] CountingFeatures = { "Dokumente:", "DummyDokumente:", "DummyDokumentePersistent:", "Unlimitiert", "DummyUnlimitiert" };

        // A licence is reported as soon expiring within this time, and as nearly used up below
        // this share of its documents.
        private static readonly TimeSpan SoonExpiring = TimeSpan.FromDays(14);
        private const double NearlyUsedUpShare = 0.1;

        public bool SalesVersion
        {
            get { return false; }
        }

        public bool LicenseRepositoryExists
        {
            get { return true; }
        }

        public void CreateInitialLicense()
        {
            CreateInitialFeatureValidationEntry();
        }

        public void IncreaseCounter(int count)
        {
            new RecognizedDocumentsCalculator(this).IncreaseCounter(Kernel.Instance.Get<IDBConnectionFactory>().Create(), count);
        }

        /// <summary>
        /// Expired when no counting feature is active at the given time, or its documents are used.
        /// </summary>
        public bool IsLicenseExpired(int maxDocumentCount, DateTime actual)
        {
            FeatureData license = GetActualCountingLicense(actual);
            if (license == null)
                return true;
            if (BitToCount(license.Feature) < 0)
                return false;
            return UsedDocuments() >= maxDocumentCount;
        }

        public LicensingData GetSingleLicense(Guid clientId)
        {
            return Use(repository => repository.GetLicensingData(clientId));
        }

        public ICollection<LicensingData> GetAllLicensingData()
        {
            return Use(repository => repository.GetAllLicensingData());
        }

        public List<FeatureData> GetAllFeatureData()
        {
            return Use(repository => repository.GetAllFeatureData(repository.GetOrCreateDataBaseID().ToString()));
        }

        /// <summary>
        /// This client's and all clients' counters as the database holds them.
        /// </summary>
        public RecognizedDocumentCounter GetRecognizedDocumentCounterFromDB()
        {
            Guid clientId = new ClientCounterRegistryRepository().GetOrCreateRecognizedDocumentCounter(GetOrCreateDataBaseID()).ClientComputerId;
            LicensingData client = GetSingleLicense(clientId);
            LicensingData global = GetSingleLicense(LicensingData.ValbeNorlientId);
            return new RecognizedDocumentCounter(clientId, client?.Count ?? 0, global?.Count ?? 0, client?.Date ?? DateTime.MinValue);
        }

        public void AddFeature(FeatureData featureData)
        {
            featureData.Encrypt();
            Use(repository => repository.InsertFeatureData(featureData));
        }

        public void RemoveFeature(FeatureData featureData)
        {
            Use(repository => repository.DeleteFeatureData(featureData));
        }

        public void Add(LicensingData licensingData)
        {
            Use(repository => repository.InsertLicensingData(licensingData));
        }

        public void Update(LicensingData licensingData)
        {
            Use(repository => repository.UpdateLicensingData(licensingData));
        }

        public void Delete(LicensingData licensingData)
        {
            Use(repository => repository.DeleteLicensingData(licensingData));
        }

        public void CreateInitialFeatureValidationEntry()
        {
            Use(repository => repository.CreateInitialFeatureValidationEntry(repository.GetOrCreateDataBaseID()));
        }

        public Guid GetOrCreateDataBaseID()
        {
            return Use(repository => repository.GetOrCreateDataBaseID());
        }

        public LicensingStatus GetLicensingStatus()
        {
            DateTime now = DateTime.Now;
            bool isInfinite;
            int used;
            int maxCount = GetDocumentMaxCount(out isInfinite, out used, now);
            return new LicensingStatus
            {
                MaxCount = maxCount,
                ExpiredCount = used,
                IsInfinite = isInfinite,
                IsLicenseExpired = IsLicenseExpired(maxCount, now),
                CurrentIntervalCounter = used,
                TimeStamp = now,
                LicenseOveruseCheckResult = CheckLicenseForPossibleOverusage()
            };
        }

        /// <summary>
        /// The documents of the counting feature active at the given time (0 without one); an
        /// unlimited feature reports isInfiniteDocumentCount. expiredCounter is the documents used.
        /// </summary>
        public int GetDocumentMaxCount(out bool isInfiniteDocumentCount, out int expiredCounter, DateTime checkLicenseTime)
        {
            FeatureData license = GetActualCountingLicense(checkLicenseTime);
            int count = license == null ? 0 : BitToCount(license.Feature);
            isInfiniteDocumentCount = count < 0;
            expiredCounter = UsedDocuments();
            return Math.Max(0, count);
        }

        /// <summary>
        /// Deactivates the features whose expiration date has passed.
        /// </summary>
        public void CheckExpiredLicenses(DateTime dateTime)
        {
            foreach (FeatureData feature in GetAllFeatureData().Where(f => f.Active && f.ExpirationDate < dateTime))
            {
                _log.WarnFormat("Lizenz abgelaufen: {0}", feature.Feature);
                feature.Active = false;
                feature.Encrypt();
                Use(repository => repository.UpdateFeatureData(feature));
            }
        }

        public FeatureData GetLastCountingFeature(DateTime dateTime)
        {
            return GetAllFeatureData().Where(f => IsCountingFeature(f.Feature) && f.ActivationDate <= dateTime)
                .OrderBy(f => f.ActivationDate).LastOrDefault();
        }

        /// <summary>
        /// The documents a counting feature grants: -1 for unlimited, 0 for any other feature.
        /// </summary>
        public int BitToCount(string featureText)
        {
            if (string.IsNullOrEmpty(featureText) || !IsCountingFeature(featureText))
                return 0;
            if (featureText.Contains("Unlimitiert"))
                return -1;
            int count;
            if (!int.TryParse(featureText.Split(':')[1], out count))
                throw new FormatException("Documentcount konnte nicht geparst werden.");
            return count;
        }

        /// <summary>
        /// The validation entry that every licensed database holds.
        /// </summary>
        public bool IsSpecialFeature(string featureText)
        {
            return featureText != null && featureText.StartsWith("Validierungsdaten", StringComparison.Ordinal);
        }

        public bool IsCountingFeature(string featureText)
        {
            return featureText != null && CountingFeatures.Any(f => featureText.StartsWith(f, StringComparison.Ordinal));
        }

        /// <summary>
        /// The active counting feature valid at the given time, the latest activated one first.
        /// </summary>
        public FeatureData GetActualCountingLicense(DateTime dateTime)
        {
            return GetAllFeatureData()
                .Where(f => f.Active && IsCountingFeature(f.Feature) && f.ActivationDate <= dateTime && dateTime <= f.ExpirationDate)
                .OrderBy(f => f.ActivationDate).LastOrDefault();
        }

        public void RemoveActualDummyLicense(DateTime dateTime)
        {
            FeatureData license = GetActualCountingLicense(dateTime);
            if (license != null && license.Feature.StartsWith("Dummy", StringComparison.Ordinal))
                RemoveFeature(license);
        }

        public void DeleteAllFeatureData()
        {
            Use(repository => repository.DeleteAllFeatureData());
        }

        /// <summary>
        /// Licences are made by the licence server alone; this service refuses.
        /// </summary>
        public string CreateLicense(int[] features, DateTime expiryDate, out string response)
        {
            response = "Lizenzen werden nur vom Lizenzserver erstellt.";
            return null;
        }

        public FeatureData GetValidatingFeature()
        {
            return Use(repository => repository.GetOrCreateValidationLine(repository.GetOrCreateDataBaseID().ToString()));
        }

        public bool LicenseSoonExpiring(out string message)
        {
            FeatureData license = GetActualCountingLicense(DateTime.Now);
            bool soon = license != null && license.ExpirationDate - DateTime.Now < SoonExpiring;
            message = soon ? string.Format("Ihre Lizenz läuft am {0:d} ab.", license.ExpirationDate) : string.Empty;
            return soon;
        }

        public void DeleteLicenseInfo()
        {
            Use(repository => repository.DeleteLicenseInfo());
        }

        /// <summary>
        /// True (with a message) when less than a tenth of the licence's documents is left.
        /// </summary>
        public bool CheckLicenseCount(out string message)
        {
            bool isInfinite;
            int used;
            int max = GetDocumentMaxCount(out isInfinite, out used, DateTime.Now);
            bool nearlyUsedUp = !isInfinite && max - used < max * NearlyUsedUpShare;
            message = nearlyUsedUp ? string.Format("Von Ihrer Lizenz sind noch {0} von {1} Dokumenten frei.", Math.Max(0, max - used), max) : string.Empty;
            return nearlyUsedUp;
        }

        public bool CheckIP(out string message)
        {
            string server = Kernel.Instance.Get<IDBConnectionFactory>().Create().Server;
            bool ok = Kernel.Instance.Get<IDbIdentityService>().CheckIP(server);
            message = ok ? string.Empty : "Die IP-Adresse des Datenbankservers " + server + " ist nicht lizenziert.";
            return ok;
        }

        /// <summary>
        /// The database must be the licensed one, and a counting feature must be active with
        /// documents left. The check runs whatever the caller passes.
        /// </summary>
        public bool CheckLicense(bool checkLicense)
        {
            string server = Kernel.Instance.Get<IDBConnectionFactory>().Create().Server;
            IdCheckMethodEnum idCheckMethod = SalesVersion ? IdCheckMethodEnum.TcpConnection : IdCheckMethodEnum.IpList;
            if (!Kernel.Instance.Get<IDbIdentityService>().CheckID(idCheckMethod, server))
            {
                _log.Fatal("Datenbank konnte nicht authentifiziert werden.");
                return false;
            }
            DateTime now = DateTime.Now;
            CheckExpiredLicenses(now);
            bool isInfinite;
            int maxCount = GetDocumentMaxCount(out isInfinite, out _, now);
            return !IsLicenseExpired(maxCount, now);
        }

        public LicenseOveruseCheckResult CheckLicenseForPossibleOverusage()
        {
            FeatureData license = GetActualCountingLicense(DateTime.Now);
            if (license == null)
                return null;
            int max = BitToCount(license.Feature);
            int used = UsedDocuments();
            if (max < 0)
                return new LicenseOveruseCheckResult(false, "Unlimitiert") { IsUnlimited = true, IntervalStart = license.ActivationDate, IntervalEnd = license.ExpirationDate };
            var result = CheckLicenseForPossibleOverusage(max, used, used, license.ActivationDate);
            result.IntervalEnd = license.ExpirationDate;
            return result;
        }

        /// <summary>
        /// Projects the documents used per day since the interval start onto a year: more than the
        /// licence grants is a possible overuse.
        /// </summary>
        public LicenseOveruseCheckResult CheckLicenseForPossibleOverusage(int maxTotalDocuments, int documentCountForLicenseInterval, int usedTotalDocuments, DateTime licenseIntervalStartDate)
        {
            double days = Math.Max(1, (DateTime.Now - licenseIntervalStartDate).TotalDays);
            var result = new LicenseOveruseCheckResult(false, null)
            {
                IntervalStart = licenseIntervalStartDate,
                IntervalEnd = licenseIntervalStartDate.AddYears(1),
                DocumentsTotalAtBeginningOfInterval = maxTotalDocuments,
                DocumentsUsedInInterval = documentCountForLicenseInterval,
                DocumentsRemainingInInterval = maxTotalDocuments - usedTotalDocuments,
                DailyDocumentRatio = documentCountForLicenseInterval / days
            };
            result.PossibleOverusageDetected = result.EstimatedDocumentsPerYear > maxTotalDocuments;
            result.Message = result.PossibleOverusageDetected
                ? string.Format("Voraussichtlich {0} Dokumente im Jahr, lizenziert sind {1}.", result.EstimatedDocumentsPerYear, maxTotalDocuments)
                : string.Empty;
            return result;
        }

        public bool IsDatabaseWithExistingLicense()
        {
            return Use(repository => repository.IsDatabaseWithExistingLicense());
        }

        /// <summary>
        /// The documents counted for all clients together.
        /// </summary>
        private int UsedDocuments()
        {
            return GetSingleLicense(LicensingData.ValbeNorlientId)?.Count ?? 0;
        }

        private T Use<T>(Func<LicensingRepository, T> action)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                T result = action(new LicensingRepository(unitOfWork));
                unitOfWork.Commit();
                return result;
            }
        }

        private void Use(Action<LicensingRepository> action)
        {
            Use(repository =>
            {
                action(repository);
                return true;
            });
        }
    }
}

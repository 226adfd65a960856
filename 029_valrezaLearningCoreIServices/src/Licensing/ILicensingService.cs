using System;
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Licensing;
using valreza.Learning.Domain.ValueObjects.Licensing;

namespace valreza.Learning.Core.IServices.Licensing
{
    /// <summary>
    /// Licence creation, feature storage and document-count enforcement.
    /// </summary>
    public interface ILicensingService : IService
    {
        /// <summary>
        /// Creates the initial license.
        /// </summary>
        void CreateInitialLicense();

        /// <summary>
        /// A read-only flag on the service, with no setter in this contract.
        /// </summary>
        bool SalesVersion { get; }

        /// <summary>
        /// Gets a value indicating whether the ICS license check (<see cref="LicenseRepository"/>) exists.
        /// </summary>
        bool LicenseRepositoryExists { get; }

        /// <summary>
        /// Method to increase counter
        /// </summary>
        /// <param name="count">count</param>
        void IncreaseCounter(int count);

        /// <summary>
        /// Description: Determines whether expired by given time.
        /// ExpireDate: 
        /// bit 0: 08.10.2018
        /// bit 1: 10.09.2018 in verification
        /// bit 2: 10.09.2018 in development
        /// </summary>
        /// <param name="maxDocumentCount">The given date counter</param>
        /// <param name="actual">The given time</param>
        bool IsLicenseExpired(int maxDocumentCount, DateTime actual);

        /// <summary>
        /// Returns the licensing data row for this client if found. Null otherwise
        /// </summary>
        /// <param name="clientId"></param>
        /// <returns></returns>
        LicensingData GetSingleLicense(Guid clientId);

        /// <summary>
        /// Returns an array of all licensing data entries in the database
        /// </summary>
        /// <returns></returns>
        ICollection<LicensingData> GetAllLicensingData();

        /// <summary>
        /// Returns an list of all licensing ids in the database
        /// </summary>
        /// <returns></returns>
        List<FeatureData> GetAllFeatureData();

        /// <summary>
        /// Gets the counter from the database. New: ICS 3.0.2
        /// </summary>
        RecognizedDocumentCounter GetRecognizedDocumentCounterFromDB();

        /// <summary>
        /// Method to add new featureData [featureData]
        /// </summary>
        /// <param name="featureData">license data to write</param>
        void AddFeature(FeatureData featureData);

        /// <summary>
        /// Method to delete featureData [featureData]
        /// </summary>
        /// <param name="featureData">feature data to delete</param>
        void RemoveFeature(FeatureData featureData);

        /// <summary>
        /// Write licensing entry for this client and license
        /// </summary>
        /// <param name="licensingData">the license data to write</param>
        /// 
        void Add(LicensingData licensingData);

        /// <summary>
        /// Method to update a licenseData [licensingData]
        /// </summary>
        /// <param name="licensingData">licenseData to update</param>
        void Update(LicensingData licensingData);

        /// <summary>
        /// Write zero licensing entry for this client
        /// </summary>
        /// <param name="licensingData">the license data to delete</param>
        /// 
        void Delete(LicensingData licensingData);

        /// <summary>
        /// Needed from the updatelicence update script
        /// </summary>
        void CreateInitialFeatureValidationEntry();

        /// <summary>
        /// Gets the unique mssql server instance id.
        /// </summary>
        Guid GetOrCreateDataBaseID();

        /// <summary>
        /// Gets the installed licenses
        /// </summary>
        LicensingStatus GetLicensingStatus();
        /// <summary>
        /// Returns the maximum document count. The infinite-count flag and the expired counter are
        /// returned through out parameters.
        /// </summary>
        int GetDocumentMaxCount(out bool isInfiniteDocumentCount, out int expiredCounter, DateTime checkLicenseTime);
        void CheckExpiredLicenses(DateTime dateTime);
        /// <summary>
        /// Every date-based lookup takes the time explicitly, so callers control the reference
        /// date.
        /// </summary>
        FeatureData GetLastCountingFeature(DateTime dateTime);

        /// <summary>
        /// Converts a feature text to a count. IsCountingFeature and IsSpecialFeature classify the
        /// same text.
        /// </summary>
        int BitToCount(string featureText);
        bool IsSpecialFeature(string featureText);
        bool IsCountingFeature(string featureText);
        FeatureData GetActualCountingLicense(DateTime dateTime);
        void RemoveActualDummyLicense(DateTime dateTime);
        void DeleteAllFeatureData();
        /// <summary>
        /// Returns the licence string, with an additional response through an out parameter.
        /// </summary>
        string CreateLicense(int[] features, DateTime expiryDate, out string response);
        FeatureData GetValidatingFeature();
        /// <summary>
        /// Check methods that return a bool also provide a message through an out parameter for
        /// display.
        /// </summary>
        bool LicenseSoonExpiring(out string message);
        void DeleteLicenseInfo();
        bool CheckLicenseCount(out string message);
        bool CheckIP(out string message);
        /// <summary>
        /// The checkLicense argument is passed to the check and the result is a bool.
        /// </summary>
        bool CheckLicense(bool checkLicense);

        LicenseOveruseCheckResult CheckLicenseForPossibleOverusage();
        /// <summary>
        /// Explicit-value overload, which lets the overuse computation be run without reading
        /// stored counters.
        /// </summary>
        LicenseOveruseCheckResult CheckLicenseForPossibleOverusage(int maxTotalDocuments, int documentCountForLicenseInterval, int usedTotalDocuments, DateTime licenseIntervalStartDate);
        bool IsDatabaseWithExistingLicense();
    }
}

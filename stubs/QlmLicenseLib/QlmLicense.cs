// Stand-in for the QLM licence library (QlmLicenseLib) and its licence web service, which no registry
// serves here. It stands for a licence server that always refuses: every key is invalid, no feature
// is enabled, nothing is activated, validated or deleted on the server. Called members only.
using System;

namespace QlmLicenseLib
{
    [Flags]
    public enum ELicenseStatus
    {
        KeyIsValid = 0x01,
        KeyIsInvalid = 0x02,
        KeyIsEvaluation = 0x04,
        EvaluationHasExpired = 0x08,
        KeyIsExpired = 0x10,
        KeyIsDeleted = 0x20,
        KeyIslockedToUserAccount = 0x40,
        KeyHasNoValidSignature = 0x80
    }

    public enum ELicenseType { Site, Machine, SoloHardtoken }

    public enum EStoreKeysTo { ClientRegistry, RegistryMachine }

    public enum EStoreKeysOptions { Overwrite }

    public class QlmLicense
    {
        private const string Refused = "The license server refused the request: the license key was not found.";
        private string _activationKey = string.Empty;
        private string _computerKey = string.Empty;

        public string PublicKey { get; set; }
        public EStoreKeysTo StoreKeysLocation { get; set; }
        public string CommunicationEncryptionKey { get; set; }
        public ELicenseType LicenseType { get; }
        public int DaysLeft { get { return 0; } }
        public int NumberOfLicenses { get { return 0; } }
        public DateTime ExpiryDate { get { return DateTime.MinValue; } }

        /// <summary>
        /// Empty body: the product settings are dropped, while QLM keeps them for the later
        /// validation calls.
        /// </summary>
        public void DefineProduct(int productId, string productName, int majorVersion, int minorVersion, string encryptionKey, string guid)
        {
        }

        public string ValidateLicenseEx(string licenseKey, string computerId)
        {
            return Refused;
        }

        public ELicenseStatus GetStatus()
        {
            return ELicenseStatus.KeyIsInvalid;
        }

        public bool IsFeatureEnabledEx(int featureSet, int featureId)
        {
            return false;
        }

        public bool IsLicenseKeyValid(string webServiceUrl, string licenseKey, out string response)
        {
            response = Refused;
            return false;
        }

        public bool ValidateMachineLicenseEx(string activationKey, string computerKey, string computerId, out string errorMessage)
        {
            errorMessage = Refused;
            return false;
        }

        public bool ActivateLicense(string webServiceUrl, string activationKey, string computerId, string computerName, string version, string userData, out string response)
        {
            response = Refused;
            return false;
        }

        public string GetUserData(string webServiceUrl, string activationKey, out string response)
        {
            response = Refused;
            return string.Empty;
        }

        public bool DeleteLicense(string webServiceUrl, string activationKey, string computerId, bool deleteAll, bool deleteKeys, out string response)
        {
            response = Refused;
            return false;
        }

        public bool Ping(string webServiceUrl, out string response, out DateTime serverDateTime)
        {
            response = Refused;
            serverDateTime = DateTime.MinValue;
            return false;
        }

        /// <summary>Keys are kept in memory for this process only.</summary>
        public void StoreKeys(string activationKey, string computerKey)
        {
            _activationKey = activationKey ?? string.Empty;
            _computerKey = computerKey ?? string.Empty;
        }

        /// <summary>
        /// The keys sit in this instance's fields and StoreKeysLocation is never read, so a new
        /// QlmLicense reads two empty strings even after another instance stored keys, whereas QLM
        /// reads the keys from the registry location it names.
        /// </summary>
        public void ReadKeys(ref string activationKey, ref string computerKey)
        {
            activationKey = _activationKey;
            computerKey = _computerKey;
        }

        public void DeleteKeys()
        {
            StoreKeys(null, null);
        }
    }
}

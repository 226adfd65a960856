/*
 * Wraps a QlmLicense object to check CaptureThis and SplitThis licence keys against the QLM
 * library and its web service, and copies the outcome into a LicenseResult. The constructor
 * defines the product and its key material once. ValidateLicenseAtStartup reads the keys from the
 * key store and passes them to the public ValidateLicense. That method delegates the status
 * decision to the private overload and then marks each feature active or inactive. The private
 * overload decodes the licence status flags, confirms the key online or as a machine licence, and
 * stores or activates the key only when both checks pass; evaluation state is kept in fields and
 * exposed through properties.
 */
using System;
using System.Configuration;
using valreza.Licensing;
using QlmLicenseLib;

namespace QLM {
    public sealed class LicenseValidator : ILicenseValidator {
        private static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(LicenseValidator));
        /// <summary>
        /// Created once in the constructor and shared by every call. Its status, licence type,
        /// days-left and licence count reflect the most recent ValidateLicenseEx call.
        /// </summary>
        private readonly QlmLicense _qlmLicense;
        /// <summary>
        /// These fields hold the keys recorded by the public ValidateLicense and are returned by
        /// the ActivationKey and ComputerKey properties.
        /// </summary>
        private string _activationKey;
        private string _computerKey;

        /// <summary>
        /// Read anew on each access. A non-blank QlmWebServiceUrl app setting wins, and a blank or
        /// missing setting falls back to the built-in service address. A configuration error is
        /// logged and yields an empty string.
        /// </summary>
        public static string QlmWebServiceUrl {
            get {

                string retval = "";
                try {
                    retval = ConfigurationManager.AppSettings["QlmWebServiceUrl"];
                    if (string.IsNullOrWhiteSpace(retval)) {
                        retval = @"http://quicklicensemanager.com:80/gmx/qlm/qlmservice.asmx";
                    }
                    _log.InfoFormat("use: {0}", retval);
                } catch (Exception err) {

                    _log.Error(err);
                }

                return retval;
            }
        }
        /// <summary>
        /// Evaluation state starts as no evaluation, expired, and -1 days. Only the evaluation
        /// branch of the private ValidateLicense changes it, and nothing resets it between calls.
        /// </summary>
        private bool _isEvaluation = false;
        private bool _evaluationExpired = true;
        private int _evaluationRemainingDays = -1;

        /// <summary>
        /// Only the factory methods create validators. The product is defined before any key can be
        /// checked, and keys are kept in the client registry, where the StoreKeys and ReadKeys
        /// calls below operate.
        /// </summary>
        internal LicenseValidator(LicenseInitializationSettings settings) {

            try {
                _qlmLicense = new QlmLicense();
                _qlmLicense.DefineProduct(settings.ProductId, settings.Product, settings.MajorVersion,
                settings.MinorVersion, settings.EncryptionKey, settings.PersistenceKey);

                _qlmLicense.PublicKey = settings.PublicKey;
                _qlmLicense.StoreKeysLocation = EStoreKeysTo.ClientRegistry;
                _qlmLicense.CommunicationEncryptionKey = settings.CommunicationKey;
            } catch (BadImageFormatException bif) {

                Console.WriteLine("Is64Bit:{0} {1}", Environment.Is64BitProcess, bif);
                throw;
            }
        }



        /// <summary>
        /// The object passed in is filled in place and never replaced. The returned bool is the
        /// same value as its LicenseValid.
        /// </summary>
        public bool ValidateLicense(string localComputerName, ref LicenseResult licenseResult, string activationKeyToValidate, string computerKeyToValidate) {

            LicenseResult licResult = licenseResult;
            // Messages and the activation flag are cleared first, so leftovers from an earlier
            // call on the same result do not survive.
            licResult.ReturnMessage = string.Empty;
            licResult.NeedsActivation = false;

            string _activationKey = string.Empty;
            string _computerKey = string.Empty;

            bool valid = false;

            if (!string.IsNullOrEmpty(activationKeyToValidate)) {
                this._activationKey = activationKeyToValidate;
            } else if (!string.IsNullOrEmpty(_activationKey)) {
                this._activationKey = _activationKey;
            }

            this._computerKey = computerKeyToValidate;
            this._computerKey = _computerKey;

            ValidateLicense(this._activationKey, this._computerKey, localComputerName, licResult);

            // Features are refreshed only for a valid licence. On an invalid licence each feature
            // keeps whatever IsActive value it already had.
            if (licResult.LicenseValid) {
                foreach (Feature f in licResult.Features.Values) {
                    f.IsActive = _qlmLicense.IsFeatureEnabledEx(f.Set, f.Id);
                }
            }

            string message;
            // Runs only on a developer machine: the stored keys are read and user data is fetched
            // from the web service. The data is not used and any error is only logged, so this
            // block never changes the returned result.
            if (valreza.AF.Common.Tools.DebugTools.IsDeveloperPC()) {
                try {

                    _qlmLicense.ReadKeys(ref _activationKey, ref _computerKey);

                    string userData = _qlmLicense.GetUserData(QlmWebServiceUrl, _activationKey, out message);

                } catch (Exception ex) {

                    _log.Error(ex);
                }
            }
            return licResult.LicenseValid;
        }

        /// <summary>
        /// Create an instance of the QLM Validator for SplitThis
        /// </summary>
        public static LicenseValidator CreateSplitThisLicenseValidator() {
            // Uses product id 2 with version 1.0. Each call builds a fresh validator with its own
            // QlmLicense.
            return new LicenseValidator(new LicenseInitializationSettings(2, "SplitThis", 1, 0,
                "<encryption-key>", "<persistence-key-splitthis>", "<communication-key-splitthis>", "<public-key>"));
        }

        /// <summary>
        /// Empty result with the SplitThis features
        /// </summary>
        public static LicenseResult CreateSplitThisLicenseResult() {
            // SplitThis has a single feature, "Pro", in set 0 with mask 0x01.
            LicenseResult licResult = new LicenseResult();
            licResult.AddFeature("Pro", 0, 0x01);
            return licResult;
        }

        /// <summary>
        /// Validates the keys stored on this machine.
        /// </summary>
        public bool ValidateLicenseAtStartup(string localComputerName, LicenseResult licenseResult) {
            // ReadKeys fills the two empty locals from the key store before they go through the
            // normal public validation path.
            string activationKey = string.Empty;
            string computerKey = string.Empty;
            _qlmLicense.ReadKeys(ref activationKey, ref computerKey);
            return ValidateLicense(localComputerName, ref licenseResult, activationKey, computerKey);
        }

        public bool Ping(string qlmWebServiceUrl = null) {
            // Under a debugger this throws instead of returning false, so callers running in a
            // debugger must expect OperationCanceledException.
            if (System.Diagnostics.Debugger.IsAttached) {
                throw new OperationCanceledException("QLM funktioniert nicht mit Debugger!");
            }

            // A null or blank argument falls back to the configured service URL.
            if (string.IsNullOrWhiteSpace(qlmWebServiceUrl)) {
                qlmWebServiceUrl = QlmWebServiceUrl;
            }
            DateTime serverDateTime;
            string lastResponse;
            // The library's answer is returned as is; the server response and server time are only
            // logged.
            bool ret = _qlmLicense.Ping(qlmWebServiceUrl, out lastResponse, out serverDateTime);
            _log.InfoFormat("Response: {0} Server-Date: {1}", lastResponse, serverDateTime);
            return ret;
        }

        /// <summary>
        /// Developer-only diagnostic that does nothing on other machines. It proceeds only when
        /// Ping succeeds, and the exception Ping throws under a debugger is caught and logged
        /// below.
        /// </summary>
        public void DebugTest(string activationKey = "", string computerKey = "") {

            if (valreza.AF.Common.Tools.DebugTools.IsDeveloperPC()) {

                try {
                    bool canPing = Ping();
                    if (canPing) {

                        // Without an activation key argument, both keys come from the store.
                        if (string.IsNullOrWhiteSpace(activationKey)) {
                            _qlmLicense.ReadKeys(ref activationKey, ref computerKey);
                        }
                        ELicenseStatus eStatus = _qlmLicense.GetStatus();
                        Console.WriteLine(string.Format("ELicenseStatus: {0}", eStatus));
                        string message;
                        string userData = _qlmLicense.GetUserData(QlmWebServiceUrl, activationKey, out message);
                        Console.WriteLine("UserData: " + userData);
                        Console.WriteLine("Message: " + message);
                        Console.WriteLine("DeleteLicense: " + activationKey);
                        string resultMsg;
                        // DeleteLicense is sent to the web service for this key. The call changes
                        // server-side state and is not a read-only test.
                        bool deleted = _qlmLicense.DeleteLicense(QlmWebServiceUrl, activationKey, string.Empty, false,
                            true, out resultMsg);
                        Console.WriteLine(string.Format("Deleted: {0} Response: {1}", deleted, resultMsg));
                    }

                } catch (Exception ex) {

                    _log.Error(ex);
                    Console.WriteLine(string.Format("Exception: {0}", ex));
                }
            }
        }

        /// <summary>
        /// Fills NeedsActivation, LicenseActivationSuccessfull, ReturnMessage, NumberOfLicenses and
        /// LicenseValid from two separate checks: the local status flags, which set valid, and an
        /// online or machine check, which sets the activation result. The licence ends up valid
        /// only when both pass.
        /// </summary>
        private void ValidateLicense(string activationKey, string computerKey, string computerID, LicenseResult licenseResult) {

            licenseResult.NeedsActivation = false;

            // The computer key is preferred, and the activation key is used only when the computer
            // key is empty. With neither key present, the result is marked invalid and the method
            // returns before QLM is touched.
            string keyToCheck = computerKey;
            if (string.IsNullOrEmpty(keyToCheck)) {
                keyToCheck = activationKey;
                if (string.IsNullOrEmpty(keyToCheck)) {
                    licenseResult.LicenseValid = false;
                    _log.Debug("Kein Key");
                    licenseResult.LicenseActivationSuccessfull = false;
                    licenseResult.ErrorMessage = "Es wurde kein Lizenzschlüssel eingegeben.";
                    return;
                }
            }

            // ValidateLicenseEx loads the key into _qlmLicense. GetStatus, LicenseType and
            // DaysLeft below all read the state it leaves behind, so this call must come first.
            licenseResult.ReturnMessage = _qlmLicense.ValidateLicenseEx(keyToCheck, computerID);

            _log.Debug("Lizenztyp: " + _qlmLicense.LicenseType.ToString());
            _log.Debug("Start License Check");
            _log.Debug("Activationkey: " + activationKey + "\nComputerkey: " + computerKey + "\ncomputerID: " + computerID);
            _log.Debug("ReturnMessage: " + licenseResult.ReturnMessage);

            int intStatus = (int)_qlmLicense.GetStatus();

            string strStatus = "";
            // Builds a log-only list of every status name that IsTrue matches; it has no effect on
            // the outcome.
            foreach (ELicenseStatus status in Enum.GetValues(typeof(ELicenseStatus))) {
                if (IsTrue(intStatus, (Int32)status)) strStatus = strStatus + status.ToString() + "\n";
            }

            _log.Debug("Stati: \n" + strStatus);


            bool valid = false;

            // Order matters. Any failure flag wins even if the evaluation or valid flag is also
            // set. Evaluation is checked before KeyIsValid, so an expired trial is not accepted as
            // valid. A status that matches none of these flags is invalid.
            if (IsTrue(intStatus, (Int32)ELicenseStatus.KeyIsDeleted)
                || IsTrue(intStatus, (Int32)ELicenseStatus.KeyIsExpired)
                || IsTrue(intStatus, (Int32)ELicenseStatus.KeyIslockedToUserAccount)
                || IsTrue(intStatus, (Int32)ELicenseStatus.KeyIsInvalid)
                || IsTrue(intStatus, (Int32)ELicenseStatus.KeyHasNoValidSignature)) {

                valid = false;
                _log.Debug("Key ganz normal invalid");

            } else if (IsTrue(intStatus, (Int32)ELicenseStatus.KeyIsEvaluation)) {
                _isEvaluation = true;
                _log.Debug("Key hat Trial-Status");
                if (IsTrue(intStatus, (Int32)ELicenseStatus.EvaluationHasExpired)) {

                    valid = false;
                    _evaluationExpired = true;
                    _log.Debug("Trial-Status abgelaufen");
                } else {
                    valid = true;
                    // DaysLeft is read only for a running trial; otherwise EvaluationRemainingDays
                    // keeps its previous value.
                    _evaluationRemainingDays = _qlmLicense.DaysLeft;
                    _log.Debug("Trial-Status nicht abgelaufen. Key ist valid");
                }
            } else if (IsTrue(intStatus, (Int32)ELicenseStatus.KeyIsValid)) {

                valid = true;
                _log.Debug("Irgendwas mit Permanent. Key ist valid");
            } else {
                valid = false;
            }


            string resultMessage;


            // Non-machine licences are confirmed through the web service: a reply containing "was
            // not found" means not activated, and any other reply counts as activated. Machine
            // licences are checked by ValidateMachineLicenseEx against the computer key and
            // computer id, without the service URL.
            if (_qlmLicense.LicenseType == ELicenseType.Site || _qlmLicense.LicenseType != ELicenseType.Machine) {
                _qlmLicense.IsLicenseKeyValid(QlmWebServiceUrl, activationKey, out resultMessage);
                _log.Debug("Response for Validity: " + resultMessage);
                if (resultMessage.Contains("was not found")) {
                    licenseResult.LicenseActivationSuccessfull = false;
                    _log.Debug("Valid auf false, kein ComputerNameKey");
                } else {
                    licenseResult.LicenseActivationSuccessfull = true;
                    _log.Debug("Valid. Kein ComputerNameKey und online gefunden");
                }
            } else if (_qlmLicense.LicenseType == ELicenseType.Machine) {
                string errorMessage = string.Empty;
                licenseResult.LicenseActivationSuccessfull = _qlmLicense.ValidateMachineLicenseEx(activationKey, computerKey, computerID, out errorMessage);
                if (licenseResult.LicenseActivationSuccessfull) {
                    _log.Debug("Machinenlizenz valide.");
                } else {
                    _log.Debug("Machinenlizenz nicht valide.");
                }
                _log.Debug("Error: " + errorMessage);
            }


            string activationError;
            // Keys are stored or activated only when both the status check and the activation
            // check passed.
            if (valid && licenseResult.LicenseActivationSuccessfull) {

                // A SoloHardtoken licence is activated online instead of stored. NeedsActivation
                // stays true until ActivateLicense returns without throwing, and an exception
                // turns the licence invalid.
                if (_qlmLicense.LicenseType == ELicenseType.SoloHardtoken) {
                    /* Die HardToken Lizenz zuerst aktvieren und dann erst speichern (dann ist auch der String geändert)*/
                    licenseResult.NeedsActivation = true;
                    try {
                        // The application version sent with the activation is this fixed string,
                        // not a value read from the assembly.
                        string appVersion = "5.2.0.6";
                        _qlmLicense.ActivateLicense(QlmWebServiceUrl, activationKey, computerID, valreza.AF.Common.Tools.EnvironmentTools.MachineName, appVersion, string.Empty, out activationError);
                        _log.Debug("Response von Activation: " + activationError);
                        licenseResult.NeedsActivation = false;
                        valid = true;
                    } catch (Exception ex) {
                        _log.Error(ex);
                        licenseResult.NeedsActivation = true;
                        valid = false;
                    }
                    if (licenseResult.NeedsActivation) _log.Debug("Key wurde noch nicht online aktiviert.");
                } else {
                    // Writes both keys to the client registry chosen in the constructor, where
                    // ValidateLicenseAtStartup reads them on a later run.
                    _qlmLicense.StoreKeys(activationKey, computerKey);
                }
            }


            // Both values are written on every path past the key check, including failures, so
            // LicenseValid always reflects the current call.
            licenseResult.NumberOfLicenses = _qlmLicense.NumberOfLicenses;

            licenseResult.LicenseValid = valid;
        }

        /// <summary>
        /// Delegates to QLM's DeleteKeys for the keys stored under this product definition.
        /// </summary>
        public void DeleteKeys() {
            _qlmLicense.DeleteKeys();
        }



        /// <summary>
        /// Returns the activation key recorded by the last public ValidateLicense call.
        /// </summary>
        public string ActivationKey {
            get { return _activationKey; }
        }

        public string ComputerKey {
            get { return _computerKey; }
        }

        public bool IsEvaluation {
            get { return _isEvaluation; }
        }

        public bool EvaluationExpired {
            get { return _evaluationExpired; }
        }

        public int EvaluationRemainingDays {
            get { return _evaluationRemainingDays; }
        }

        /// <summary>
        /// Exposes the underlying QLM object, so callers can change its state outside this class.
        /// </summary>
        public QlmLicense QlmLicense {
            get { return _qlmLicense; }
        }

        /// <summary>
        /// Returns true when the bits of either argument are contained in the other. Status 0x06
        /// with flag 0x02 gives 0x02 == nVal2, so true. Status 0x02 with flag 0x06 is also true
        /// because 0x02 == nVal1. Any zero argument makes the result true.
        /// </summary>
        private bool IsTrue(int nVal1, int nVal2) {
            //funktioniert auch, falls nVal1 eine berechnete Zahl ist (bit-Maskierung)
            if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2) {
                return true;
            }

            return false;
        }
    }
}

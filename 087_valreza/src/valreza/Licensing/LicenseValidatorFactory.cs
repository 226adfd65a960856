/*
 * Chooses a licence validator by CaptureThis version. The two older versions get QLM validators
 * with different product settings, while 4.6 uses the file-based XmlLicenseValidator. Every call
 * builds a new validator, so no validator state is shared between callers.
 */
using System;
using QLM;

namespace valreza.Licensing {
    /// <summary>
    /// Summary description for LicenseValidationFactory.
    /// </summary>
    public class LicenseValidatorFactory {
        /// <summary>
        /// Create an instance of the ILicenseValidator for the given license version
        /// </summary>
        public static ILicenseValidator CreateCaptureThisValidator(LicenseVersionEnum version) {
            // An unknown version throws ArgumentOutOfRangeException rather than returning null.
            switch (version) {
                case LicenseVersionEnum.CaptureThis_2_1:
                    return CreateQlmLicenseValidatorV2_1();
                case LicenseVersionEnum.CaptureThis_3_8:
                    return CreateQlmLicenseValidatorV3_8();
                case LicenseVersionEnum.CaptureThis_4_6:
                    // The 4.6 validator needs no QLM settings. It reads the licence file named by
                    // its FileName property, which is captureThis.lic unless set.
                    return new XmlLicenseValidator();

                default:
                    throw new ArgumentOutOfRangeException("Version nicht bekannt");

            }
        }




        /// <summary>
        /// Create an instance of the QLM Validator for CaptureThis
        /// </summary>
        public static ILicenseValidator CreateQlmLicenseValidatorV3_8() {


            #region License Settings

            //QLM Product ID               
            LicenseInitializationSettings licenseSettings =
                new LicenseInitializationSettings(3, //Int32 productId, 
                    "CaptureThis", //string product, 
                    3, //Int32 majorVersion, 
                    8, //Int32 minorVersion, 
                    "<encryption-key>", //string encryptionKey, 
                    "<persistence-key-v3>", //string persistenceKey,
                    "<communication-key-v3>", //string communicationKey, 
                    "<public-key>" //string publicKey
                    );
            #endregion

            #region Validator
            // Uses product id 3 with version 3.8. The constructor defines this product on a new
            // QlmLicense before the validator is returned.
            LicenseValidator qlmLicenseValidator = new LicenseValidator(licenseSettings);
            return qlmLicenseValidator;
            #endregion
        }

        /// <summary>
        /// Create an instance of the QLM Validator for CaptureThis
        /// </summary>
        public static ILicenseValidator CreateQlmLicenseValidatorV2_1() {


            #region License Settings

            //QLM Product ID       
            LicenseInitializationSettings licenseSettings =
                new LicenseInitializationSettings(1, //Int32 productId, 
                    "CaptureThis", //string product, 
                    2, //Int32 majorVersion, 
                    1, //Int32 minorVersion, 
                    "<encryption-key>", //string encryptionKey, 
                    "<persistence-key-v2>", //string persistenceKey,
                    "<communication-key-v2>", //string communicationKey, 
                    "<public-key>" //string publicKey
                    );
            #endregion

            #region Validator
            // Uses product id 1 with version 2.1; apart from the ids and version, only the key
            // arguments differ from CreateQlmLicenseValidatorV3_8.
            LicenseValidator qlmLicenseValidator = new LicenseValidator(licenseSettings);
            return qlmLicenseValidator;
            #endregion
        }

    }
}

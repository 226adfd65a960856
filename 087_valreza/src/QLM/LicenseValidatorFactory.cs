/*
 * Maps a CaptureThis license version to a validator: versions 2.1 and 3.8 get a LicenseValidator
 * built from fixed initialization settings, version 4.6 gets an XmlLicenseValidator, and any other
 * value throws.
 */
namespace QLM
{
    using System;
    using valreza.Licensing;

    public class LicenseValidatorFactory
    {
        /// <summary>
        /// Returns the ILicenseValidator interface so the 4.6 branch can hand back a different
        /// validator type than the settings-based ones.
        /// </summary>
        public static ILicenseValidator CreateCaptureThisValidator(LicenseVersionEnum version)
        {
            switch (version)
            {
                case LicenseVersionEnum.CaptureThis_2_1:
                    // Delegates to the parameterless overload, so the 2.1 settings are defined in
                    // one place.
                    return CreateCaptureThisValidator();
                case LicenseVersionEnum.CaptureThis_3_8:
                    {
                        // Uses the same product name and vendor value as 2.1; the leading number,
                        // the version 3.8 and the product-specific values differ.
                        LicenseInitializationSettings settings = new LicenseInitializationSettings(
                            3,
                            "CaptureThis",
                            3,
                            8,
                            "CaptureThis",
                            "{PRODUCT-GUID-PLACEHOLDER-3-8}",
                            "ENCRYPTION-KEY-PLACEHOLDER-3-8",
                            "{VENDOR-GUID-PLACEHOLDER}"
                            );

                        return new LicenseValidator(settings);
                    }
                case LicenseVersionEnum.CaptureThis_4_6:
                    {
                        // Takes no initialization settings, unlike the other two versions.
                        return new XmlLicenseValidator();
                    }
                default:
                    // Any enum value without a case ends here, so the method never returns null.
                    throw new ArgumentOutOfRangeException("Version nicht bekannt");
            }
        }

        /// <summary>
        /// Returns the concrete LicenseValidator type and is also reached through the version
        /// switch for CaptureThis_2_1.
        /// </summary>
        public static LicenseValidator CreateCaptureThisValidator()
        {
            LicenseInitializationSettings settings = new LicenseInitializationSettings(
                    1,
                    "CaptureThis",
                    2,
                    1,
                    "CaptureThis",
                    "{PRODUCT-GUID-PLACEHOLDER-2-1}",
                    "ENCRYPTION-KEY-PLACEHOLDER-2-1",
                    "{VENDOR-GUID-PLACEHOLDER}"
                    );

            var validator = new LicenseValidator(settings);
            return validator;
        }
    }
}

/*
 * Turns backoffice feature records into a LearningSettings object. SetLearningSettings keeps only
 * records that are active and expire after the given moment. It ORs the Features flag for each
 * kept record's string into AvailableFeatures, and sets LicenseType from the kept license record
 * that expires first. Two private lookups map the database strings by exact match and report
 * through an out flag whether the string was recognized. Unrecognized strings produce warnings
 * through the class's static logger rather than errors, and they leave the settings' existing
 * values in place.
 */
using System;
using System.Collections.Generic;

using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Workflow;
using valreza.Licensing;

namespace valreza.Learning.Domain.Entities.Licensing
{
    /// <summary>
    /// Class LearningSettingsFeatureUpdater
    /// </summary>
    public class LearningSettingsFeatureUpdater
    {
        /// <summary>
        /// Uses the data from an <see cref="T:System.Collections.Generic.IEnumerable`1"/> that holds the features
        /// obtained from the valreza Backoffice database to set the license feature and license type.
        /// </summary>
        /// <param name="learningSettings">The learning settings.</param>
        /// <param name="features"></param>
        /// <param name="actualLicense">The actual license.</param>
        /// <param name="actual">The actual date.</param>
        public static void SetLearningSettings(LearningSettings learningSettings, List<FeatureData> features, FeatureData actualLicense, DateTime actual)
        {
            // featureStrings holds only the strings of records that pass the filter below, so the
            // flag loop never sees inactive or expired entries.
            List<string> featureStrings = new List<string>();
            List<FeatureData> licenses = new List<FeatureData>();

            // Filter features: Active && Expiration in future
            foreach (var feature in features)
            {
                // The comparison is strict, so a record whose ExpirationDate equals actual counts
                // as expired.
                if (feature.Active && feature.ExpirationDate > actual)
                {
                    featureStrings.Add(feature.Feature);
                    bool valid = false;
                    // The license-type lookup serves here only as a recognizer: its returned type
                    // is discarded and resolved again later for the chosen record.
                    GetLicenseTypeFromDbString(feature.Feature, out valid);
                    if (valid)
                    {
                        licenses.Add(feature);
                    }
                }
            }

            // Set Features
            foreach (var featureString in featureStrings)
            {
                bool valid = false;
                var featureVal = GetFeatureFromDbString(featureString, out valid);
                if (valid)
                {
                    // OR-ing keeps flags already set on the settings and never clears any, so
                    // "Reports" plus "Workflow" yields Reports | Workflow; strings accepted
                    // without a flag, such as "Upgrade", add 0.
                    learningSettings.AvailableFeatures |= featureVal;
                }

                if (!valid)
                {
                    // Any kept string that the feature lookup does not recognize is only logged
                    // and skipped, so processing of the remaining strings continues.
                    _log.WarnFormat("LicFeature '{0}' is not valid", featureString);
                }
            }

            // Set LicType
            FeatureData licToSet = null;
            if (licenses.Count > 0)
            {
                // The search starts from the first license and replaces it only on a strictly
                // earlier expiration, so ties keep the earlier list entry; with licenses expiring
                // in 30 and in 10 days, the 10-day one is chosen.
                licToSet = licenses[0];
                foreach (var lf in licenses)
                {
                    if (lf.Active && lf.ExpirationDate > actual && lf.ExpirationDate < licToSet.ExpirationDate)
                        licToSet = lf;
                }
            }

            bool licenseTypeIsValid = false;
            // licToSet is null when no active, unexpired record names a license type; LicenseType
            // then keeps its previous value.
            if (licToSet != null)
            {
                var licType = GetLicenseTypeFromDbString(licToSet.Feature, out licenseTypeIsValid);
                if (licenseTypeIsValid)
                {
                    learningSettings.LicenseType = licType;
                }
            }
            if (!licenseTypeIsValid)
            {
                // This warning is reached both when no license record qualified and when the
                // chosen record's string failed to resolve.
                _log.WarnFormat("LicType is not valid", Array.Empty<object>());
            }
        }

        /// <summary>
        /// Gets the corresponding License type for a given database string (query result).
        /// </summary>
        /// <param name="feature">The feature as string from the database query.</param>
        /// <param name="valid">If set to true the provided string could be identified and resolved.</param>
        /// <returns>valreza.Licensing.LicenseType - License type corresponding to the specified feature.</returns>
        private static LicenseType GetLicenseTypeFromDbString(string feature, out bool valid)
        {
            // MonthlyPayment is only the fallback return for unrecognized input, so callers must
            // check valid rather than the returned value.
            LicenseType ret = LicenseType.MonthlyPayment;
            valid = false;

            // Matching is exact and case-sensitive; any other spelling falls through with valid
            // left false.
            switch (feature)
            {
                case "Vorauszahlung":
                    ret = LicenseType.FullPrePaynemt;
                    valid = true;
                    break;

                case "Monatlich":
                    ret = LicenseType.MonthlyPayment;
                    valid = true;
                    break;

                case "Projeklizenz":
                    ret = LicenseType.ProjektPostPayment;
                    valid = true;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Gets the corresponding valreza.Licensing.Features element for the specified feature string (query result).
        /// </summary>
        /// <param name="feature">The feature to be resolved.</param>
        /// <returns><see cref="valreza.Licensing.Features"/> element corresponding to the specified feature.</returns>
        private static Features GetFeatureFromDbString(string feature, out bool valid)
        {
            // ret starts with no flags, and each case sets at most one, so the result is either 0
            // or a single Features value.
            Features ret = 0;
            valid = false;
            switch (feature)
            {
                case "Unlimitiert":
                    ret |= Features.Unlimited;
                    valid = true;
                    break;

                case "Kreditor-Training":
                    ret |= Features.SupplierTraining;
                    valid = true;
                    break;

                case "DMS-Training":
                    ret |= Features.DmsTraining;
                    valid = true;
                    break;

                case "Reports":
                    ret |= Features.Reports;
                    valid = true;
                    break;

                case "Lookup-Training":
                    ret |= Features.Lookups;
                    valid = true;
                    break;

                case "Positionsdaten-Training":
                    ret |= Features.LineItemTraining;
                    valid = true;
                    break;

                case "Vollversion":
                    ret |= Features.Fullversion;
                    valid = true;
                    break;

                case "Erfassung":
                    ret |= Features.Completion;
                    valid = true;
                    break;

                case "Erkennung":
                    ret |= Features.Recognition;
                    valid = true;
                    break;

                case "Dokumenttyp-Erkennung":
                    ret |= Features.DoctypeRecognition;
                    valid = true;
                    break;

                case "Workflow":
                    ret |= Features.Workflow;
                    valid = true;
                    break;

                case "Demo":
                    ret |= Features.DemoVersion;
                    valid = true;
                    break;

                case "Expert-Version":
                    ret |= Features.FileBasedAccounting;
                    valid = true;
                    break;

                case "FileDirector-Version":
                    ret |= Features.FileDirector;
                    valid = true;
                    break;

                case "SDK":
                    ret |= Features.SDK;
                    valid = true;
                    break;

                // These strings are accepted so that they raise no warning, but they contribute no
                // feature flag.
                case "ProjektLizenz":
                    valid = true;
                    break;

                case "Vorauszahlung":
                    valid = true;
                    break;

                case "Upgrade":
                    valid = true;
                    break;
                default:
                    // A prefix match accepts any suffix after these words, and these strings also
                    // add no flag; a null feature reaches this branch, where StartsWith throws a
                    // NullReferenceException.
                    if (feature.StartsWith("Validierungsdaten") || feature.StartsWith("Dokumente") || feature.StartsWith("DummyDokumente"))
                    {
                        valid = true;
                    }
                    break;
            }

            return ret;
        }

        /// <summary>
        /// A single static logger shared by SetLearningSettings for both the unknown-feature and
        /// the invalid-license-type warnings.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(LearningSettingsFeatureUpdater));
    }
}

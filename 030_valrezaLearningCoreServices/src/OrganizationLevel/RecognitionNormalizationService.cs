/*
 * Normalizes OCR text for recognition by running it through normalizer chains chosen by field type
 * internal name. The constructor builds the chains once from the default profile's settings: a
 * default chain, a Street chain that adds the street normalizer at the end, and a Company chain
 * that depends on the Quanetro setting. Normalize on an item stores one result per configured
 * field type and recurses into inner items. NormalizeForMasterData first splits street-like values
 * into variants and then normalizes each variant. Profile changes made after construction do not
 * affect an existing instance.
 */
using System.Linq;
using valreza.Converter;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Core.Services.OrganizationLevel.Normalizer;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.Services.Addresses.Recognition;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common;


namespace valreza.Learning.Core.Services.OrganizationLevel
{
    public class RecognitionNormalizationService : valreza.Learning.Core.IServices.OrganizationLevel.IRecognitionNormalizationService
    {
        /// <summary>
        /// Any field type without its own dictionary entry uses this chain.
        /// </summary>
        private readonly IRecognitionNormalizer[] _defaultNormalizers;
        /// <summary>
        /// Keys are field type internal names compared with the dictionary's default ordinal,
        /// case-sensitive comparer.
        /// </summary>
        private readonly Dictionary<string, IRecognitionNormalizer[]> _fieldTypeNormalizers;

        public RecognitionNormalizationService(IProfileService profileService)
        {
            // Settings come from the default profile, not from the profile of any later call.
            Profile profile = profileService.GetDefaultProfile();

            bool useCommonAbbreviationNormalization = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Normalization_CommonAbbreviations);
            bool canUseQuanetro = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.CAN_USE_QUANETRO);

            if (useCommonAbbreviationNormalization)
            {
                // Each normalizer receives the previous one's output, so abbreviations are handled
                // before the text is lowercased.
                this._defaultNormalizers = new IRecognitionNormalizer[] { new CommonAbbreviationNormalizer(), new LowerCaseNormalizer(), new DefaultRecognitionNormalizer() };
            }
            else
            {
                this._defaultNormalizers = new IRecognitionNormalizer[] { new LowerCaseNormalizer(), new DefaultRecognitionNormalizer() };
            }

            this._fieldTypeNormalizers = new Dictionary<string, IRecognitionNormalizer[]>();
            // Append returns a new sequence, so the default array itself stays unchanged.
            this._fieldTypeNormalizers.Add("Street", this._defaultNormalizers.Append(new StreetRecognitionNormalizer()).ToArray());
            if (canUseQuanetro)
            {
                //bei QUANETRO gibt es keine HausNr. Daher Strassen- und Hausnummer normalisieren.
                this._fieldTypeNormalizers.Add("Company", this._fieldTypeNormalizers["Street"]);
                // Company and Description share the Street array instance, so both also trigger
                // street splitting in NormalizeForMasterData.
                this._fieldTypeNormalizers.Add("Description", this._fieldTypeNormalizers["Street"]);
            }
            else
            {
                List<IRecognitionNormalizer> companyFieldTypeNormalizers = new List<IRecognitionNormalizer>();
                // The company form normalizer runs before the default chain. Without Quanetro,
                // Description has no entry and uses the defaults.
                companyFieldTypeNormalizers.Add(new CompanyFormNormalizer());
                companyFieldTypeNormalizers.AddRange(this._defaultNormalizers);
                this._fieldTypeNormalizers.Add("Company", companyFieldTypeNormalizers.ToArray());
            }
        }

        public void Normalize(RecognitionNormalizationItem item, IFieldTypeRecognitionConfiguration fieldTypeRecognitionConfiguration)
        {
            // Clearing first drops results for field types that are no longer in the
            // configuration.
            item.NormalizedTextByFieldTypeId.Clear();
            foreach (SpecialFormatFieldType fieldType in fieldTypeRecognitionConfiguration.FieldTypes)
            {
                // Each field type starts again from the raw OCR text rather than from another
                // type's output.
                item.NormalizedTextByFieldTypeId[fieldType.Id] = this.Normalize(item.OcrItem.Text, fieldType);
            }

            if (item.InnerItems != null)
            {
                foreach (RecognitionNormalizationItem innerItem in item.InnerItems)
                {
                    this.Normalize(innerItem, fieldTypeRecognitionConfiguration);
                }
            }
        }

        private string[] SplitStreet(string value)
        {
            List<string> splittedValues = new List<string>();

            //Strassen und Hausnummersplitter um Zahlenbereiche im Feld zu erkennnen.
            value = Regex.Replace(value, @"(?<=\d\s*\w?)\sund\s", ",");
            value = Regex.Replace(value, @"(?<=\d\s*\w?)\sbis\s", "-");

            // Keeps only parts that contain lowercase letters, an optional dot and digits, such as
            // "str. 5".
            var nsplits = StreetSplitter.SplitByNdw(value).Where(x => Regex.IsMatch(x, @"(\p{Ll})+(\.)?\s*\d+"));

            splittedValues.AddRange(nsplits);

            foreach (var split in nsplits)
            {
                var anotherRet = StreetHouseNoSplitter.CreateStreetValues(split, false, true);
                if (anotherRet.Length != 0)
                {
                    splittedValues.AddRange(anotherRet);
                }
            }

            // The whole rewritten value is always added, so the result has at least one entry even
            // when nothing matched.
            splittedValues.Add(value);

            return splittedValues.Distinct().ToArray();
        }

        public IRecognitionNormalizer[] GetAllNormalizers()
        {
            // Chains share instances, such as the default normalizers inside the Street and
            // Company arrays, so Union and Distinct return each instance once.
            return this._defaultNormalizers.Union(this._fieldTypeNormalizers.SelectMany(f => f.Value)).Distinct().ToArray();
        }

        public IRecognitionNormalizer[] GetNormalizersByFieldType(FieldType fieldType)
        {
            if (this._fieldTypeNormalizers.TryGetValue(fieldType.InternalName, out IRecognitionNormalizer[] allApplicableNormalizers))
            {
                return allApplicableNormalizers;
            }
            else
            {
                return this._defaultNormalizers;
            }
        }

        public const string SPACE = " ";

        public static char[] SpecialChars { get; } = new char[]
        {
                '(',
                ')',
                '\\',
                '/',
                ':',
                '*',
                '+',
                '?',
                '"',
                '\'',
                '<',
                '>',
                '|',
                ',',
                ';',
                '.',
                '!',
                '#',
                '-'
        };

        /// <summary>
        /// Holds the same characters as SpecialChars except '.'.
        /// </summary>
        public static char[] SpecialCharsWithoutDot { get; } = new char[]
        {
                '(',
                ')',
                '\\',
                '/',
                ':',
                '*',
                '+',
                '?',
                '"',
                '\'',
                '<',
                '>',
                '|',
                ',',
                ';',
                '!',
                '#',
                '-'
        };

        /// <summary>
        /// Runs the chain in order, for example without common abbreviations and without Quanetro,
        /// Company runs CompanyForm, then LowerCase, then Default.
        /// </summary>
        public string Normalize(string value, FieldType fieldType)
        {
            string result = value;
            IRecognitionNormalizer[] recognitionNormalizers = this.GetNormalizersByFieldType(fieldType);
            foreach (var n in recognitionNormalizers)
            {
                result = n.Normalize(result);
            }

            return result;
        }

        public string[] NormalizeForMasterData(string value, FieldType fieldType)
        {
            var splittedValues = new List<string>();

            IRecognitionNormalizer[] recognitionNormalizers = this.GetNormalizersByFieldType(fieldType);
            // Splitting only happens when the chain contains the street normalizer. With QUANETRO
            // this also applies to Company and Description.
            if (recognitionNormalizers.Any(x => x.GetType() == typeof(StreetRecognitionNormalizer)))
            {
                // Only the splitting path trims the raw value beforehand; the other path relies on
                // the Trim after each normalizer.
                value = value.Trim();

                splittedValues.AddRange(this.SplitStreet(value));
            }
            else
            {
                splittedValues.Add(value);
            }

            foreach (var n in recognitionNormalizers)
            {
                for (int i = 0; i < splittedValues.Count; i++)
                {
                    // Every variant is trimmed after each normalizer, not only at the end.
                    splittedValues[i] = n.Normalize(splittedValues[i]).Trim();
                }
            }

            // Different raw variants can normalize to the same text, so duplicates are removed
            // only after normalization.
            return splittedValues.Distinct().ToArray();
        }
    }
}

/*
 * Recognizes manufacturer names by fuzzy-matching input text against an ordered list of allowed
 * spellings and returning the first spelling that is close enough. IsMatch wraps Parse in a
 * FormatResult, ToString passes non-empty strings through, and Clone, CompareTo and Translate copy
 * or compare the provider's settings along with that list. The constructor builds the list once
 * per instance. Clones share the same list object, so an entry that Translate appends also appears
 * in every clone. The constructor also registers one default OCR normalization and turns default
 * normalizations on.
 */
using System.Collections.Generic;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    using System;
    using System.Globalization;
    using System.Linq;

    using valreza.AF.Common.Fuzzy;
    using valreza.AF.Common.Recognition;
    using valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider;
    using valreza.CaptureThis.Common.CaptureIntelligence;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.FormatProvider;
    using valreza.Learning.Domain.Entities.CI;
    using valreza.Learning.Domain.ValueObjects.CI;

    using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

    /// <summary>
    /// The car manufacturer format.
    /// </summary>
    [Serializable]
    [CiFormat("Fahrzeughersteller", new[] { LearningFieldType2.String }, "valreza.LearningTool.UI.CI.CarManufacturerControl",
        "Herstellerformat")]
    public class CarManufacturerFormatProvider : FormatProviderBase
    {
        /// <summary>
        /// Gets or sets the allowed values.
        /// </summary>
        private List<string> _allowedValues;
        // AllowedValues exposes the list itself, not a copy. Replacing or editing it changes what
        // Parse accepts. Parse reads the list without a null check, so after a null list is
        // assigned, any non-empty input throws.
        public List<string> AllowedValues
        {
            get
            {
                return this._allowedValues;
            }

            set
            {
                this._allowedValues = value;
            }
        }

        public CarManufacturerFormatProvider()
        {
            // Each instance built this way gets its own list, so two providers created separately
            // never share one; only cloning makes them share.
            this._allowedValues = this.BuildDefaultFormatList();
            // DefaultOcrNormalizations is replaced with a new list holding a single
            // SimpleManufacturerNormalizationProvider, and RunDefaultOcrNormalizations is switched
            // on so that it is applied.
            DefaultOcrNormalizations = new List<OcrNormalizationBase>();
            RunDefaultOcrNormalizations = true;
            DefaultOcrNormalizations.Add(new SimpleManufacturerNormalizationProvider());
        }

        // The getter always returns "Hersteller". The setter writes base.Name, which this getter
        // never reads, so assigning Name, as Clone does, never changes what Name returns.
        public override string Name
        {
            get
            {
                return "Hersteller";
            }
            set
            {
                base.Name = value;
            }
        }

        /// <summary>
        /// The parse.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>The parsed data</returns>
        public override object Parse(object input)
        {
            // Non-string input and empty strings skip the search and return null. So does a string
            // for which no allowed value is within tolerance. On success the result is the list
            // entry, not the input, so any matching text comes back in the list's own spelling.
            string expressionString = input as string;
            if (!string.IsNullOrEmpty(expressionString))
            {
                // A new FuzzySearch is created on each call, so no matching state is carried
                // between calls.
                var fs = new FuzzySearch();
                // The first allowed value within tolerance wins, so list order decides between
                // close candidates such as "BRADETO" and "BRADETO BENZ".
                for (int i = 0; i < this._allowedValues.Count; i++)
                {
                    var matching = fs.GetPercentMatching(expressionString, this._allowedValues[i], valreza.AF.Common.Recognition.FieldType.String);
                    // Tolerance is computed per candidate from that candidate's length. It is half
                    // the length minus one, rounded down by integer division, then turned into a
                    // percentage of the length. For a four-character entry, upperLimit is 1 and
                    // percentLimit is 25, so a score of at least 75 is needed. For a
                    // three-character entry, upperLimit is 1 and percentLimit is about 33.33,
                    // which rounds up to 34 below, so a score of at least 66 is needed.
                    int upperLimit = (this._allowedValues[i].Length - 1) / 2;
                    float percentLimit = ((float)upperLimit / (float)this._allowedValues[i].Length) * 100F;
                    // The cast truncates toward zero, and the next line adds one back when
                    // anything was cut off.
                    int percentLimitInt = (int)percentLimit;
                    // The remainder test rounds up only when percentLimit has a fractional part.
                    // For entries of one or two characters, upperLimit and percentLimit are both
                    // 0. The float remainder 0 % 0 is then NaN, and NaN > 0 is false, so the limit
                    // stays 0 and only a score of 100 passes.
                    percentLimitInt += ((percentLimit % percentLimitInt) > 0 ? 1 : 0);
                    // The score from GetPercentMatching is treated as a percentage. A candidate is
                    // accepted when its mismatch share, 100 minus the score, does not exceed the
                    // rounded limit.
                    if (100 - matching <= percentLimitInt)
                    {
                        return this._allowedValues[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The is match.
        /// </summary>
        /// <param name="input">The expressionString.</param>
        /// <returns>The format result.</returns>
        public override FormatResult IsMatch(object input)
        {
            // Null or non-string input gives a non-match rather than an exception. A match carries
            // the list's spelling as its value, not the input text.
            string expressionString = input as string;
            if (!string.IsNullOrEmpty(expressionString))
            {
                var parsed = this.Parse(input);
                if (parsed != null)
                {
                    string val = (string)parsed;
                    return new FormatResult(true, val);
                }
            }

            return new FormatResult(false, null);
        }

        /// <summary>
        /// The clone.
        /// </summary>
        /// <returns>The cloned instance.</returns>
        public override object Clone()
        {
            // The object initializer runs after the parameterless constructor. The default list
            // that constructor built is therefore overwritten, and the clone holds the very same
            // _allowedValues list as the original. Adding or removing values through either one
            // affects both. The clone's default OCR normalizations come from its own constructor,
            // not from the original.
            var retVal = new CarManufacturerFormatProvider { CompletionMask = this.CompletionMask, CultureInfo = this.CultureInfo, Description = this.Description, IsDefault = this.IsDefault, Lcid = this.Lcid, Name = this.Name, Sample = this.Sample, _allowedValues = this._allowedValues };
            return retVal;
        }

        public override string ToString(object internalObject)
        {
            // Only non-empty strings come back; anything else, including an empty string, gives
            // null.
            string internalOut = internalObject as string;
            if (!string.IsNullOrEmpty(internalOut))
                return internalOut;
            return null;
        }

        /// <summary>
        /// The create sample string.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>The sample string.</returns>
        public override string CreateSampleString(object input)
        {
            // Returns the same fixed text whatever the input is, including null.
            return "Ford";
        }

        /// <summary>
        /// The compare to.
        /// </summary>
        /// <param name="other">The other format provider.</param>
        /// <returns>A value indicating whether the format providers are equal.</returns>
        public override bool CompareTo(IFormatProvider other)
        {
            // Compares description, default flag, Lcid, Name, Sample, CompletionMask and the
            // allowed list. CultureInfo is not compared.
            if (other == null)
                return false;
            if (other.GetType() != this.GetType())
                return false;
            // This cast cannot give null here, because the exact runtime types were checked just
            // above.
            var otherFormat = other as CarManufacturerFormatProvider;
            if (other.Description != this.Description)
                return false;
            if (other.IsDefault != this.IsDefault)
                return false;
            if (other.Lcid != this.Lcid)
                return false;
            if (other.Name != this.Name)
                return false;
            if (other.Sample != this.Sample)
                return false;
            if (other.CompletionMask != this.CompletionMask)
                return false;
            // SequenceEqual compares element by element, in order, using string equality. Two
            // lists with the same names in a different order, or with one extra duplicate,
            // therefore compare unequal.
            if (!otherFormat._allowedValues.SequenceEqual(this._allowedValues))
                return false;
            return true;
        }

        /// <summary>
        /// The build default format list.
        /// </summary>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        private List<string> BuildDefaultFormatList()
        {
            // Order matters because Parse returns the first entry within tolerance. Several names
            // appear in more than one spelling, with a space, a hyphen, an umlaut or "OE". A
            // shorter spelling placed before a longer variant gets the first chance to match.
            var retVal = new List<string>(new[]
                                              {
                                                  "ABARTH",
                                                  "ADIVA",
                                                  "ALFA - ROMEO",
                                                  "ALFA ROMEO",
                                                  "ALFA-ROMEO",
                                                  "APRILIA",
                                                  "ASIA MOTORS",
                                                  "ASTON MARTIN",
                                                  "AUDI",
                                                  "AUSTIN ROVER",
                                                  "AUSTIN-ROVER",
                                                  "BARKAS",
                                                  "BAYER.MOT.WERKE-BMW",
                                                  "BENELLI",
                                                  "BENTLEY",
                                                  "BÖCKMANN",
                                                  "BMW",
                                                  "BOECKMANN",
                                                  "BOVA",
                                                  "BOVA-BUS",
                                                  "BRILLIANCE",
                                                  "BUELL",
                                                  "BUICK",
                                                  "CADILLAC",
                                                  "CAGIVA",
                                                  "CAMARO",
                                                  "CATERHAM",
                                                  "CHEVROLET",
                                                  "CHRYSLER",
                                                  "CITROEN",
                                                  "DACIA",
                                                  "DAELIM",
                                                  "DAEWOO",
                                                  "DAF",
                                                  "DAIHATSU",
                                                  "DAIMLER CHRYSLER",
                                                  "DAIMLER-CHRYSLER",
                                                  "DAIMLER",
                                                  "DATSUN",
                                                  "DERBI",
                                                  "DE TOMASO",
                                                  "DODGE",
                                                  "DUCATI",
                                                  "EGLI",
                                                  "EVOBUS",
                                                  "FANTIC",
                                                  "FERRARI",
                                                  "FIAT",
                                                  "FIAT/LANCIA",
                                                  "FORD",
                                                  "GENERAL MOTORS",
                                                  "GENERAL-MOTORS",
                                                  "GM",
                                                  "GILERA",
                                                  "HARLEY DAVIDSON",
                                                  "HARLEY",
                                                  "HERCULES",
                                                  "HERKULES",
                                                  "HONDA",
                                                  "HYOSONG",
                                                  "HYUNDAI",
                                                  "IFA",
                                                  "INFINITI",
                                                  "ISUZU",
                                                  "ITALJET",
                                                  "IVECO",
                                                  "JAGUAR",
                                                  "JAWA",
                                                  "JEEP",
                                                  "KAESSBOHRER",
                                                  "KAWASAKI",
                                                  "KEEWAY",
                                                  "KIA",
                                                  "KIA MOTOR",
                                                  "KREIDLER",
                                                  "KTM",
                                                  "KYMKO",
                                                  "LADA",
                                                  "LAMBORGHINI",
                                                  "LANCIA",
                                                  "LAND ROVER",
                                                  "LAVERDA",
                                                  "LEXUS",
                                                  "LEYLAND",
                                                  "LOTUS",
                                                  "MAGIRUS",
                                                  "MAICO",
                                                  "MALAGUTI",
                                                  "MAN",
                                                  "MAPLEX",
                                                  "MASERATI",
                                                  "MATRA",
                                                  "MAZDA",
                                                  "MBK",
                                                  "MCC",
                                                  "BRADETO",
                                                  "BRADETO BENZ",
                                                  "BRADETO-BENZ",
                                                  "MG",
                                                  "MG ROVER",
                                                  "MINI",
                                                  "MITSUBISHI",
                                                  "MORGAN",
                                                  "MOTO GUZZI",
                                                  "MOTO MORINI",
                                                  "MZ",
                                                  "NEOPLAN",
                                                  "NETHERLANDS CAR",
                                                  "NISSAN",
                                                  "NSU",
                                                  "DALRODEX",
                                                  "PEUGEOT",
                                                  "PGO",
                                                  "PIAGGIO",
                                                  "PONTIAC",
                                                  "PORSCHE",
                                                  "PROTON",
                                                  "PUCH",
                                                  "RENAULT",
                                                  "ROLLS ROYCE",
                                                  "ROLLS-ROYCE",
                                                  "ROVER",
                                                  "SAAB",
                                                  "SACHS",
                                                  "SCANIA",
                                                  "SCHMITZ",
                                                  "SCHMITZ CARGOBULL",
                                                  "SCHROEDER",
                                                  "SCHRÖDER",
                                                  "SEAT",
                                                  "SIMSON",
                                                  "SKODA",
                                                  "SOLO",
                                                  "SSANG YONG",
                                                  "SUBARU",
                                                  "SUZUKI",
                                                  "TALBOT",
                                                  "TATA",
                                                  "TORNAX",
                                                  "TOYOTA",
                                                  "TRABANT",
                                                  "TRIUMPH",
                                                  "VESPA",
                                                  "VOLKSWAGEN",
                                                  "VOLVO",
                                                  "VW",
                                                  "WARTBURG",
                                                  "WESTFIELD",
                                                  "YAMAHA",
                                                  "YUGO",
                                                  "ZASTAVA",
                                                  "ZUNDAPP"
                                              });
            return retVal;
        }

        // Copies description, completion mask, culture, Lcid, Name and Sample into a new
        // CarManufacturerFormatProviderBase, then passes it this provider's allowed list.
        // IsDefault is not among the copied settings.
        public override IFormatProviderBase Translate()
        {
            var format = new CarManufacturerFormatProviderBase
            {
                Description = Description,
                CompletionMask = CompletionMask,
                CultureInfo = CultureInfo,
                Lcid = Lcid,
                Name = Name,
                Sample = Sample
            };

            // This provider's own list is changed, so any clone sharing it sees the addition too.
            // New entries go to the end, so Parse checks them last. The default list already
            // contains this entry, so the step only adds something after AllowedValues was
            // replaced or edited.
            if (!_allowedValues.Contains("MINI"))
            {
                _allowedValues.Add("MINI");
            }

            format.AllowedValues = _allowedValues;
            return format;
        }
    }
}

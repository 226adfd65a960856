/*
 * Parses and renders amounts and percentages for a set of recognized fields, checking text against
 * a configured number shape: separators, currency and percent symbols, sign positions, decimal
 * count and digit grouping. The settings live in plain fields, and a lazy Initialize derives from
 * them a cloned culture NumberFormatInfo, a NumberStyles mask and a .NET format string. Setters
 * that change the shape clear the initialized flag, so the next IsMatch, ToString or
 * CreateSampleString rebuilds that state. IsMatch prepares the text, runs decimal.TryParse with
 * that mask and info, then hands the original text to PostValidate, which enforces the rules
 * TryParse alone would let through; ToString formats with the same state and keeps its output only
 * if PostValidate passes it. Clone, WriteDataTo, CompareTo and Translate copy or compare the
 * settings field by field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Tools;
using valreza.AF.Common.Logging;
using valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.FormatProvider;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.CI;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    /// <summary>
    /// The CiFormat attribute ties the provider to the listed learning field types and gives it a
    /// display label and a UI control name. Because numberFormatInfo and initialized are
    /// NonSerialized, a deserialized instance starts with null info and a false flag, so its first
    /// Initialize call rebuilds the derived state.
    /// </summary>
    [Serializable]
    [CiFormat("Beträge", new[] { LearningFieldType2.ServiceDate, LearningFieldType2.InvoiceNetAmount, LearningFieldType2.InvoiceTaxationAmount, LearningFieldType2.ServiceSumAmount2, LearningFieldType2.DiscountAmount, LearningFieldType2.ServiceTaxationAmount, LearningFieldType2.ExchangeAmount, LearningFieldType2.NetAmount, LearningFieldType2.NetTotalAmount, LearningFieldType2.NetSubTotalAmount, LearningFieldType2.ExchangeFreightAmount, LearningFieldType2.ServiceToSendAmount, LearningFieldType2.ServiceToSendToAmount, LearningFieldType2.ServiceValueAddedTaxAmount, LearningFieldType2.ServiceServicePackageRealAmount, LearningFieldType2.ServiceAmount, LearningFieldType2.ServiceNetAmount, LearningFieldType2.PosAmount, LearningFieldType2.Index, LearningFieldType2.PriceAmount, LearningFieldType2.NetAmtExcludingTaxAmount, LearningFieldType2.InvoicesNetAmounts, LearningFieldType2.DiscountPercent, LearningFieldType2.FreightAmount, LearningFieldType2.FreightPercent, LearningFieldType2.VatRebate, LearningFieldType2.VatRebatePercent, LearningFieldType2.VatRatio2AmmountResult, LearningFieldType2.VatRatio, LearningFieldType2.VatRatio2TaxableBasisResult, LearningFieldType2.VatRatioPercent, LearningFieldType2.VatRatio2PercentResult }, "valreza.LearningTool.UI.CI.Format.AmountControl", "Zahlenformat")]
    public class AmountFormatProvider : FormatProviderBase
    {
        #region fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(AmountFormatProvider));

        // Example values that Name renders through ToString when no Sample is set; the negative
        // one only appears when a negative sign and a sign position are configured.
        private decimal sampleNegative = new decimal(-1100);

        private decimal samplePositive = new decimal(1100);
        // Written by the CutAfterDecimals setter; the getter of that property reports
        // DecimalDigits instead of this field.
        private int _cutAfterDecimals = 2;
        private bool hasThausands;
        // Built by Initialize as a clone of the culture's NumberFormat, or of the invariant info,
        // so digits, symbols and separators can be overwritten without touching the culture
        // object. It stays null until the first Initialize, and the separator getters fall back to
        // it only once it exists.
        [NonSerialized] private NumberFormatInfo numberFormatInfo = null;
        // Optional separator overrides; when blank, the NumberDecimalSeparator and
        // NumberGroupSeparator getters return the values held in numberFormatInfo instead.
        private string _numberDecimalSeparator;
        private string _numberGroupSeparator;
        private bool useCustomDefinedFormat;
        private string customDefinedFormat;

        // An empty currency or percent symbol turns off the rules that test for it: Initialize
        // adds no currency flag, and PostValidate and ToString skip the matching symbol checks.
        private string currencySymbol = "";
        private int decimalDigits;
        private string negativeSign;
        private string percentSymbol = "";
        private bool allowPercent;

        // Sign and percent position flags. PostValidate rejects a leading '-' unless
        // startwithNegativeSign, a trailing '-' unless endswithNegativeSign, and any negative
        // value when both are false; ToString moves the sign to the single allowed side.
        private bool startwithNegativeSign;
        private bool endswithNegativeSign;
        private bool endswithPercentSymbol;
        private bool startswithPercentSymbol;
        private bool noDigitsBeforeSeperator;
        private bool percentSymbolOptional;

        // True once Initialize has derived formatString, numberStyles and numberFormatInfo from
        // the current settings; volatile and not serialized.
        [NonSerialized] private volatile bool initialized = false;
        // Derived in Initialize, e.g. "c2" for a currency symbol with two digits, "n0" for
        // thousands without decimals, "f3" for neither with three digits; with a custom format it
        // is customDefinedFormat as given.
        private string formatString;
        private NumberStyles numberStyles;
        // Read by FormatByStyle: 1 makes each accepted or rendered value negative, 2 makes it
        // positive, any other value leaves it as is.
        private int _posNegStyle;


        #endregion

        // Registers SimpleAmountNormalizationProvider as the default OCR normalization; the shape
        // fields keep their default values (zero decimals, no symbols, no sign positions) until
        // set through properties or WriteDataTo.
        public AmountFormatProvider()
        {
            DefaultOcrNormalizations = new List<OcrNormalizationBase>();
            RunDefaultOcrNormalizations = true;
            DefaultOcrNormalizations.Add(new SimpleAmountNormalizationProvider());
        }

        // Fields are written directly except HasThousands and CutAfterDecimals, which go through
        // their setters; initialized stays false, so the first use builds the derived state.
        public AmountFormatProvider(bool allowPercent, int lcid, string currencySymbol,
            int decimalDigits, bool endswithNegativeSign, bool hasThausands, string negativeSign, string percentSymbol,
            bool startwithNegativeSign, bool useCustomDefinedFormat, string customDefinedFormat,
            bool startswithPercentSymbol, bool endswithPercentSymbol, bool percentSymbolOptional, int posNegStyle = 0, int cutAfterDecimals = 2)
        {
            this.allowPercent = allowPercent;
            Lcid = lcid;

            // The culture is taken from lcid here. Lcid 0 takes the current culture, as it does
            // again in Initialize.
            CultureInfo = lcid == 0 ? CultureInfo.CurrentCulture : new CultureInfo(lcid);
            this.currencySymbol = currencySymbol;
            this.decimalDigits = decimalDigits;
            this.endswithNegativeSign = endswithNegativeSign;
            HasThousands = hasThausands;

            this.negativeSign = negativeSign;
            this.percentSymbol = percentSymbol;
            this.startwithNegativeSign = startwithNegativeSign;
            this.useCustomDefinedFormat = useCustomDefinedFormat;
            this.customDefinedFormat = customDefinedFormat;
            this.startswithPercentSymbol = startswithPercentSymbol;
            this.endswithPercentSymbol = endswithPercentSymbol;
            this.percentSymbolOptional = percentSymbolOptional;
            this._posNegStyle = posNegStyle;

            DefaultOcrNormalizations = new List<OcrNormalizationBase>();
            RunDefaultOcrNormalizations = true;
            DefaultOcrNormalizations.Add(new SimpleAmountNormalizationProvider());
            CutAfterDecimals = cutAfterDecimals;
        }

        public int CutAfterDecimals
        {
            get { return DecimalDigits; }
            set
            {
                _cutAfterDecimals = value;
            }
        }
        
        /// <summary>
        /// Gets the name. This name is shown in the UI as selection text value
        /// </summary>
        /// <value>The definiton.</value>
        public override string Name
        {
            // The name comes from Sample when one is set and parses; otherwise rendered examples
            // are concatenated and joined with " oder ". With a de-DE culture, "€", two decimals,
            // thousands and a leading "-", it reads "1.100,00 € oder -1.100,00 €". Any exception
            // is logged and its message becomes the name.
            get
            {
                try
                {
                    // Lcid 0 means following the current culture, which has no fixed sample, so
                    // the base name is used.
                    if (Lcid == 0)
                    {
                        return base.Name;
                    }

                    // CreateSampleString parses Sample with this provider and returns the parsed
                    // decimal's own ToString, so a matching Sample shows as the plain number.
                    var cultureSampleString = Sample;

                    if (!string.IsNullOrEmpty(cultureSampleString))
                    {
                        var sampleString = CreateSampleString(cultureSampleString);

                        if (!string.IsNullOrEmpty(sampleString))
                        {
                            return sampleString;
                        }
                    }

                    // Plain, non-percent examples are added only when the percent symbol is absent
                    // or optional.
                    var res = "";
                    if (percentSymbolOptional || string.IsNullOrEmpty(percentSymbol))
                    {
                        res += ToString(samplePositive);

                        if (!string.IsNullOrEmpty(negativeSign) && (endswithNegativeSign || startwithNegativeSign))
                        {
                            if (!string.IsNullOrEmpty(res))
                            {
                                res += " oder ";
                            }
                            res += ToString(sampleNegative);
                        }
                    }

                    // For the percent example, a configured currency symbol is cut out of the
                    // rendered positive sample and "%" appended without a space; without one, " %"
                    // is appended with a space.
                    if (!string.IsNullOrEmpty(percentSymbol))
                    {
                        if (!string.IsNullOrEmpty(res))
                        {
                            res += " oder ";
                        }

                        if (!string.IsNullOrEmpty(currencySymbol))
                        {
                            res = res + ToString(samplePositive).Replace(currencySymbol, "") + "%";
                        }
                        else
                        {
                            res = res + ToString(samplePositive) + " %";
                        }
                    }

                    if (NoDigitsBeforeSeperator)
                    {
                        if (!string.IsNullOrEmpty(res))
                        {
                            res += " oder ";
                        }
                        // ToString strips the leading zero in this mode, so 0.95 shows as ",95"
                        // under a culture with ',' decimals.
                        res += ToString(0.95M);
                    }

                    if (InvariantCulture)
                    {
                        res += " Invariant";
                    }


                    if (string.IsNullOrWhiteSpace(res))
                    {
                        DebugTools.BreakIfDebuggerIsAttached("name is empty");
                    }
                    return res;
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    return ex.Message;
                }
            }
            set { base.Name = value; }
        }

        public override string Description
        {
            get { return createDescription(); }
            set { base.Description = value; }
        }

        private string createDescription()
        {
            return "";
        }

        /// <summary>
        /// Erlaubt Tausendertrennzeichen
        /// </summary>
        public bool HasThousands
        {
            get { return hasThausands; }
            set
            {
                hasThausands = value;
                // Clearing initialized makes the next IsMatch, ToString or CreateSampleString
                // rebuild formatString, numberStyles and numberFormatInfo; the other setters that
                // clear the flag work the same way.
                initialized = false;
            }
        }

        // Returns the override unless it is blank and numberFormatInfo exists; before the first
        // Initialize a blank override comes back unchanged.
        public string NumberDecimalSeparator
        {
            get { return string.IsNullOrWhiteSpace(_numberDecimalSeparator) && numberFormatInfo!=null? numberFormatInfo.NumberDecimalSeparator : _numberDecimalSeparator; }
            set
            {
                _numberDecimalSeparator = value;
            }
        }

        public string NumberGroupSeparator
        {
            get { return string.IsNullOrWhiteSpace(_numberGroupSeparator) && numberFormatInfo!=null ? numberFormatInfo.NumberGroupSeparator : _numberGroupSeparator; }
            set
            {
                _numberGroupSeparator = value;
            }
        }

        // The currency separator properties are aliases of the number ones, so Initialize copies
        // one value into both the currency and the number slot of numberFormatInfo.
        public string CurrencyGroupSeparator
        {
            get { return NumberGroupSeparator; }
            set { NumberGroupSeparator = value; }
        }

        public string CurrencyDecimalSeparator
        {
            get { return NumberDecimalSeparator; }
            set { NumberDecimalSeparator = value; }
        }

        // This setter, CustomDefinedFormat, the separator setters and InvariantCulture leave
        // initialized untouched although Initialize reads all of them, so a change reaches
        // formatString, numberStyles and numberFormatInfo only after another setter clears the
        // flag or Initialize(ICIService) runs.
        public bool UseCustomDefinedFormat
        {
            get { return useCustomDefinedFormat; }
            set { useCustomDefinedFormat = value; }
        }

        public string CustomDefinedFormat
        {
            get { return customDefinedFormat; }
            set { customDefinedFormat = value; }
        }

        /// <summary>
        /// Währungssymbol (z.B. DM, EUR)
        /// </summary>
        public string CurrencySymbol
        {
            get { return currencySymbol; }
            set
            {
                currencySymbol = value;
                initialized = false;
            }
        }

        /// <summary>
        /// Stellen nach dem Dezimaltrennzeichen
        /// </summary>
        public int DecimalDigits
        {
            get { return decimalDigits; }
            set
            {
                decimalDigits = value;
                initialized = false;
            }
        }

        /// <summary>
        /// Minuszeichen (z.B. '-')
        /// </summary>
        public string NegativeSign
        {
            get { return negativeSign; }
            set
            {
                negativeSign = value;
                initialized = false;
            }
        }

        /// <summary>
        /// Prozentzeichen
        /// </summary>
        public string PercentSymbol
        {
            get { return percentSymbol; }
            set
            {
                percentSymbol = value;
                initialized = false;
            }
        }

        public bool AllowPercent
        {
            get { return allowPercent; }
            set
            {
                allowPercent = value;
                initialized = false;
            }
        }

        public bool StartWithNegativeSign
        {
            get { return startwithNegativeSign; }
            set
            {
                startwithNegativeSign = value;
                initialized = false;
            }
        }

        public bool InvariantCulture
        {
            get;
            set;
        }

        /// <summary>
        /// Suffix NegativeSign
        /// </summary>
        public bool EndsWithNegativeSign
        {
            get { return endswithNegativeSign; }
            set
            {
                endswithNegativeSign = value;
                initialized = false;
            }
        }

        public bool EndsWithPercentSymbol
        {
            get { return endswithPercentSymbol; }
            set
            {
                initialized = false;
                endswithPercentSymbol = value;
            }
        }

        public bool StartsWithPercentSymbol
        {
            get { return startswithPercentSymbol; }
            set
            {
                initialized = false;
                startswithPercentSymbol = value;
            }
        }

        public bool NoDigitsBeforeSeperator
        {
            get { return noDigitsBeforeSeperator; }
            set
            {
                initialized = false;
                noDigitsBeforeSeperator = value;
            }
        }

        // This and PosNegStyle are read at use time by Name, PostValidate, ToString and
        // FormatByStyle, not by Initialize, so changing them needs no rebuild.
        public bool PercentSymbolOptional
        {
            get { return percentSymbolOptional; }
            set { percentSymbolOptional = value; }
        }
        
        public int PosNegStyle
        {
            get { return _posNegStyle; }
            set { _posNegStyle = value; }
        }

        // The flag is cleared after base initialization so the parameterless Initialize rebuilds,
        // picking up settings whose setters leave the flag alone.
        public override void Initialize(ICIService ciService)
        {
            base.Initialize(ciService);
            initialized = false;
            Initialize();
        }

        public void Initialize()
        {
            if (!initialized)
            {
                // The flag is set before the work, so the early return for a custom format still
                // leaves the state marked as built.
                initialized = true;

                // Lcid 0 re-reads the current culture on each rebuild, so the provider follows
                // whatever culture is current at that time.
                if (Lcid == 0)
                {
                    CultureInfo = CultureInfo.CurrentCulture;
                }

                // Cloning keeps the culture's own NumberFormat untouched while digits, symbols and
                // separators are overwritten below.
                numberFormatInfo = (NumberFormatInfo) CultureInfo.NumberFormat.Clone();
                numberFormatInfo.CurrencyDecimalDigits = decimalDigits;
                numberFormatInfo.NumberDecimalDigits = decimalDigits;

                numberFormatInfo.CurrencySymbol = currencySymbol;
                numberFormatInfo.PercentSymbol = percentSymbol;
                // Whitespace is allowed in every mode; each setting below adds the flag TryParse
                // needs for it.
                numberStyles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite;

                // A custom format becomes formatString and keeps only leading and trailing
                // whitespace in the styles. The custom text is enforced by the round trip in
                // PostValidate.
                if (useCustomDefinedFormat)
                {
                    formatString = customDefinedFormat;
                    return;
                }


                // With thousands on, group separators are allowed in parsing and the "n" format
                // inserts them; without, "f" prints none. The culture is looked up again to take
                // its currency group separator.
                if (HasThousands)
                {
                    numberStyles |= NumberStyles.AllowThousands;
                    formatString = "n";

                    CultureInfo c = null;
                    if (this.Lcid == 0)
                    {
                        c = CultureInfo.CurrentCulture;
                    }
                    else
                    {
                        c = new CultureInfo(this.Lcid);
                    }
                    numberFormatInfo.CurrencyGroupSeparator = c.NumberFormat.CurrencyGroupSeparator;
                }
                else
                    formatString = "f";

                // With no override set, the getters return the clone's number separators, so the
                // copies below leave the currency and number separators of numberFormatInfo equal,
                // e.g. "." for groups and "," for decimals under de-DE.
                if (string.IsNullOrEmpty(CurrencyGroupSeparator)) CurrencyGroupSeparator = NumberGroupSeparator;
                if (string.IsNullOrEmpty(NumberGroupSeparator)) NumberGroupSeparator = CurrencyGroupSeparator;
                if (string.IsNullOrEmpty(NumberDecimalSeparator)) NumberDecimalSeparator = CurrencyDecimalSeparator;
                if (string.IsNullOrEmpty(CurrencyDecimalSeparator)) CurrencyDecimalSeparator = NumberDecimalSeparator;
                
                if (!string.IsNullOrEmpty(CurrencyGroupSeparator)) numberFormatInfo.CurrencyGroupSeparator = CurrencyGroupSeparator;
                if (!string.IsNullOrEmpty(CurrencyDecimalSeparator)) numberFormatInfo.CurrencyDecimalSeparator = CurrencyDecimalSeparator;
                if (!string.IsNullOrEmpty(NumberDecimalSeparator)) numberFormatInfo.NumberDecimalSeparator = NumberDecimalSeparator;
                if (!string.IsNullOrEmpty(NumberGroupSeparator)) numberFormatInfo.NumberGroupSeparator = NumberGroupSeparator;


                // A currency symbol switches the format to "c", which prints the symbol in the
                // culture's currency pattern, and lets TryParse accept it.
                if (!string.IsNullOrEmpty(currencySymbol))
                {
                    numberStyles |= NumberStyles.AllowCurrencySymbol;
                    formatString = "c";
                }

                // Each allowed sign position becomes the matching NumberStyles sign flag; with
                // neither, TryParse refuses any sign.
                if (startwithNegativeSign)
                {
                    numberStyles |= NumberStyles.AllowLeadingSign;
                }

                if (endswithNegativeSign)
                {
                    numberStyles |= NumberStyles.AllowTrailingSign;
                }

                // The digit count becomes the precision specifier, 2 giving "c2" or "n2"; with 0
                // the format ends in "0" and no decimal-point flag is added, so TryParse refuses a
                // decimal part.
                if (decimalDigits > 0)
                {
                    numberStyles |= NumberStyles.AllowDecimalPoint;
                    formatString += decimalDigits.ToString();
                }
                else
                {
                    formatString += "0";
                }

                // Invariant mode replaces the clone with invariant number info and an empty
                // currency symbol, dropping the culture-based digits, symbols and separators set
                // above; IsMatch then tries NumberStyles.Any first and PostValidate accepts the
                // result.
                if (InvariantCulture)
                {
                    numberStyles |= NumberStyles.AllowThousands;
                    numberFormatInfo = (NumberFormatInfo)NumberFormatInfo.InvariantInfo.Clone();
                    numberFormatInfo.CurrencySymbol = "";
                    formatString = "D";
                }                
            }
        }

        // Checks the original text against rules decimal.TryParse does not enforce and returns
        // false at the first broken one: leading-digit rule, percent presence and position, custom
        // round trip, sign position, currency with percent, then the exact decimal tail, digit
        // grouping and decimal count. IsMatch calls it on the input and ToString on its own
        // output, so both directions share one definition of a valid shape.
        private bool PostValidate(string inputString, decimal parsedDecimal)
        {
            if (inputString == null) return false;


            // Invariant mode accepts any text TryParse already took.
            if (InvariantCulture) return true;

            // Values below one must start with the decimal separator: ",95" passes, "0,95" fails,
            // and so does "-,95" since it starts with the sign.
            if (NoDigitsBeforeSeperator)
            {
                if (Math.Abs(parsedDecimal) < decimal.One)
                {
                    if (!inputString.StartsWith(NumberDecimalSeparator))
                    {
                        return false;
                    }
                }
            }

            // Text containing the percent symbol is refused outright unless allowPercent is set.
            if (!allowPercent && !string.IsNullOrEmpty(percentSymbol) && inputString.IndexOf(percentSymbol) > -1)
            {
                return false;
            }

            // With a percent symbol configured and not optional, the input must contain it; where
            // it appears, a leading or trailing "%" is only allowed if the matching position flag
            // is set.
            if (!string.IsNullOrEmpty(percentSymbol))
            {
                if (!percentSymbolOptional)
                {
                    if (inputString.IndexOf(percentSymbol) < 0)
                        return false;
                }

                if (inputString.IndexOf(percentSymbol) > -1)
                {
                    if (!endswithPercentSymbol)
                    {
                        if (inputString.EndsWith("%"))
                        {
                            return false;
                        }
                    }
                    if (!startswithPercentSymbol)
                    {
                        if (inputString.StartsWith("%"))
                        {
                            return false;
                        }
                    }
                }
            }

            // A custom format only matches text that re-renders identically. The value is
            // formatted with the custom format and compared to the input character for character.
            if (useCustomDefinedFormat)
            {
                var checkvalue = parsedDecimal.ToString(formatString, numberFormatInfo);
                if (checkvalue != inputString)
                    return false;
            }

            // Negative values need at least one allowed sign position.
            if (!startwithNegativeSign && !endswithNegativeSign)
            {
                if (parsedDecimal < decimal.Zero)
                {
                    return false;
                }
            }

            // These position tests look for the literal "-" character rather than negativeSign.
            if (!endswithNegativeSign)
            {
                if (inputString.EndsWith("-")) return false;
            }

            if (!startwithNegativeSign)
            {
                if (inputString.StartsWith("-")) return false;
            }

            // With both symbols configured, text with the percent symbol must also carry the
            // currency symbol, so "5,00 %" fails when "€" is the currency symbol.
            if (!string.IsNullOrEmpty(percentSymbol) && !string.IsNullOrEmpty(currencySymbol))
            {
                if (inputString.IndexOf(currencySymbol) < 0 && inputString.IndexOf(percentSymbol) > -1)
                    return false;
            }


            // now see if all is right

            var curr = false;
            var percent = false;
            if (!string.IsNullOrEmpty(currencySymbol))
            {
                curr = inputString.IndexOf(currencySymbol) > -1;
            }
            if (!string.IsNullOrEmpty(percentSymbol))
            {
                percent = inputString.IndexOf(percentSymbol) > -1;
            }


            // Symbols, sign, '+' and surrounding whitespace are removed so digits and separators
            // remain: "-1.100,00 €" becomes "1.100,00".
            string temp = inputString;


            if (!string.IsNullOrEmpty(currencySymbol))
            {
                temp = temp.Replace(currencySymbol, "");
            }
            if (!string.IsNullOrEmpty(negativeSign))
            {
                temp = temp.Replace(negativeSign, "");
            }
            if (!string.IsNullOrEmpty(percentSymbol))
            {
                temp = temp.Replace(percentSymbol, "");
            }

            temp = temp.Trim('+');
            temp = temp.Trim();
            // The stripped text must end with the decimal separator followed by exactly
            // decimalDigits digits and at most one space; with 2 digits, "1.100,00" matches ",00"
            // and "1.100,0" fails. The separator is escaped so a '.' matches literally, and the
            // currency one is used when a currency symbol is set.
            if (decimalDigits > 0)
            {
                Match m = null;

                if (!string.IsNullOrEmpty(currencySymbol))
                {
                    string pattern = "\\" + numberFormatInfo.CurrencyDecimalSeparator + "\\d{" +
                                     decimalDigits.ToString() + @"}( )?$";

                    m = Regex.Match(temp, pattern);
                }
                else
                {
                    string pattern = "\\" + numberFormatInfo.NumberDecimalSeparator + "\\d{" +
                                     decimalDigits.ToString() + @"}( )?$";

                    m = Regex.Match(temp, pattern);
                }
                if (!m.Success)
                {
                    return false;
                }
                // The matched tail is cut off, leaving the integer part for the grouping check.
                temp = temp.Substring(0, temp.Length - m.Length);
            }

            // The integer part is split on both group separators; the first group may hold up to
            // three characters and each later one exactly three. "1.100" gives ["1","100"] and
            // passes, "11.00" fails, and an ungrouped "1100" fails because a single group over
            // three characters is refused.
            if (hasThausands && (!string.IsNullOrWhiteSpace(numberFormatInfo.CurrencyGroupSeparator) || !string.IsNullOrWhiteSpace(numberFormatInfo.NumberGroupSeparator)))
            {
                var ndecimals = temp.Split(new[] { numberFormatInfo.CurrencyGroupSeparator, numberFormatInfo.NumberGroupSeparator }, StringSplitOptions.None);

                if (ndecimals.Length == 0) return false;
                if (ndecimals.Length == 1)
                {
                    if (ndecimals[0].Length > 3)
                    {
                        return false;
                    }
                }
                else
                {
                    for (int i = 0; i < ndecimals.Length; i++)
                    {
                        var dec = ndecimals[i];
                        if (i == 0)
                        {
                            if (dec.Length > 3)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (dec.Length != 3)
                            {
                                return false;
                            }
                        }
                    }
                }
            }


            // The raw input is split on the decimal separator: more than one separator fails, a
            // separator with zero configured digits fails, a missing separator fails when digits
            // are expected, and the fractional part, after RemoveNonNumberChars and removal of
            // '+', sign, percent and currency, must have exactly DecimalDigits characters.
            if (DecimalDigits > -1 && !string.IsNullOrWhiteSpace(numberFormatInfo.CurrencyDecimalSeparator) )
            {
                var ndecimals = inputString.Split(new[] { numberFormatInfo.CurrencyDecimalSeparator }, StringSplitOptions.None);

                if (ndecimals.Length == 0) return false;
                if (ndecimals.Length > 2)
                {
                    return false;
                }
                
                if (ndecimals.Length == 2 && DecimalDigits == 0)
                {
                    return false;
                }

                if (ndecimals.Length == 2)
                {
                    var ndecValue = StringNormalizationAndCorrectionExtensions.RemoveNonNumberChars(ndecimals[1]);

                    ndecValue = ndecValue.Replace("+", "");
                    if (!string.IsNullOrWhiteSpace(NegativeSign))
                    {
                        ndecValue = ndecValue.Replace(NegativeSign, "");
                    }
                    if (!string.IsNullOrWhiteSpace(PercentSymbol))
                    {
                        ndecValue = ndecValue.Replace(PercentSymbol, "");
                    }
                    if (!string.IsNullOrWhiteSpace(CurrencySymbol))
                    {
                        ndecValue = ndecValue.Replace(CurrencySymbol, "");
                    }

                    ndecValue = ndecValue.Trim();

                    if (ndecValue.Length != DecimalDigits)
                    {
                        return false;
                    }
                }
                else if (ndecimals.Length == 1 && DecimalDigits >0)
                {
                    return false;
                }
            }


            return true;
        }

        // Returns the InternalResult of the FormatResult that IsMatch builds; null input gives
        // null.
        public override object Parse(object input)
        {
            if (input == null) return null;
            return IsMatch(input)?.InternalResult;
        }

        // Keeps the trimmed original as text for PostValidate while a prepared copy goes to
        // TryParse, and returns FormatResult(true, value) with the value after FormatByStyle.
        // Example: de-DE, "€", two digits, thousands and a leading sign turn "-1.100,00 €" into
        // -1100.00.
        public override FormatResult IsMatch(object input)
        {
            if (input == null) return new FormatResult(false, null, null);

            Initialize();
            string inputString = input.ToString().Trim();
            string text = inputString;
            // NumberStyles has no flag for percent symbols, so the symbol is removed before
            // TryParse: every occurrence when a sign position is allowed, otherwise only runs of
            // its first character at either end.
            if (!string.IsNullOrWhiteSpace(this.percentSymbol))
            {
                char percent = this.percentSymbol[0];
                if (EndsWithNegativeSign || StartWithNegativeSign)
                {
                    inputString = inputString.Replace(PercentSymbol, "");
                }
                else
                {
                    inputString = inputString.TrimEnd(percent).TrimStart(percent);
                }
            }

            // A bare leading separator gets a "0" prefix, ",95" becoming "0,95", unless
            // NoDigitsBeforeSeperator is set, in which case PostValidate requires that bare form.
            if (inputString.StartsWith(NumberDecimalSeparator))
            {
                if (!NoDigitsBeforeSeperator)
                {
                    inputString = "0" + inputString;
                }
                else
                {
                }
            }

            // Invariant mode first tries NumberStyles.Any with invariant info; since PostValidate
            // accepts any invariant text, a parse success returns here, otherwise the configured
            // styles get a second try.
            if (InvariantCulture)
            {
                if (decimal.TryParse(inputString, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out decimal parsed))
                {
                    if (PostValidate(text, parsed))
                    {
                        var v = FormatByStyle(parsed);
                        return new FormatResult(true, v);
                    }
                }
            }


            if (decimal.TryParse(inputString, numberStyles, numberFormatInfo, out decimal parsedDecimal))
            {
                if (PostValidate(text, parsedDecimal))
                {
                    var v = FormatByStyle(parsedDecimal);
                    return new FormatResult(true, v);
                }
            }

            // A failure in TryParse or in PostValidate gives the same negative result.
            return new FormatResult(false, null, null);
        }

        /// <summary>
        ///     Returns a string for the given object.
        /// </summary>
        /// <param name="internalObject">Must be a decimal.</param>
        /// <returns>A string.</returns>      
        public override string ToString(object/*!*/ internalObject)
        {
            // Accepts a boxed decimal or a boxed double, the latter converted with
            // Convert.ToDecimal; other types, int included, give "". The value passes
            // FormatByStyle before formatting, so PosNegStyle also shapes the output.
            Initialize();
            if (internalObject == null)
                return "";

            if (internalObject is decimal?  || internalObject is double?  )
            {
                internalObject = Convert.ToDecimal(internalObject);
            }

            if (internalObject.GetType() != typeof (decimal))
            {
                return "";
            }

            var val = (decimal) internalObject;

            val = FormatByStyle(val);

            string res = "";

            // Invariant mode uses the general format of the invariant info, so 1100.5 prints
            // "1100.5"; otherwise formatString is applied.
            if (InvariantCulture)
            {
                res = val.ToString(numberFormatInfo);
            }
            else
            {
                res = val.ToString(formatString, numberFormatInfo);
                // When a format such as a custom one prints no decimal separator while digits are
                // expected, the separator and DecimalDigits zeros are appended: "1100" becomes
                // "1100,00" with two digits.
                if (!string.IsNullOrWhiteSpace(CurrencyDecimalSeparator) &&  !res.Contains(CurrencyDecimalSeparator) && DecimalDigits > 0)
                {
                    res = res + NumberDecimalSeparator + "".PadRight(DecimalDigits, '0');
                }
            }
            

            // A negative value's sign is moved to the one allowed side by trimming the sign's
            // first character from both ends and adding it back: with only endswithNegativeSign,
            // "-1.100,00 €" becomes "1.100,00 €-". When both or neither side is allowed, the
            // formatter's placement stays.
            if (val < decimal.Zero)
            {
                if (!string.IsNullOrEmpty(negativeSign))
                {
                    if (startwithNegativeSign && !endswithNegativeSign)
                    {

                        res = negativeSign + res.Trim(negativeSign[0]);
                    }
                    if (endswithNegativeSign && !startwithNegativeSign)
                    {
                        res = res.Trim(negativeSign[0]) + negativeSign;
                    }
                }
            }

            // Unless the symbol is optional, the percent symbol is put in front (start only) or at
            // the end: with endswithPercentSymbol, "12,50" becomes "12,50%".
            if (!percentSymbolOptional)
            {
                if (!string.IsNullOrEmpty(percentSymbol))
                {
                    if (startswithPercentSymbol && !endswithPercentSymbol)
                    {
                        res = percentSymbol + res.Trim(percentSymbol[0]);
                    }
                    else if (endswithPercentSymbol)
                    {
                        res = res.Trim(percentSymbol[0]) + percentSymbol;
                    }
                }
            }


            // Leading zeros are removed, so 0.95 prints ",95" and zero prints ",00"; a negative
            // value keeps its zero because the text starts with the sign.
            if (NoDigitsBeforeSeperator)
            {
                if (res.StartsWith("0"))
                {
                    res = res.TrimStart('0');
                }
            }


            // The "c" and "n" formats insert group separators. When thousands are off, all
            // occurrences are removed: "1.100,00 €" becomes "1100,00 €".
            if (!string.IsNullOrWhiteSpace(res))
            {
                if (numberFormatInfo != null && !this.hasThausands &&res.Contains(numberFormatInfo.CurrencyGroupSeparator))
                {
                    res = res.Replace(numberFormatInfo.CurrencyGroupSeparator, "");
                }
                // The output goes through the same PostValidate as input, so a value the
                // configuration could not read back yields "" instead, e.g. any negative value
                // when no sign position is allowed.
                if (PostValidate(res, val))
                {
                    return res;
                }
                if (_log.IsDebugEnabled)
                {
                    _log.Debug($"Format {this} is not correct");
                }
            }
            return "";
        }

        // Style 1 turns 12.50 into -12.50 and leaves -3 as -3; style 2 turns -3 into 3; other
        // styles return the input.
        private decimal FormatByStyle(decimal input)
        {
            if (_posNegStyle == 1)
            {
                return Math.Abs(input) * decimal.MinusOne;
            }
            else if (_posNegStyle == 2)
            {
                return Math.Abs(input);
            }
            return input;
        }

        // The result is the parsed decimal's default ToString, not this provider's
        // ToString(object), and "" when Parse returns null.
        public override string CreateSampleString(object input)
        {
            Initialize();
            var parsed = Parse(input);
            return parsed != null ? parsed.ToString() : "";
        }

        #region Clone/Comparision

        // Equal only when other is an AmountFormatProvider with the same settings, culture,
        // Sample, Description and initialized flag, so a built and an unbuilt copy of one
        // configuration compare unequal.
        public override bool CompareTo(IFormatProvider other)
        {
            if (other == null) return false;
            var that = other as AmountFormatProvider;

            if (that == null) return false;
            if (allowPercent != that.allowPercent) return false;

            if (CompletionMask != that.CompletionMask) return false;
            if (currencySymbol != that.currencySymbol) return false;

            if (CultureInfo == null && that.CultureInfo != null) return false;
            if (CultureInfo != null && that.CultureInfo == null) return false;

            if (CultureInfo != null)
            {
                if (!CultureInfo.Equals(that.CultureInfo)) return false;
            }

            if (currencySymbol != that.currencySymbol) return false;
            if (endswithNegativeSign != that.endswithNegativeSign) return false;
            if (_posNegStyle != that._posNegStyle) return false;
            if (decimalDigits != that.decimalDigits) return false;
            if (Description != that.Description) return false;
            if (hasThausands != that.hasThausands) return false;
            if (initialized != that.initialized) return false;
            if (IsDefault != that.IsDefault) return false;
            if (Lcid != that.Lcid) return false;

            if (negativeSign != that.negativeSign) return false;
            if (percentSymbol != that.percentSymbol) return false;
            if (Sample != that.Sample) return false;
            if (startwithNegativeSign != that.startwithNegativeSign) return false;
            if (useCustomDefinedFormat != that.useCustomDefinedFormat) return false;
            if (customDefinedFormat != that.customDefinedFormat) return false;
            if (startswithPercentSymbol != that.startswithPercentSymbol) return false;
            if (endswithPercentSymbol != that.endswithPercentSymbol) return false;
            if (percentSymbolOptional != that.percentSymbolOptional) return false;
            if (NoDigitsBeforeSeperator != that.NoDigitsBeforeSeperator) return false;

            if (InvariantCulture != that.InvariantCulture) return false;
            if (NumberGroupSeparator != that.NumberGroupSeparator) return false;
            if (NumberDecimalSeparator != that.NumberDecimalSeparator) return false;

            return true;
        }


        // Starting from the default constructor gives the copy its own default OCR normalization
        // list before WriteDataTo copies the settings.
        public override object Clone()
        {
            var f = new AmountFormatProvider();
            WriteDataTo(f);
            return f;
        }


        // Copies the settings mostly by field, cloning CultureInfo and numberFormatInfo so the two
        // providers do not share them. The NoDigitsBeforeSeperator setter clears the target's flag
        // after it was copied, so the closing step re-runs Initialize on the target only when the
        // source was built; otherwise the target builds on first use.
        public void WriteDataTo(AmountFormatProvider target)
        {
            if (target == null) return;
            target.allowPercent = allowPercent;
            target.CompletionMask = CompletionMask;
            if (CultureInfo != null) target.CultureInfo = (CultureInfo) CultureInfo.Clone();
            if (numberFormatInfo != null) target.numberFormatInfo = (NumberFormatInfo) numberFormatInfo.Clone();
            target.currencySymbol = currencySymbol;
            target.decimalDigits = decimalDigits;
            target.Description = Description;
            target.endswithNegativeSign = endswithNegativeSign;
            target.hasThausands = hasThausands;
            target.initialized = initialized;
            target.IsDefault = IsDefault;
            target.Lcid = Lcid;
            // Name is the computed getter of the source, which may render samples through ToString
            // and so call Initialize on the source.
            target.Name = Name;
            target.sampleNegative = sampleNegative;
            target.samplePositive = samplePositive;
            target.formatString = formatString;
            target.negativeSign = negativeSign;
            target.percentSymbol = percentSymbol;
            target.Sample = Sample;
            target.startwithNegativeSign = startwithNegativeSign;
            target.customDefinedFormat = customDefinedFormat;
            target.useCustomDefinedFormat = useCustomDefinedFormat;
            target.numberStyles = numberStyles;
            target.startswithPercentSymbol = startswithPercentSymbol;
            target.endswithPercentSymbol = endswithPercentSymbol;
            target.percentSymbolOptional = percentSymbolOptional;
            target.NoDigitsBeforeSeperator = NoDigitsBeforeSeperator;
            target.InvariantCulture = InvariantCulture;
            target._posNegStyle = _posNegStyle;
            target.CutAfterDecimals = CutAfterDecimals;
            target.NumberGroupSeparator = NumberGroupSeparator;
            target.NumberDecimalSeparator = NumberDecimalSeparator;

            if (initialized)
            {
                target.initialized = false;
                target.Initialize();
            }
        }

        #endregion

        // Builds an AmountFormatProviderBase from the settings, cloning the culture, and calls its
        // Initialize when this provider is already built.
        public override IFormatProviderBase Translate()
        {
            var ret = new AmountFormatProviderBase
            {
                Description = this.Description,
                AllowPercent = allowPercent,
                CompletionMask = CompletionMask
            };

            if (CultureInfo != null) ret.CultureInfo = (CultureInfo) CultureInfo.Clone();
            ret.CurrencySymbol = currencySymbol;
            ret.DecimalDigits = decimalDigits;
            ret.EndsWithNegativeSign = endswithNegativeSign;
            ret.HasThousands = hasThausands;
            ret.Lcid = Lcid;
            ret.Name = Name;
            ret.NegativeSign = negativeSign;
            ret.PercentSymbol = percentSymbol;
            ret.Sample = Sample;
            ret.StartWithNegativeSign = startwithNegativeSign;
            ret.CustomDefinedFormat = customDefinedFormat;
            ret.UseCustomDefinedFormat = useCustomDefinedFormat;

            ret.StartsWithPercentSymbol = startswithPercentSymbol;
            ret.EndsWithPercentSymbol = endswithPercentSymbol;
            ret.PercentSymbolOptional = percentSymbolOptional;
            ret.NoDigitsBeforeSeperator = NoDigitsBeforeSeperator;
            ret.CutAfterDecimals = CutAfterDecimals;

            if (initialized)
            {
                ret.Initialize();
            }
            return ret;

        }
    }
}

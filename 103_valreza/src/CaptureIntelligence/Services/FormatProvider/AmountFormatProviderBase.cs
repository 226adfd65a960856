using System;
using System.Globalization;
using valreza.CaptureThis.FormatProvider;
using System.Text.RegularExpressions;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    /// <summary>
    /// Basic format provider for Amounts.
    /// </summary>
    [Serializable]
    public class AmountFormatProviderBase : FormatProviderBase
    {
        /// <summary>
        /// <p>Format like for amount values, using thousands delimiter.</p>
        /// <p>Default is <c>false</c>.</p>
        /// </summary>
        private bool hasThausands;

        /// <summary>
        /// <p>If true, the custom defined format is used.</p>
        /// <p>Default is <c>false</c>.</p>
        /// </summary>
        private bool useCustomDefinedFormat;

        /// <summary>
        /// <p>The custom defined format.</p>
        /// </summary>
        private string customDefinedFormat;

        /// <summary>
        /// <p>The number of decimals.</p>
        /// <p>Default is <c>2</c> (in the most cases the cent value).</p>
        /// </summary>
        private int _cutAfterDecimals = 2;

        /// <summary>
        /// Starts at zero, so until it is set no decimal point is accepted and values format
        /// without decimals.
        /// </summary>
        private int decimalDigits;

        /// <summary>
        /// <p>The symbol to be used for negative values.</p>
        /// <p>Default is <c>null</c>.</p>
        /// </summary>
        private string negativeSign;

        /// <summary>
        /// <p>The number format information used for parsing and formatting.</p>
        /// </summary>
        [NonSerialized]
        private NumberFormatInfo numberFormatInfo = null;

        /// <summary>
        /// <p>For compatibility only! Allows trailing percent symbols.</p>
        /// <p>Default is <c>false</c>.</p>
        /// </summary>
        private bool allowPercent;

        /// <summary>
        /// Sample positive internal amount object for UI.
        /// </summary>
        private decimal samplePositive = 1100;
        
        /// <summary>
        /// Sample negative internal amount object for UI.
        /// </summary>
        private decimal sampleNegative = -1100;

        /// <summary>
        /// The currency symbol to be used.
        /// </summary>
        private string currencySymbol = "";

        /// <summary>
        /// <p>The percentValue symbol to be used.</p>
        /// <p>Default is <c>String.Empty</c></p>
        /// </summary>
        private string percentSymbol = "";

        /// <summary>
        /// <p>Flag for negative values starting with the negative sign, e.g. "-100.00".</p>
        /// <p>Default is <c>false</c></p>
        /// </summary>
        private bool startwithNegativeSign;

        /// <summary>
        /// <p>Flag for negative values ending with the negative sign, e.g. "100.00-".</p>
        /// <p>Default is <c>false</c></p>
        /// </summary>
        private bool endswithNegativeSign;

        /// <summary>
        /// <p>Flag for percent values.</p>
        /// <p>Default is <c>false</c></p>
        /// </summary>
        private bool endswithPercentSymbol;

        /// <summary>
        /// <p>Flag for percent values.</p>
        /// <p>Default is <c>false</c></p>
        /// </summary>
        private bool startswithPercentSymbol;

        /// <summary>
        /// NonSerialized, like numberFormatInfo, so a deserialized instance reads false and
        /// rebuilds its number format on first use. Setters clear it so the next Parse or ToString
        /// rebuilds the derived state.
        /// </summary>
        [NonSerialized]
        private volatile bool initialized = false;

        private bool noDigitsBeforeSeperator;

        private bool percentSymbolOptional;

        /// <summary>
        /// Derived by Initialize: "n", "f" or "c" followed by the decimal count.
        /// </summary>
        private string formatString;

        /// <summary>
        /// Derived by Initialize. It starts from surrounding white space and adds one flag per
        /// enabled rule.
        /// </summary>
        private NumberStyles numberStyles;

        /// <summary>
        /// The number of decimals used during conversion to internal amount objects.
        /// </summary>
        public int CutAfterDecimals { get { return this._cutAfterDecimals; } set { this._cutAfterDecimals = value; } }
        /// <summary>
        /// This provider handles values using the defined NumberDeclimaSeperator of
        /// the NumberFormatInfo object.
        /// </summary>
        public String NumberDecimalSeparator { get { return numberFormatInfo.NumberDecimalSeparator; } }

        /// <summary>
        /// This provider handles values using the defined NumberGroupSeperator of
        /// the NumberFormatInfo object.
        /// </summary>
        public String NumberGroupSeparator { get { return numberFormatInfo.NumberGroupSeparator; } }


        String createDescription()
        {
            return "";
        }
         

        /// <summary>
        /// Getter/Setter. If true the formatprovider uses thousands delimiters.
        /// </summary>
        public bool HasThousands
        {
            get
            {
                return hasThausands;
            }
            set
            {
                hasThausands = value;
                // Clearing the flag makes the next call rebuild numberStyles and formatString.
                this.initialized = false;
            }
        }

        /// <summary>
        /// Getter/Setter. If true the formatprovider uses custom format string
        /// for Parsing and Formatting the text.
        /// </summary>
        public bool UseCustomDefinedFormat
        {
            get
            {
                return useCustomDefinedFormat;
            }
            set
            {
                useCustomDefinedFormat = value;
                this.initialized = false;
            }
        }

        /// <summary>
        /// Getter/Setter. The custom defined format used, when <c>UseCustomDefinedFormat</c> equals
        /// <c>true</c>.
        /// </summary>
        public String CustomDefinedFormat
        {
            get { return this.customDefinedFormat; }
            set
            {
                this.customDefinedFormat = value;
                this.initialized = false;
            }
        }

        #region CurrencySymbol
        /// <summary>
        /// Getter/Setter. The currency symbol to be used. If <c>String.Empty</c> no
        /// currency symbol is used.
        /// </summary>
        public String CurrencySymbol
        {
            get
            {
                return this.currencySymbol;
            }
            set
            {
                this.currencySymbol = value;
                this.initialized = false;
            }
        }
        #endregion

        #region DecimalDigits
        /// <summary>
        /// Getter/Setter. The number of decimals.
        /// </summary>
        public int DecimalDigits
        {
            get
            {
                return decimalDigits;
            }
            set
            {
                decimalDigits = value;
                this.initialized = false;
            }
        }
        #endregion

        /// <summary>
        /// Getter/Setter. The symbol that is used to express negative values.
        /// </summary>
        public String NegativeSign
        {
            get { return negativeSign; }
            set
            {
                negativeSign = value;
                this.initialized = false;
            }
        }

        /// <summary>
        /// Getter/Setter. The symbol that is used to expressPercent values.
        /// </summary>
        public String PercentSymbol
        {
            get { return percentSymbol; }
            set
            {
                percentSymbol = value;
                this.initialized = false;
            }
        }

        /// <summary>
        /// Getter/Setter. If true values may contain percent symbols
        /// e.g. 20,00%
        /// </summary>
        public bool AllowPercent
        {
            get { return allowPercent; }
            set
            {
                allowPercent = value;
                this.initialized = false;
            }
        }

        /// <summary>
        /// Getter/Setter. If true negative values may start with the negative sign,
        /// e.g. "-100.00".
        /// </summary>
        public bool StartWithNegativeSign
        {
            get { return startwithNegativeSign; }
            set
            {
                startwithNegativeSign = value;
                this.initialized = false;
            }
        }

        /// <summary>
        /// Getter/Setter. If true negative values may be expressed by e.g. 100.00-
        /// </summary>
        public bool EndsWithNegativeSign
        {
            get { return endswithNegativeSign; }
            set
            {
                endswithNegativeSign = value;
                this.initialized = false;
            }
        }

        /// <summary>
        /// Getter/Setter. If true percent values are expressed by e.g. 45,00%
        /// </summary>
        public bool EndsWithPercentSymbol
        {
            get
            {
                return endswithPercentSymbol;
            }
            set
            {
                this.initialized = false;
                endswithPercentSymbol = value;
            }
        }


        /// <summary>
        /// Getter/Setter. If true percent values are expressed by e.g. %45,00
        /// </summary>
        public bool StartsWithPercentSymbol
        {
            get
            {
                return startswithPercentSymbol;
            }
            set
            {
                this.initialized = false;
                startswithPercentSymbol = value;
            }
        }


        /// <summary>
        /// Handles values like ",00" as valid.
        /// </summary>
        public bool NoDigitsBeforeSeperator
        {
            get
            {
                return noDigitsBeforeSeperator;
            }
            set
            {
                this.initialized = false;
                noDigitsBeforeSeperator = value;
            }
        }

        /// <summary>
        /// <p>If true percent symbol is NOT required. If false, every value has to contain a percent symbol.</p>
        /// <p>Default is <c>false</c></p>
        /// </summary>
        public bool PercentSymbolOptional { get { return percentSymbolOptional; } set { this.percentSymbolOptional = value; } }

        /// <summary>
        /// Initializes the object and checks the internal parameters for e.g. Culture information. Must be called before
        /// using any of the methods during this api.
        /// </summary>
        public override void Initialize()
        {
            // Runs once, until a setter clears the flag.
            if (this.initialized)
                return;

            this.initialized = true;

            // With a non-zero LCID, CultureInfo must already be set. This override does not call
            // the base Initialize, so a null CultureInfo throws at the clone below.
            if (Lcid == 0)
            {
                this.CultureInfo = System.Globalization.CultureInfo.CurrentCulture;
            }
            // Cloned because the NumberFormat of a read-only culture, such as the current culture,
            // is itself read-only, and the assignments below would throw
            // InvalidOperationException.
            this.numberFormatInfo = (NumberFormatInfo)this.CultureInfo.NumberFormat.Clone();
            // Both currency and number digits are set so "c" and "n"/"f" agree on precision.
            this.numberFormatInfo.CurrencyDecimalDigits = decimalDigits;
            this.numberFormatInfo.NumberDecimalDigits = decimalDigits;
            this.numberFormatInfo.CurrencySymbol = this.currencySymbol;
            this.numberFormatInfo.PercentSymbol = this.percentSymbol;

            this.numberStyles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite;



            //handle custom format
            if (this.useCustomDefinedFormat)
            {
                // With a custom format the remaining rules are skipped. Only surrounding white
                // space is allowed, and the custom format is used as formatString.
                this.formatString = this.customDefinedFormat;
                return;
            }

            // currency symbol needs thousands
            if (hasThausands)
            {
                this.numberStyles = this.numberStyles | NumberStyles.AllowThousands;

                // "n" groups with the culture's NumberGroupSeparator, kept from the clone; only
                // the currency separator is copied explicitly below.
                this.formatString = "n";


                CultureInfo culture = null;
                if (Lcid == 0)
                {
                    culture = CultureInfo.CurrentCulture;
                }
                else
                {
                    culture = new CultureInfo(Lcid);
                }

                this.numberFormatInfo.CurrencyGroupSeparator = culture.NumberFormat.CurrencyGroupSeparator;
            }
            else
            {
                this.formatString = "f";

                // An empty currency group separator makes "c" output ungrouped, e.g. "1100,00 €"
                // rather than "1.100,00 €".
                this.numberFormatInfo.CurrencyGroupSeparator = "";

            }

            if (!String.IsNullOrEmpty(currencySymbol))
            {
                this.numberStyles = this.numberStyles | NumberStyles.AllowCurrencySymbol;
                // A currency symbol overrides the letter, so grouping in currency output depends
                // solely on the CurrencyGroupSeparator set above.
                this.formatString = "c";
            }

            if (startwithNegativeSign)
            {
                this.numberStyles = this.numberStyles | NumberStyles.AllowLeadingSign;
            }

            if (endswithNegativeSign)
            {
                this.numberStyles = this.numberStyles | NumberStyles.AllowTrailingSign;
            }

            // AllowDecimalPoint is added only when decimals are configured, so "12,50" fails to
            // parse when DecimalDigits is 0.
            if (decimalDigits > 0)
            {
                //Decimals are allowed
                this.numberStyles = this.numberStyles | NumberStyles.AllowDecimalPoint;
                // Appends the precision, e.g. "n" with 2 gives "n2", rendering 1100 as "1.100,00"
                // in de-DE. With no decimals it becomes "f0", "n0" or "c0".
                this.formatString = this.formatString + decimalDigits.ToString();
            }
            else
            {
                this.formatString = this.formatString + "0";
            }

          }



        /// <summary>
        /// Checks the written shape of p for the value d already parsed from it. The first rule
        /// that fails returns false.
        /// </summary>
        private bool PostValidate(String p, decimal d)
        {
            if (String.IsNullOrWhiteSpace(p))
                return false;

            // With NoDigitsBeforeSeperator, a value below one in magnitude must start with the
            // decimal separator, e.g. ",50" passes and "0,50" fails.
            if (noDigitsBeforeSeperator)
                if (Math.Abs(d) < decimal.One)
                {
                    if (!p.StartsWith(this.NumberDecimalSeparator))
                    {
                        return false;
                    }
                }

            //percent are not allowed
            if (!allowPercent)
            {
                // When AllowPercent is false, any occurrence of the configured percent symbol
                // fails.
                if (!String.IsNullOrEmpty(percentSymbol))
                {
                    if (p.IndexOf(percentSymbol) > -1)
                    {
                        return false;
                    }
                }
            }

            //check the percent symbols
            if (!String.IsNullOrEmpty(percentSymbol))
            {
                if (!percentSymbolOptional)
                {
                    // Unless PercentSymbolOptional is set, the symbol is required somewhere in the
                    // text.
                    if (p.IndexOf(percentSymbol) < 0)
                        return false;
                }

                //are they at the wrong places?
                if (p.IndexOf(percentSymbol) > -1)
                {
                    //not allowed at end
                    if (!endswithPercentSymbol)
                    {
                        // The position checks look for the literal "%" character, not the
                        // configured symbol.
                        if (p.EndsWith("%"))
                        {

                            return false;
                        }
                    }
                    //not allowed at start
                    if (!startswithPercentSymbol)
                    {
                        if (p.StartsWith("%"))
                        {
                            return false;
                        }
                    }
                }
            }

            if (this.useCustomDefinedFormat)
            {
                var t = d.ToString(this.formatString, numberFormatInfo);
                if (t != p)
                    return false;

            }



            // A negative value fails unless at least one sign position is enabled.
            if (!startwithNegativeSign)
            {

                if (!endswithNegativeSign)
                {
                    if (d < 0)
                    {
                        return false;
                    }
                }

            }

            //must both kind of symbols should be there
            if (!String.IsNullOrEmpty(this.percentSymbol) && !String.IsNullOrEmpty(this.currencySymbol))
            {
                // With both symbols configured, a percent symbol without the currency symbol
                // fails.
                if (p.IndexOf(this.currencySymbol) < 0 && p.IndexOf(this.percentSymbol) > -1)
                    return false;
            }



            //a negative sign must not be at the end
            if (!endswithNegativeSign)
            {
                // Literal "-" checks, independent of NegativeSign.
                if (p.EndsWith("-"))
                    return false;
            }

            //a negative sign must not be at the start
            if (!startwithNegativeSign)
            {
                if (p.StartsWith("-"))
                    return false;

            }


            
            // Strips the currency, negative and percent symbols and trims, leaving digits and
            // separators, e.g. "1.100,00 €" becomes "1.100,00".
            var f = p;
            if (!String.IsNullOrEmpty(this.currencySymbol))
            {
                f = f.Replace(this.currencySymbol, "");
            }

            if (!String.IsNullOrEmpty(this.negativeSign))
            {
                f = f.Replace(this.negativeSign, "");
            }

            if (!String.IsNullOrEmpty(this.percentSymbol))
            {
                f = f.Replace(this.percentSymbol, "");
            }

            f = f.Trim();
            if (decimalDigits > 0)
            {
                Match m = null;
                if (!String.IsNullOrEmpty(this.currencySymbol))
                {
                    // Requires the decimal separator, exactly DecimalDigits digits and at most one
                    // space at the end. The separator is escaped with a backslash for the regex.
                    // For 2 decimals, "1.100,00" matches ",00" and leaves "1.100".
                    m = Regex.Match(f, "\\" + this.numberFormatInfo.CurrencyDecimalSeparator + "\\d{" + decimalDigits.ToString() + "}( )?$");

                }
                else
                {
                    m = Regex.Match(f, "\\" + this.numberFormatInfo.NumberDecimalSeparator + "\\d{" + decimalDigits.ToString() + "}( )?$");

                }

                if (!m.Success)
                    return false;

                f = f.Substring(0, f.Length - m.Length);
            }


            if (hasThausands)
            {
                // Groups are split on the currency group separator even without a currency symbol.
                // The first group may hold up to three characters and every other group exactly
                // three, so "1.100" passes and "11.00" fails.
                var ggg = f.Split(new String[] { this.numberFormatInfo.CurrencyGroupSeparator }, StringSplitOptions.None);

                if (ggg.Length == 0)
                    return false;

                if (ggg.Length == 1)
                {

                }
                else
                {
                    foreach (var ss in ggg)
                    {
                        //first one 1-3 diggits
                        if (ss == ggg[0])
                        {
                            if (ggg[0].Length > 3)
                                return false;

                        }
                        else
                        {
                            if (ss.Length != 3)
                                return false;
                        }
                    }
                }
            }

            return true;

        }

        /// <summary>
		/// Converts a given input object into an internal object, that can normaly be handled by an IVS target property.
		/// The current implementation creates an <c>Decimal</c> object parsed with the appropriate format strings.
        /// </summary>
        /// <param name="input">The input to be converted.</param>
        /// <returns>An <c>Decimal</c> object if successful.</returns>
        public override object Parse(object input)
        {
            // Runs first so parsing uses styles built from the current settings.
            Initialize();
            // Null input gives null, as does any text that fails parsing or validation.
            if (input == null)
                return null;

            String text = input.ToString();
            // Trims spaces, then the first character of the percent symbol, at each end in turn,
            // e.g. " 20,00 %" becomes "20,00".
            if (!String.IsNullOrEmpty(this.percentSymbol))
            {
                //remove the encoded percent value from the input
                input = input.ToString()
                    .TrimEnd(new Char[] { ' ' })
                    .TrimEnd(new Char[] { this.percentSymbol[0] })
                    .TrimStart(new Char[] { ' ' })
                    .TrimStart(new Char[] { this.percentSymbol[0] });
            }

            String s = input.ToString();
            // Prefixes a zero, so ",50" is parsed as "0,50".
            if (this.noDigitsBeforeSeperator)
            {
                if (s.StartsWith(this.NumberDecimalSeparator))
                {
                    s = "0" + input;
                }
            }

            decimal result = default(Decimal);
            ;

            
         
            if (Decimal.TryParse(s, this.numberStyles, numberFormatInfo, out result))
            {
                // PostValidate gets the text without that added zero, which its leading-separator
                // rule depends on.
                if (PostValidate(text, result))
                    return result;

                
            }

            return null;
        }

        /// <summary>
        /// Converts a given internal object into a well known String representation. The current implementation
        /// requires a <c>Decimal</c> object as input.
        /// </summary>
        /// <param name="internalObject">The internal object to be converted. The current implementation
        /// requires a valid <c>Decimal</c> object.</param>
        /// <returns>A string representation of this object, hadling formats like e.g. "3.456,98" (german) or
        /// "$ 3,456.98" (american).</returns>
        public override String ToString(Object internalObject)
        {
            Initialize();
            if (internalObject == null)
                return "";

            // Only a boxed decimal is formatted; int, double and other types give "".
            if (internalObject.GetType() != typeof(decimal))
            {
                return "";
            }

            var s = ((decimal)internalObject).ToString(this.formatString, numberFormatInfo);

            // Moves the sign when exactly one position is enabled, e.g. -1100 as "n2" in de-DE
            // gives "-1.100,00" or "1.100,00-". With both or neither enabled, the sign stays where
            // the format puts it.
            if ((decimal)internalObject < 0 )
            {
                if (!String.IsNullOrEmpty(negativeSign) )
                {
                    if (startwithNegativeSign && !endswithNegativeSign)
                    {
                        s = negativeSign + s.Trim(new char[]{negativeSign[0]});
                    }

                    if (endswithNegativeSign && !startwithNegativeSign)
                    {
                        s = s.Trim(new char[]{negativeSign[0]}) + negativeSign;
                    }
                }
            }

            // The symbol is added only when it is required; an optional symbol is never written.
            if (!this.percentSymbolOptional && !String.IsNullOrEmpty(this.percentSymbol))
            {
                if (startswithPercentSymbol && !endswithPercentSymbol)
                {
                    s = this.percentSymbol + s.Trim(new char[] { this.percentSymbol[0] });
                }
                else
                    if (endswithPercentSymbol)
                    {
                        s = s.Trim(new char[] { this.percentSymbol[0] }) + this.percentSymbol;
                    }
            }

            // Strips leading zeros, e.g. "0,50" becomes ",50" and 0 as "f2" becomes ",00".
            if (this.noDigitsBeforeSeperator)
            {
                if (s.StartsWith("0"))
                {
                    s = s.TrimStart(new char[] { '0' });
                }
            }

            // The output is held to the same rules as parsed input; text that would fail them
            // becomes "".
            if (this.PostValidate(s, (decimal)internalObject))
            {

                return s;
            }


            return "";
        }




        
        /// <summary>
        /// Special Method that will create a sample Amount Input.
        /// </summary>
        /// <param name="input">The input to be parsed.</param>
        /// <returns>A sample for an amount string with the current configured format, e.g. $ 1,100.00</returns>
        public override String CreateSampleString(Object input)
        {
            Initialize();
            // Returns the parsed decimal's own ToString, which uses the current culture rather
            // than the configured format. Input that does not parse gives "".
            var inp = this.Parse(input);

            if (inp != null)
                return inp.ToString();

            return "";


        }


        /// <summary>
        /// Besides the base settings, every setting that changes parsing or display must agree.
        /// </summary>
        public override bool CompareTo(IFormatProviderBase other)
        {
            var that = other as AmountFormatProviderBase;
            return base.CompareTo(other) && hasThausands == that.hasThausands && decimalDigits == that.decimalDigits &&
                   useCustomDefinedFormat == that.useCustomDefinedFormat && customDefinedFormat == that.customDefinedFormat &&
                   currencySymbol == that.currencySymbol && negativeSign == that.negativeSign && percentSymbol == that.percentSymbol &&
                   allowPercent == that.allowPercent && startwithNegativeSign == that.startwithNegativeSign &&
                   endswithNegativeSign == that.endswithNegativeSign && startswithPercentSymbol == that.startswithPercentSymbol &&
                   endswithPercentSymbol == that.endswithPercentSymbol && percentSymbolOptional == that.percentSymbolOptional &&
                   noDigitsBeforeSeperator == that.noDigitsBeforeSeperator;
        }

            /// <summary>
            ///		Clone.
            /// </summary>
            /// <returns></returns>
        public override object Clone()
        {
            var result = new AmountFormatProviderBase();
            WriteDataTo(result);
            return result;
        }


        /// <summary>
        /// Writes the data of this instance into another instance.
        /// </summary>
        /// <param name="target"></param>
        public void WriteDataTo(AmountFormatProviderBase target)
        {
            // A null target is ignored.
            if (target == null)
                return;

            // Fields are written directly so the setters do not clear the copied initialized flag.
            target.allowPercent = this.allowPercent;
            target.CompletionMask = this.CompletionMask;
            
            if (this.CultureInfo != null)
                target.CultureInfo = (System.Globalization.CultureInfo)this.CultureInfo.Clone();

            // Cloned so changing the target's number format leaves this instance unaffected.
            if (this.numberFormatInfo != null)
                target.numberFormatInfo = (System.Globalization.NumberFormatInfo)this.numberFormatInfo.Clone();

            target.currencySymbol = this.currencySymbol;
            target.decimalDigits = this.decimalDigits;
            target.endswithNegativeSign = this.endswithNegativeSign;
            target.hasThausands = this.hasThausands;
            target.initialized = this.initialized;
            target.Lcid = this.Lcid;
            target.sampleNegative = this.sampleNegative;
            target.samplePositive = this.samplePositive;
            target.formatString = this.formatString;
            target.negativeSign = this.negativeSign;
            target.percentSymbol = this.percentSymbol;
            target.startwithNegativeSign = this.startwithNegativeSign;
            target.customDefinedFormat = this.customDefinedFormat;
            target.useCustomDefinedFormat = this.useCustomDefinedFormat;
            target.numberStyles = this.numberStyles;
            target.startswithPercentSymbol = this.startswithPercentSymbol;
            target.endswithPercentSymbol = this.endswithPercentSymbol;
            target.percentSymbolOptional = this.percentSymbolOptional;
            // Goes through the property, which clears target.initialized.
            target.NoDigitsBeforeSeperator = this.NoDigitsBeforeSeperator;
            target.CutAfterDecimals = this._cutAfterDecimals;


            // Rebuilds the target's derived state when this instance was initialized, replacing
            // the cloned number format with one built from the target's own culture.
            if (this.initialized)
            {
                target.initialized = false;
                target.Initialize();
            }
        }
    }
}

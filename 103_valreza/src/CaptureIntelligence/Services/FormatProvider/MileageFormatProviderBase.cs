using System;
using System.Globalization;
using System.Text;
using valreza.CaptureThis.FormatProvider;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    /// <summary>
    /// Diese Klasse stellt das Format einer Kilometerangabe dar. Außerdem werden Methoden
    /// angeboten, um Werte im internen Format auf Zeichen zu Überprüfen und zu Parsen.
    /// </summary>
    [Serializable]
    public class MileageFormatProviderBase : FormatProviderBase
    {
        #region private instance variables
        private string _thousandPointStyle = null;
        #endregion

        #region public properties
        /// <summary>
        /// Diese Property enthält den größten zulässigen Wert.
        /// </summary>
        public int MaxValue { get;  set; }

        /// <summary>
        /// Diese Property gibt an, ob eine Einheit benutzt werden soll.
        /// </summary>
        public bool AllowUnit { get;  set; }

        /// <summary>
        /// Diese Property enthält den Tausenderpunkt.
        /// </summary>
        public string ThousandPointStyle
        {
            get { return _thousandPointStyle; }
            set { _thousandPointStyle = value; }
        }
        public override string Name
        {
            get
            {
                if (!AllowUnit)
                {
                    if (string.IsNullOrEmpty(_thousandPointStyle)) return "100000";
                    if (_thousandPointStyle.Equals(",")) return "100,000";
                    if (_thousandPointStyle.Equals(".")) return "100.000";
                }
                else
                {
                    if (string.IsNullOrEmpty(_thousandPointStyle)) return "100000 km" ;
                    if (_thousandPointStyle.Equals(",")) return "100,000 km";
                    if (_thousandPointStyle.Equals(".")) return "100.000 km";
                }
                // An empty string is returned for any separator other than none, "," or ".".
                return "";
            }
            set
            {
                base.Name = value;
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Diese Methode wandelt einen Eingabewert in den internen Wert um.
        /// </summary>
        /// <param name="input">Der Eingabewert</param>
        /// <returns>Der interne Wert oder null</returns>
        public override object Parse(object input)
        {
            string inputString = input as string;
            NumberStyles numberStyles = BuildNumberStyle();
            NumberFormatInfo numberFormat = BuildFormatInfo();

            if (!string.IsNullOrEmpty(inputString))
            {
                string unit = null;
                // The unit "KM" is matched regardless of case.
                bool isKm = inputString.ToUpperInvariant().Contains("KM");
                if (AllowUnit)
                {
                    // With AllowUnit set, a value without a unit is rejected. Without it, the "KM"
                    // text stays in the string, so TryParse fails.
                    if (!isKm) return null;
                    inputString = inputString.ToUpperInvariant().Replace("KM", "");
                    unit = "km";
                }

                int parsedValue;
                // AllowDecimalPoint lets "1234,00" parse as 1234. A non-zero fraction makes
                // int.TryParse fail.
                if (int.TryParse(inputString, numberStyles, numberFormat, out parsedValue))
                {
                    // Only values from 1 to MaxValue are accepted. While MaxValue is 0, nothing
                    // parses.
                    if (parsedValue > 0 && parsedValue <= MaxValue)
                    {
                        return new MileageInternalFormatBase(parsedValue, unit);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Diese Methode erstellt eine Kopie des FormatProviders.
        /// </summary>
        /// <returns>Die Kopie des FormatProviders</returns>
        public override object Clone()
        {
            MileageFormatProviderBase result = new MileageFormatProviderBase();
            result.CompletionMask = CompletionMask;
            result.CultureInfo = CultureInfo;
            result.Lcid = Lcid;
            result.MaxValue = MaxValue;
            result.Name = Name;
            result.Sample = Sample;
            result._thousandPointStyle = _thousandPointStyle;
            result.AllowUnit = AllowUnit;
            return result;
        }

        /// <summary>
        /// Diese Methode formatiert einen internen Wert zurück in den Anzeigestring.
        /// </summary>
        /// <param name="internalObject">Der interne Wert</param>
        /// <returns>Der AnzeigeString</returns>
        public override string ToString(object internalObject)
        {
            NumberFormatInfo numberFormat = BuildFormatInfo();

            var mileageInternal = internalObject as MileageInternalFormatBase;
            if (mileageInternal != null)
            {
                // The grouping is built from the digit count. Example: 123456 gives "###,###". The
                // comma in a custom format means the group separator, so with "." set the result
                // is "123.456".
                string numberFormatString = BuildFormatString(mileageInternal.MileageValue);
                string result = mileageInternal.MileageValue.ToString(numberFormatString, numberFormat);
                // Any non-empty unit is written as " km".
                if (!string.IsNullOrEmpty(mileageInternal.MileageUnit))
                    result += " " + "km";
                return result;
            }

            return null;
        }

        /// <summary>
        /// Diese Methode gibt einen formatierten Beispielstring zurück
        /// </summary>
        /// <param name="input">Beispielkilometerstand</param>
        /// <returns></returns>
        public override string CreateSampleString(object input)
        {
            if (input == null)
                return "";

            int mileage;
            // Parsing and formatting here use CultureInfo, not ThousandPointStyle. Format "N" also
            // appends decimals, so the sample can differ from ToString.
            if (
                int.TryParse(input.ToString(), NumberStyles.Number, CultureInfo,
                    out mileage))
            {
                if (mileage > 0 && mileage <= MaxValue)
                    return mileage.ToString("N", CultureInfo);
            }
            return "";
        }
        public override bool CompareTo(IFormatProviderBase other)
        {
            return CompareTo(other as MileageFormatProviderBase);
        }


        public virtual bool CompareTo(MileageFormatProviderBase other)
        {
            if (other == null)
                return false;
            if (other.GetType() != GetType())
                return false;

            var otherFormat = other as MileageFormatProviderBase;
            if (other.Lcid != Lcid)
                return false;
            if (other.Name != Name)
                return false;
            if (other.Sample != Sample)
                return false;
            // AllowUnit is not compared, but Name differs when it does, and Name is compared.
            if (otherFormat != null && otherFormat.MaxValue != MaxValue)
                return false;
            if (otherFormat != null && otherFormat._thousandPointStyle != _thousandPointStyle)
                return false;
            if (other.CompletionMask != CompletionMask)
                return false;
            return true;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Diese Methode erstellt ein Format für den Parser.
        /// </summary>
        /// <returns>Das entsprechende Format</returns>
        private NumberStyles BuildNumberStyle()
        {
            NumberStyles numberStyles = NumberStyles.AllowLeadingWhite |
                                        NumberStyles.AllowTrailingWhite | NumberStyles.AllowDecimalPoint;
            bool isThousandPoint = !string.IsNullOrEmpty(_thousandPointStyle);
            if (isThousandPoint)
            {
                // Thousands separators are accepted only when a style is set, so "100.000" fails
                // to parse without one.
                numberStyles = NumberStyles.AllowLeadingWhite |
                               NumberStyles.AllowTrailingWhite | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands;
            }

            return numberStyles;
        }

        /// <summary>
        /// Diese Methode erstellt ein internes Format.
        /// </summary>
        /// <returns>Das Format</returns>
        private NumberFormatInfo BuildFormatInfo()
        {
            NumberFormatInfo numberFormat = new NumberFormatInfo();
            if (!string.IsNullOrEmpty(_thousandPointStyle))
            {
                numberFormat.CurrencyGroupSeparator = _thousandPointStyle;
                numberFormat.NumberGroupSeparator = _thousandPointStyle;
                // The decimal separator is set opposite to the group separator, so "." and ","
                // never share a role.
                if (_thousandPointStyle.Equals(","))
                {
                    numberFormat.CurrencyDecimalSeparator = ".";
                    numberFormat.NumberDecimalSeparator = ".";
                    numberFormat.CurrencyDecimalDigits = 2;
                    numberFormat.NumberDecimalDigits = 2;
                }
                if (_thousandPointStyle.Equals("."))
                {
                    numberFormat.CurrencyDecimalSeparator = ",";
                    numberFormat.NumberDecimalSeparator = ",";
                    numberFormat.CurrencyDecimalDigits = 2;
                    numberFormat.NumberDecimalDigits = 2;
                }
            }
            else
            {
                // Without a thousands style, "," is the decimal separator. Input with a "."
                // therefore does not parse.
                numberFormat.CurrencyDecimalSeparator = ",";
                numberFormat.NumberDecimalSeparator = ",";
                numberFormat.CurrencyDecimalDigits = 2;
                numberFormat.NumberDecimalDigits = 2;
            }
            return numberFormat;
        }

    /// <summary>
    /// Diese Methode erstellt ein Formatstring anhand der Größe des internen Wertes.
    /// </summary>
    /// <param name="parsedValue">Der interne Wert</param>
    /// <returns>Der Formatstring</returns>
    private string BuildFormatString(int parsedValue)
    {
        StringBuilder resultBuilder = new StringBuilder("");
        bool isThousandPoint = !string.IsNullOrEmpty(_thousandPointStyle);
        int digitCount = GetDigitCount(parsedValue);

        for (int i = digitCount; i >= 1; i--)
        {
                resultBuilder.Append('#');
            // A separator follows each digit position that leaves a multiple of three digits to
            // its right. For 7 digits this gives "#,###,###".
            if (i%3 == 1 & isThousandPoint && i>1) resultBuilder.Append(',');
        }
        return resultBuilder.ToString();
    }

    /// <summary>
    /// Diese Methode gibt die Länge eines Wertes zurück.
    /// </summary>
    /// <param name="value">Der Wert</param>
    /// <returns>Die Anzahl der Ziffern</returns>
    private int GetDigitCount(int value)
    {
        // Values below 10, including 0 and negatives, count as one digit.
        int digitCount = 1;
        int comparedValue = 10;
        while (comparedValue <= value)
        {
            digitCount++;
            comparedValue *= 10;
        }
        return digitCount;
    }
    #endregion
    }
}

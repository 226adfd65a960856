/*
 * Turns plate strings into LicensePlateNoInternalFormatBase values and back, with FormatType
 * choosing both the parser and the layout that ToString writes. Parse dispatches to one parser per
 * format. Each parser splits the input into a distinction sign and up to two identification parts,
 * strips spaces, and hands the parts with the IsSw and IsAt flags to the internal type's
 * constructor; a FormatException from that constructor becomes a null result. The flags change how
 * many identification parts are expected and how they are joined on output. CreateSampleString
 * chains Parse and ToString, and Name yields a fixed sample string derived from FormatType and the
 * flags.
 */
using System;
using System.Text.RegularExpressions;
using valreza.CaptureThis.FormatProvider;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    /// <summary>
    /// Diese Klasse stellt das Format eines Kennzeichens dar. Außerdem werden Methoden
    /// angeboten, um Werte im internen Format auf Zeichen zu Überprüfen und zu Parsen.
    /// </summary>
    [Serializable]
    public class LicensePlateNoFormatProviderBase : FormatProviderBase
    {
        #region Enums    
        /// <summary>
        /// Diese Enumeration zeigt die möglichen Kennzeichenformate an
        /// </summary>
        public enum LicensePlateNoFormatType2 : int
        {

            /// <summary>
            /// Dieses Format hat Unterscheidungszeichen, Leertaste, Bindestrich, Leertaste und Erkennungsnummer
            /// </summary>
            SpacingWithDash,

            /// <summary>
            /// Dieses Format hat Unterscheidungszeichen, Bindestrich und eine Erkennungsnummer mit Leertaste
            /// </summary>
            SecondPartSpacingWithDash,

            /// <summary>
            /// Dieses Format trennt die Teile mit Leertasten, ohne Bindestrich
            /// </summary>
            NoDash,

            /// <summary>
            /// Dieses Format trennt die Teile mit Bindestrichen, ohne Leertaste
            /// </summary>
            NoSpacingWithDash,

            /// <summary>
            /// Dieses Format hat weder Leertaste noch Bindestrich
            /// </summary>
            NoSpacingNoDash,

        }
        #endregion

        #region private instance variables
        /// <summary>
        /// Diese Variable enthält das Format
        /// </summary>
        private LicensePlateNoFormatType2 _formatType = LicensePlateNoFormatType2.SpacingWithDash;
        #endregion

        #region public properties
        /// <summary>
        /// Diese Property enthält das Format
        /// </summary>
        public LicensePlateNoFormatType2 FormatType
        {
            get { return _formatType; }
            set { _formatType = value; }
        }
        /// <summary>
        /// When set, the NoDash parser, NoDash output and Name expect a single identification part.
        /// The flag is also passed to the internal type, where it is tested before IsAt.
        /// </summary>
        public bool IsSw { get; set; }
        /// <summary>
        /// When set, NoDash, NoSpacingWithDash and NoSpacingNoDash work with a single
        /// identification part; NoSpacingNoDash parses only when this flag is set.
        /// </summary>
        public bool IsAt { get; set; }
        public override string Name
        {
            get
            {
                // The returned text is a fixed sample per format rather than the stored name.
                // SecondPartSpacingWithDash has no case of its own and reaches the default "ME-CS
                // 218".
                switch (_formatType)
                {
                    case LicensePlateNoFormatType2.SpacingWithDash:
                        return "ME - CS 218";
                    case LicensePlateNoFormatType2.NoDash:
                        // IsSw is tested before IsAt, so when both are set the "FR 112244" sample
                        // is returned.
                        if (IsSw)
                        {
                            return "FR 112244";
                        }
                        else if (IsAt)
                        {
                            return "SZ AB120";
                        }

                        {
                            return "ME CS 218"; 
                        }
                    case LicensePlateNoFormatType2.NoSpacingWithDash:
                        if (IsAt)
                        {
                            return "SZ-AB120";
                        }
                        return "ME-CS-218";
                    case LicensePlateNoFormatType2.NoSpacingNoDash:
                        return "SZ12ABC";
                    default:
                        return "ME-CS 218";
                }
            }
            set
            {
                // The value goes to the base class, but the getter above never reads it back.
                base.Name = value;
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Diese Methode wandelt einen Eingabewert in das interne Format um.
        /// </summary>
        /// <param name="input">Das Kennzeichen als String</param>
        /// <returns>Der interne Wert oder null</returns>
        public override object Parse(object input)
        {
            // Input that is not a string, including null, gives null without reaching any parser.
            string inputString = input as string;
            if (inputString != null)
            {
                // Each format has its own parser, and each parser returns null when the input does
                // not fit its layout or the constructor raises a FormatException.
                switch (_formatType)
                {
                    case LicensePlateNoFormatType2.SecondPartSpacingWithDash:
                        return ParseSecondPartDashString(inputString);
                    case LicensePlateNoFormatType2.SpacingWithDash:
                        return ParseDashString(inputString);
                    case LicensePlateNoFormatType2.NoSpacingWithDash:
                        return ParseOnlyDashString(inputString);
                    case LicensePlateNoFormatType2.NoDash:
                        return ParseNoDashString(inputString);
                    case LicensePlateNoFormatType2.NoSpacingNoDash:
                        return ParseNoSpacingNoDashString(inputString);
                }               
            }
            return null;
        }

        private object ParseFormatFromSwitzerland(string inputString)
        {
            if (!string.IsNullOrEmpty(inputString) && IsAt)
            {
                    // Index der ersten Ziffer
                    int i = 0;
                    for (i = 0; i < inputString.Length; i++)
                    {
                        if (char.IsDigit(inputString[i]))
                        { break; }
                    }
                    if (i > 0)
                    {
                        string part1 = inputString.Substring(0, i);
                        string part2 = inputString.Substring(i);

                        if (!string.IsNullOrEmpty(part1))
                        {
                            // Leerzeichen entfernen
                            part2 = RemoveBlanksFromSign(part2);
                            part1 = RemoveBlanksFromSign(part1);

                            if (!string.IsNullOrEmpty(part2))
                            {
                                try
                                {
                                    return new LicensePlateNoInternalFormatBase(part1, part2, null, IsSw, IsAt);
                                }
                                catch (FormatException)
                                {
                                    return null;
                                }
                            }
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
            LicensePlateNoFormatProviderBase result = new LicensePlateNoFormatProviderBase();
            result.CompletionMask = CompletionMask;
            // The culture is cloned rather than shared, so later changes to the copy's culture
            // settings leave this provider untouched; a null culture is simply not copied.
            if (CultureInfo != null)
            {
                result.CultureInfo = (System.Globalization.CultureInfo)CultureInfo.Clone();
            }
            result.Lcid = Lcid;
            result.Sample = Sample;
            // Name reads back the derived sample, so the copy's base name is set to that sample
            // and not to any value given to the setter earlier.
            result.Name = this.Name;
            result.FormatType = this.FormatType;
            result.IsAt = this.IsAt;
            result.IsSw = this.IsSw;
            return result;
        }

        /// <summary>
        /// Diese Methode formatiert ein interner Wert als den Anzeigestring.
        /// </summary>
        /// <param name="internalObject">Das Kennzeichen, welches im internen Format vorliegt</param>
        /// <returns>Der Anzeigestring</returns>
        public override string ToString(object internalObject)
        {
            string internalString = null;
            LicensePlateNoInternalFormatBase licensePlateNoInternalFormatBase =
                internalObject as LicensePlateNoInternalFormatBase;
            // Any object that is not a LicensePlateNoInternalFormatBase yields null.
            if(licensePlateNoInternalFormatBase != null)
            {
                switch(_formatType)
                {
                    // For the parts "ME", "CS" and "218", this case gives "ME-CS 218", while
                    // SpacingWithDash below gives "ME - CS 218".
                    case LicensePlateNoFormatType2.SecondPartSpacingWithDash:
                    internalString = licensePlateNoInternalFormatBase.DistinctionSign + "-" +
                                     licensePlateNoInternalFormatBase.IdentificationSignPart1 + " " +
                                     licensePlateNoInternalFormatBase.IdentificationSignPart2;
                    break;
                    case LicensePlateNoFormatType2.SpacingWithDash:
                        internalString = licensePlateNoInternalFormatBase.DistinctionSign + " - " +
                                         licensePlateNoInternalFormatBase.IdentificationSignPart1 + " " +
                                         licensePlateNoInternalFormatBase.IdentificationSignPart2;
                        break;
                    case LicensePlateNoFormatType2.NoDash:
                        // With IsSw or IsAt, only the distinction sign and the first
                        // identification part are written, as in "FR 112244". Otherwise all three
                        // parts are joined with spaces, as in "ME CS 218".
                        if (IsSw)
                        {
                            internalString = licensePlateNoInternalFormatBase.DistinctionSign + " " +
                                             licensePlateNoInternalFormatBase.IdentificationSignPart1;
                        }
                        else if (IsAt)
                        {
                            internalString = licensePlateNoInternalFormatBase.DistinctionSign + " " +
                                             licensePlateNoInternalFormatBase.IdentificationSignPart1;
                        }
                        else
                        {
                            internalString = licensePlateNoInternalFormatBase.DistinctionSign + " " +
                                             licensePlateNoInternalFormatBase.IdentificationSignPart1 + " " +
                                             licensePlateNoInternalFormatBase.IdentificationSignPart2; ;
                        }
                       
                        break;
                    case LicensePlateNoFormatType2.NoSpacingWithDash:
                        // With IsAt, a single identification part is written, as in "SZ-12ABC".
                        // Otherwise three parts give "ME-CS-218".
                        if (IsAt)
                        {
                            internalString = licensePlateNoInternalFormatBase.DistinctionSign + "-" +
                                             licensePlateNoInternalFormatBase.IdentificationSignPart1;
                        }
                        else
                        {
                            internalString = licensePlateNoInternalFormatBase.DistinctionSign + "-" +
                                             licensePlateNoInternalFormatBase.IdentificationSignPart1 +
                                             "-" +
                                             licensePlateNoInternalFormatBase.IdentificationSignPart2;
                        }
                        break;
                    case LicensePlateNoFormatType2.NoSpacingNoDash:
                        // The second part is left out, matching ParseNoSpacingNoDashString, which
                        // never fills it; "SZ" and "12ABC" give "SZ12ABC".
                        internalString = licensePlateNoInternalFormatBase.DistinctionSign +
                                         licensePlateNoInternalFormatBase.IdentificationSignPart1;
                        break;
                }
            }
            // A FormatType value with no case above leaves the result null.
            return internalString;
        }

        /// <summary>
        /// Diese Methode gibt einen formatierten Beispielstring zurück
        /// </summary>
        /// <param name="input">Beispielcode</param>
        /// <returns></returns>
        public override string CreateSampleString(object input)
        {
            if (input == null)
                return "";

            string inputString = input as string;
            if (inputString != null)
            {
                // Parsing and then formatting normalises the sample to this provider's layout:
                // under NoDash, "ME CS218" becomes "ME CS 218". Input that does not parse gives an
                // empty string.
                LicensePlateNoInternalFormatBase licensePlateNoInternalFormatBase = 
                    Parse(input) as LicensePlateNoInternalFormatBase;
                if (licensePlateNoInternalFormatBase != null)
                {
                    return ToString(licensePlateNoInternalFormatBase);
                }
            }

            return "";
        }
        public override bool CompareTo(IFormatProviderBase other)
        {
            // A provider of another type casts to null and compares as false.
            return CompareTo(other as LicensePlateNoFormatProviderBase);
        }


        public virtual bool CompareTo(LicensePlateNoFormatProviderBase other)
        {
            // FormatType, IsSw and IsAt are not compared directly. They count only through Name,
            // which is derived from them, so settings that produce the same sample string match on
            // that point.
            if (other == null) return false;
            if (other.GetType() != GetType()) return false;
            if (other.Lcid != Lcid) return false;
            if (other.Name != Name) return false;
            if (other.Sample != Sample) return false;
            if (other.CompletionMask != CompletionMask) return false;
            return true;
        }
        #endregion

        #region private methods
        private LicensePlateNoFormatProviderBase CreateFormat(string description, string sample, bool isDefault,
            string completionMask, int lcid,
            LicensePlateNoFormatType2 formatType, bool isSw, bool isAt)
        {
            LicensePlateNoFormatProviderBase result = new LicensePlateNoFormatProviderBase();
            result.Lcid = lcid;
            result.CompletionMask = completionMask;
            result.Sample = sample;
            result.FormatType = formatType;
            result.IsAt = isAt;
            result.IsSw = isSw;
            return result;
        }
        /// <summary>
        /// This method parses a license plate number without dash format
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        private LicensePlateNoInternalFormatBase ParseNoDashString(string inputString)
        {
            // Any dash rejects the input outright, so dash-separated plates never parse under the
            // NoDash format.
            if (!string.IsNullOrEmpty(inputString) && !inputString.Contains("-"))
            {
                // Consecutive spaces produce empty entries, and the loop below leaves such an
                // entry in a slot that is still empty, so it is effectively skipped. Tokens after
                // the third are ignored, so "ME  CS 218" fills "ME", "CS" and "218".
                string[] parts = inputString.Split(new char[] { ' ' });
                string distinction = null;
                string identification1 = null;
                string identification2 = null;
                foreach (string part in parts)
                {
                    if (string.IsNullOrEmpty(distinction))
                        distinction = part;
                    else if (string.IsNullOrEmpty(identification1))
                        identification1 = part;
                    else if (string.IsNullOrEmpty(identification2))
                        identification2 = part;
                }
                if (!string.IsNullOrEmpty(distinction))
                {
                    // Two tokens such as "ME CS218" leave the second part empty, so
                    // DivideIdentififactionSign splits the combined token into "CS" and "218".
                    // With IsSw or IsAt the single identification token is kept whole.
                    if (string.IsNullOrEmpty(identification2) && !IsSw && !IsAt)
                    {
                        string temp = identification1;
                        DivideIdentififactionSign(temp, out identification1, out identification2);
                    }
                    // Leerzeichen entfernen
                    identification1 = RemoveBlanksFromSign(identification1);
                    identification2 = RemoveBlanksFromSign(identification2);
                    distinction = RemoveBlanksFromSign(distinction);


                    // The second identification part is required only for the default layout. With
                    // IsSw or IsAt one part is enough, so "FR 112244" with IsSw passes "FR" and
                    // "112244" to the constructor.
                    if (!string.IsNullOrEmpty(identification1) && (!string.IsNullOrEmpty(identification2) || IsSw || IsAt))
                    {
                        try
                        {
                            return new LicensePlateNoInternalFormatBase(distinction, identification1, identification2, IsSw, IsAt);
                        }
                        catch (FormatException)
                        {
                            return null;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// This method parses a license plate number only dash format
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        private LicensePlateNoInternalFormatBase ParseOnlyDashString(string inputString)
        {
            if (!string.IsNullOrEmpty(inputString))
            {
                // Empty entries from doubled or leading dashes are skipped, so "ME--CS-218" fills
                // the same three slots as "ME-CS-218"; entries after the third are ignored.
                string[] parts = inputString.Split(new char[] { '-' });
                string distinction = null;
                string identification1 = null;
                string identification2 = null;
                foreach (string part in parts)
                {
                    if (!string.IsNullOrEmpty(part))
                    {
                        if (string.IsNullOrEmpty(distinction))
                            distinction = part;
                        else if (string.IsNullOrEmpty(identification1))
                            identification1 = part;
                        else if (string.IsNullOrEmpty(identification2))
                            identification2 = part;
                    }
                }
                if (!string.IsNullOrEmpty(distinction))
                {
                    // A two-part input like "ME-CS218" has its second part split into "CS" and
                    // "218". Unlike ParseNoDashString, only IsAt keeps a single part whole, such
                    // as "12ABC" in "SZ-12ABC", and relaxes the check below.
                    if (string.IsNullOrEmpty(identification2) && !IsAt)
                    {
                        string temp = identification1;
                        DivideIdentififactionSign(temp, out identification1, out identification2);
                    }

                    // Leerzeichen entfernen
                    identification1 = RemoveBlanksFromSign(identification1);
                    identification2 = RemoveBlanksFromSign(identification2);
                    distinction = RemoveBlanksFromSign(distinction);


                    if (!string.IsNullOrEmpty(identification1) && ( !string.IsNullOrEmpty(identification2) || IsAt))
                    {
                        try
                        {
                            return new LicensePlateNoInternalFormatBase(distinction, identification1, identification2, IsSw, IsAt);
                        }
                        catch (FormatException)
                        {
                            return null;
                        }
                    }
                }
            }
            return null;
        }
        private LicensePlateNoInternalFormatBase ParseDashString(string inputString)
        {
            if (!string.IsNullOrEmpty(inputString))
            {
                // The first non-empty dash-separated part becomes the distinction sign, and every
                // later part is split on spaces to fill the two identification slots. "ME - CS
                // 218" therefore yields "ME ", "CS" and "218" before blank removal.
                string[] parts = inputString.Split(new char[] { '-' });
                string distinction = null;
                string identification1 = null;
                string identification2 = null;
                foreach (string part in parts)
                {
                    if (!string.IsNullOrEmpty(part))
                    {
                        if (string.IsNullOrEmpty(distinction))
                            distinction = part;
                        else
                        {
                            string[] parts2 = part.Split(new char[] { ' ' });
                            foreach (string part2 in parts2)
                            {
                                if (!string.IsNullOrEmpty(part))
                                {
                                    if (string.IsNullOrEmpty(identification1))
                                        identification1 = part2;
                                    else if (string.IsNullOrEmpty(identification2))
                                        identification2 = part2;
                                }
                            }
                        }
                    }
                }
                if (!string.IsNullOrEmpty(distinction))
                {
                    // If only one identification token was found, as in "ME - CS218", it is
                    // divided into letters and digits. A token that does not fit that pattern
                    // leaves both parts null, and the input is rejected.
                    if (string.IsNullOrEmpty(identification2))
                    {
                        string temp = identification1;
                        DivideIdentififactionSign(temp, out identification1, out identification2);
                    }
                    // Leerzeichen entfernen
                    identification1 = RemoveBlanksFromSign(identification1);
                    identification2 = RemoveBlanksFromSign(identification2);
                    distinction = RemoveBlanksFromSign(distinction);


                    // Both identification parts are required here whatever IsSw and IsAt say.
                    if (!string.IsNullOrEmpty(identification1) && !string.IsNullOrEmpty(identification2))
                    {
                        int distinctionCount = distinction.Length;
                        int identification1Count = identification1.Length;
                        int identification2Count = identification2.Length;

                        // These limits are tested before the constructor runs, so an over-long
                        // plate is rejected without an exception: "ABC - DE 1234" sums to 9 and
                        // returns null. The four-digit cap on the second part holds here even for
                        // agency distinction signs, which the constructor alone would allow up to
                        // six digits.
                        if (distinctionCount <= 3 &&
                            identification1Count <= 2 &&
                            identification2Count <= 4 &&
                            distinctionCount + identification1Count + identification2Count <= 8)
                        {
                            try
                            {
                                return
                                    new LicensePlateNoInternalFormatBase(distinction, identification1, identification2,
                                        IsSw, IsAt);
                            }
                            catch (FormatException)
                            {
                                return null;
                            }
                        }
                    }
                }
            }
            return null;
        }

        private LicensePlateNoInternalFormatBase ParseSecondPartDashString(string inputString)
        {
            if (!string.IsNullOrEmpty(inputString))
            {
                // Splitting and limits match ParseDashString. Since spaces are removed afterwards,
                // both parsers accept "ME-CS 218" as well as "ME - CS 218", and the two formats
                // differ only in how ToString joins the parts.
                string[] parts = inputString.Split(new char[] { '-' });
                string distinction = null;
                string identification1 = null;
                string identification2 = null;
                foreach (string part in parts)
                {
                    if (!string.IsNullOrEmpty(part))
                    {
                        if (string.IsNullOrEmpty(distinction))
                            distinction = part;
                        else
                        {
                            string[] parts2 = part.Split(new char[] { ' ' });
                            foreach (string part2 in parts2)
                            {
                                if (!string.IsNullOrEmpty(part2))
                                {
                                    if (string.IsNullOrEmpty(identification1))
                                        identification1 = part2;
                                    else if (string.IsNullOrEmpty(identification2))
                                        identification2 = part2;
                                }
                            }
                        }
                    }
                }
                if (!string.IsNullOrEmpty(distinction))
                {
                    if (string.IsNullOrEmpty(identification2))
                    {
                        string temp = identification1;
                        DivideIdentififactionSign(temp, out identification1, out identification2);
                    }
                    // Leerzeichen entfernen
                    identification1 = RemoveBlanksFromSign(identification1);
                    identification2 = RemoveBlanksFromSign(identification2);
                    distinction = RemoveBlanksFromSign(distinction);


                    if (!string.IsNullOrEmpty(identification1) && !string.IsNullOrEmpty(identification2))
                    {
                        int distinctionCount = distinction.Length;
                        int identification1Count = identification1.Length;
                        int identification2Count = identification2.Length;

                        // The same caps as in ParseDashString: "ME-CS 218" sums to 2 + 2 + 3 = 7
                        // and passes.
                        if (distinctionCount <= 3 &&
                            identification1Count <= 2 &&
                            identification2Count <= 4 &&
                            distinctionCount + identification1Count + identification2Count <= 8)
                        {
                            try
                            {
                                return
                                    new LicensePlateNoInternalFormatBase(distinction, identification1, identification2,
                                        IsSw, IsAt);
                            }
                            catch (FormatException)
                            {
                                return null;
                            }
                        }
                    }
                }
            }
            return null;
        }

        private LicensePlateNoInternalFormatBase ParseNoSpacingNoDashString(string inputString)
        {
            // Without IsAt this format parses nothing and always returns null.
            if (!string.IsNullOrEmpty(inputString) && IsAt)
            {
                // Index der ersten Ziffer
                int i = 0;
                // The first digit marks where the distinction sign ends, so "SZ12ABC" splits at
                // index 2 into "SZ" and "12ABC".
                for (i = 0; i < inputString.Length; i++)
                {
                    if (char.IsDigit(inputString[i]))
                    { break; }
                }
                // Input that starts with a digit (i is 0) has no distinction sign and is rejected.
                // Input with no digit at all puts everything into part1 and leaves part2 empty,
                // which is rejected below.
                if (i > 0)
                {
                    string part1 = inputString.Substring(0, i);
                    string part2 = inputString.Substring(i);

                    if (!string.IsNullOrEmpty(part1))
                    {
                        // Leerzeichen entfernen
                        part2 = RemoveBlanksFromSign(part2);
                        part1 = RemoveBlanksFromSign(part1);

                        if (!string.IsNullOrEmpty(part2))
                        {
                            try
                            {
                                // The whole remainder goes in as the first identification part
                                // with the second part null, so the constructor checks only the
                                // distinction sign and this remainder.
                                return new LicensePlateNoInternalFormatBase(part1, part2, null, IsSw, IsAt);
                            }
                            catch (FormatException)
                            {
                                return null;
                            }
                        }
                    }
                }

            }
            return null;
        }
        private String RemoveBlanksFromSign(string sign)
        {
            // Only the space character is removed, not tabs. Null or empty input returns null, so
            // callers treat "" the same as a missing part.
            return !string.IsNullOrEmpty(sign) ? sign.Replace(" ", "") : null;
        }
        private void DivideIdentififactionSign(string identificationSign, out string part1, out string part2)
        {
            part1 = null;
            part2 = null;
            if (!string.IsNullOrEmpty(identificationSign))
            {
                // The pattern takes one or two uppercase ASCII letters followed by one to four
                // digits, with optional whitespace around either. "CS218" gives "CS" and "218",
                // and "C 5" gives "C" and "5", while "cs218" and "CSX218" fail and leave both
                // outputs null.
                string strRegex = @"^\s*([A-Z]{1,2})\s*([0-9]{1,4})\s*$";
                Match match = Regex.Match(identificationSign, strRegex);
                if (match.Success)
                {
                    part1 = match.Groups[1].Value;
                    part2 = match.Groups[2].Value;
                }
            }
        }
        #endregion
    }
}

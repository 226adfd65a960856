/*
 * Converts license-plate text to and from LicensePlateNoInternalFormat objects in one of five
 * layouts selected by FormatType, with the IsSw and IsAt flags changing which parts are required
 * and how they are joined. Parse dispatches to a private parser for each layout. Each parser
 * splits the text into up to three parts, may divide the second part with
 * DivideIdentififactionSign, strips blanks and checks the parts. It returns null on any failure,
 * including an exception thrown by the LicensePlateNoInternalFormat constructor. IsMatch and
 * CreateSampleString are built on Parse, and CreateSampleString writes the parsed object back
 * through ToString. Clone and Translate copy the settings to another provider.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.FormatProvider;
using valreza.Learning.Domain.ValueObjects.CI;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    [Serializable]
    [CiFormat("Kennzeichen", new[] { LearningFieldType2.LicensePlateNo }, "", "Kennzeichenformat")]
    public class LicensePlateNoFormatProvider : FormatProviderBase
    {
        // A new provider starts with SpacingWithDash, the member with value zero. Translate
        // carries the chosen member across to another enum by its name, so the names matter beyond
        // this class.
        public enum LicensePlateNoFormatType
        {
            /// <summary>
            /// ME - CS 218
            /// </summary>
            SpacingWithDash,

            /// <summary>
            /// Bezirk-Erkennungszeichen-Zusatz/Füllung
            /// Bezirk-Erkennungszeichen Zusatz/Füllung
            /// Einzelkennzeichen
            /// </summary>
            SecondPartSpacingWithDash,

            /// <summary>
            /// ME CS 218 / ME CS 1
            /// </summary>
            NoDash,

            /// <summary>
            /// ME-CS 218
            /// </summary>
            NoSpacingWithDash,

            /// <summary>
            /// ZH112244
            /// </summary>
            NoSpacingNoDash
        }

        #region Private Variables

        private LicensePlateNoFormatType _formatType;

        #endregion

        #region Ctor

        public LicensePlateNoFormatProvider()
        {

            // Replaces the inherited list with a fresh one holding only
            // SimpleLicensePlateNoNormalizationProvider. The base RunNormalizations applies it
            // before any attached normalizations.
            DefaultOcrNormalizations = new List<OcrNormalizationBase>();
            RunDefaultOcrNormalizations = true;

            DefaultOcrNormalizations.Add(new SimpleLicensePlateNoNormalizationProvider());
        }

        #endregion

        #region Properties

        // Together with IsAt, this flag lets most parsers accept plates without a third part and
        // skip dividing the second part. It also selects two-part output in Name and ToString.
        // Both flags are passed on to the LicensePlateNoInternalFormat constructor.
        public bool IsSw { get; set; }

        public bool IsAt { get; set; }

        public LicensePlateNoFormatType FormatType
        {
            get { return _formatType; }
            set { _formatType = value; }
        }

        public override string Name
        {
            get
            {
                // The name is always computed from FormatType and the two flags and reads as a
                // sample of the layout. A value given to the setter is stored in the base class
                // but never returned here. SecondPartSpacingWithDash has no case and falls through
                // to "ME-CS 218". In the NoDash case, IsSw takes precedence over IsAt when both
                // are set.
                switch (_formatType)
                {
                    case LicensePlateNoFormatType.SpacingWithDash:
                        return "ME - CS 218";

                    case LicensePlateNoFormatType.NoDash:
                        if (IsSw)
                        {
                            return "FR 112244";
                        }
                        if (IsAt)
                        {
                            return "SZ 12ABC";
                        }
                        return "ME CS 218";
                    case LicensePlateNoFormatType.NoSpacingWithDash:
                        if (IsAt)
                        {
                            return "SZ-12ABC";
                        }
                        return "ME-CS-218";
                    case LicensePlateNoFormatType.NoSpacingNoDash:
                        return "SZ12ABC";
                }

                return "ME-CS 218";
            }

            set { base.Name = value; }
        }

        #endregion

        #region Methods

        public override object Parse(object input)
        {
            var inputString = input as string;
            
            if (inputString != null)
            {
                // Non-string input gives null. Every enum member has its own parser, so any
                // declared FormatType reaches one of them.
                switch (_formatType)
                {
                    case LicensePlateNoFormatType.SecondPartSpacingWithDash:
                        return ParseSecondPartDashString(inputString);
                    case LicensePlateNoFormatType.SpacingWithDash:
                        return ParseDashString(inputString);
                    case LicensePlateNoFormatType.NoSpacingWithDash:
                        return ParseOnlyDashString(inputString);
                    case LicensePlateNoFormatType.NoDash:
                        return ParseNoDashString(inputString);
                    case LicensePlateNoFormatType.NoSpacingNoDash:
                        return ParseNoSpacingNoDashString(inputString);
                }
            }
            return null;
        }
       
        public override FormatResult IsMatch(object input)
        {
            // Unlike Parse, a null input throws here. Any other non-string input gives a
            // non-match, and a match carries the parsed LicensePlateNoInternalFormat rather than a
            // string.
            if (input == null) throw new ArgumentNullException("input");
           
            var inputString = input as string;
            if (inputString != null)
            {
                var value = Parse(input) as LicensePlateNoInternalFormat;
                if (value != null)
                {
                    return new FormatResult(true, value, null);
                }
            }
            return new FormatResult(false, null, null);
        }

        /// <summary>
        /// Create clone of object
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            var clone = new LicensePlateNoFormatProvider {CompletionMask = CompletionMask};
            if (CultureInfo != null)
            {
                // The culture is cloned so the copy gets its own CultureInfo object. Lcid is set
                // afterwards, and when it is above 1000 its setter replaces that clone with a new
                // CultureInfo built from the number.
                clone.CultureInfo = (CultureInfo) CultureInfo.Clone();
            }

            clone.Description = Description;
            clone.IsDefault = IsDefault;
            clone.Lcid = Lcid;
            clone.Sample = Sample;
            // Name is assigned before FormatType, IsAt and IsSw, but the getter recomputes the
            // name from those, so the clone's Name follows the copied settings.
            clone.Name = Name;
            clone.FormatType = FormatType;
            clone.IsAt = IsAt;
            clone.IsSw = IsSw;
            return clone;
        }

        public override string ToString(object internalObject)
        {
            // Stays null when the argument is not a LicensePlateNoInternalFormat.
            string result = null;

            var inputString = internalObject as LicensePlateNoInternalFormat;
            if (inputString != null)
            {
                // Each layout joins the parts with its own separators, and Trim removes only outer
                // whitespace. With DistinctionSign "ME", IdentificationSignPart1 "CS" and
                // IdentificationSignPart2 "218", SpacingWithDash gives "ME - CS 218" and
                // SecondPartSpacingWithDash gives "ME-CS 218". NoDash gives "ME CS 218",
                // NoSpacingWithDash gives "ME-CS-218", and NoSpacingNoDash gives "MECS", because
                // that layout leaves out IdentificationSignPart2.
                switch (_formatType)
                {
                    case LicensePlateNoFormatType.SecondPartSpacingWithDash:
                        result = ((inputString.DistinctionSign + "-" + inputString.IdentificationSignPart1 + " " + inputString.IdentificationSignPart2).Trim());
                        break;
                    case LicensePlateNoFormatType.SpacingWithDash:
                        result =
                            ((inputString.DistinctionSign + " - " + inputString.IdentificationSignPart1 + " " +
                              inputString.IdentificationSignPart2).Trim());
                        break;
                    case LicensePlateNoFormatType.NoDash:
                        // With either flag set, only the first two parts are written, for example
                        // "ME CS" for the values above. IsSw and IsAt produce the same text in
                        // this layout.
                        if (IsSw)
                        {
                            result = ((inputString.DistinctionSign + " " + inputString.IdentificationSignPart1).Trim());
                        }
                        else if (IsAt)
                        {
                            result = ((inputString.DistinctionSign + " " + inputString.IdentificationSignPart1).Trim());
                        }
                        else
                        {
                            result =
                                ((inputString.DistinctionSign + " " + inputString.IdentificationSignPart1 + " " +
                                  inputString.IdentificationSignPart2).Trim());
                        }
                        break;
                    case LicensePlateNoFormatType.NoSpacingWithDash:
                        // With IsAt set, the third part and its dash are left out. Otherwise both
                        // dashes are always written, whatever the parts hold.
                        if (IsAt)
                        {
                            result =
                                (inputString.DistinctionSign + "-" + inputString.IdentificationSignPart1).Trim();
                        }
                        else
                        {
                            result =
                                (inputString.DistinctionSign + "-" + inputString.IdentificationSignPart1 + "-" +
                                 inputString.IdentificationSignPart2).Trim();
                        }
                        break;
                    case LicensePlateNoFormatType.NoSpacingNoDash:
                        result = (inputString.DistinctionSign + inputString.IdentificationSignPart1).Trim();
                        break;
                }
            }

            return result;
        }

        public override string CreateSampleString(object input)
        {
            // Returns an empty string for null, non-string or unparseable input. Otherwise the
            // text is parsed and written back by ToString, so the sample takes this layout's
            // separators rather than the spacing of the input.
            if (input == null) return "";
            var inputString = input as string;
            if (inputString != null)
            {
                var value = Parse(input) as LicensePlateNoInternalFormat;
                if (value != null)
                {
                    return ToString(value);
                }
            }

            return "";
        }


        public override bool CompareTo(IFormatProvider other)
        {
            if (other == null)
                return false;

            // Because the runtime types must be identical, the cast below always succeeds. IsSw
            // and IsAt are not compared directly. They count only through Name, which depends on
            // them in the NoDash and NoSpacingWithDash layouts.
            if (other.GetType() != GetType())
                return false;

            var otherLicensePlateFormatProvide = other as LicensePlateNoFormatProvider;

            if (other.Description != Description)
                return false;

            if (other.IsDefault != IsDefault)
                return false;

            if (other.Lcid != Lcid)
                return false;

            if (other.Name != Name)
                return false;

            if (other.Sample != Sample)
                return false;


            if (other.CompletionMask != CompletionMask)
                return false;

            if (otherLicensePlateFormatProvide.FormatType != FormatType)
                return false;
            
            return true;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Parses a license-plate string {p} {t}{v} with 2 blanks
        /// </summary>
        /// <param name="inputString"></param>
        private LicensePlateNoInternalFormat ParseNoDashString(string inputString)
        {
            LicensePlateNoInternalFormat inputFormat;

            // Null, empty or any text containing a dash is rejected in this layout.
            if (!string.IsNullOrEmpty(inputString) && !inputString.Contains("-"))
            {
                var parts = inputString.Split(' ');
                string part1 = null;
                string part2 = null;
                string part3 = null;

                // The first three non-empty space-separated tokens fill part1 to part3 in order,
                // and tokens after the third are ignored. An empty token from a doubled space is
                // assigned but leaves its slot empty, so the next token takes that slot. For "ME
                // CS 218" the parts are ME, CS and 218.
                foreach (var part in parts)
                {
                    if (string.IsNullOrEmpty(part1))
                        part1 = part;
                    else if (string.IsNullOrEmpty(part2))
                        part2 = part;
                    else if (string.IsNullOrEmpty(part3))
                        part3 = part;
                }

                if (!string.IsNullOrEmpty(part1))
                {
                    // Japan Special
                    if (!IsSw && !IsAt && Regex.IsMatch(inputString, @"^\d{3} ?[A-Z]{3}$", RegexOptions.IgnoreCase))
                    {
                        // This branch runs when neither flag is set and the text is three digits,
                        // an optional space and three letters in any case. It uses the two-part
                        // constructor: "123 ABC" gives 123 and ABC, while "123ABC" passes the
                        // whole text as part1 with a null second part.
                        try
                        {
                            part3 = "";
                            inputFormat = new LicensePlateNoInternalFormat(part1, part2, IsSw, IsAt, true);
                        }
                        catch (Exception)
                        {
                            return null;
                        }
                    }
                    else
                    {
                        // Without a third token and with neither flag set, the second token is
                        // divided by DivideIdentififactionSign, so "ME CS218" gives CS and 218. A
                        // token it cannot divide, such as "cs218", leaves both parts null, and the
                        // input is rejected below.
                        if (string.IsNullOrEmpty(part3) && !IsSw && !IsAt)
                        {
                            var old = part2;
                            DivideIdentififactionSign(old, out part2, out part3);
                        }

                        // Fülung enfernen
                        part2 = RemoveBlanksFromSign(part2);
                        part3 = RemoveBlanksFromSign(part3);
                        part1 = RemoveBlanksFromSign(part1);

                        // The second part is always required. The third part may be missing only
                        // when IsSw or IsAt is set.
                        if (!string.IsNullOrEmpty(part2) && (!string.IsNullOrEmpty(part3) || IsSw || IsAt))
                        {
                            try
                            {
                                inputFormat = new LicensePlateNoInternalFormat(part1, part2, part3, IsSw, IsAt, false);
                            }
                            catch (Exception)
                            {
                                return null;
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
            return inputFormat;
        }

        /// <summary>
        /// Parses a license-plate string with 2 dashes {p}-{t}{v} and without blanks
        /// </summary>
        /// <param name="inputString"></param>
        private LicensePlateNoInternalFormat ParseOnlyDashString(string inputString)
        {
            LicensePlateNoInternalFormat inputFormat;
            if (!string.IsNullOrEmpty(inputString))
            {
                var parts = inputString.Split('-');
                string part1 = null;
                string part2 = null;
                string part3 = null;

                // Tokens between dashes are taken in order, and empty ones from doubled or leading
                // dashes are skipped. Blanks stay inside the tokens until RemoveBlanksFromSign
                // strips them, so "ME-CS-218" and "ME - CS - 218" give the same three parts.
                foreach (var part in parts)
                {
                    if (!string.IsNullOrEmpty(part))
                    {
                        if (string.IsNullOrEmpty(part1))
                            part1 = part;
                        else if (string.IsNullOrEmpty(part2))
                            part2 = part;
                        else if (string.IsNullOrEmpty(part3))
                            part3 = part;
                    }
                }

                if (!string.IsNullOrEmpty(part1))
                {
                    // Japan Special
                    if (!IsSw && !IsAt && Regex.IsMatch(inputString, @"^\d{3} ?-? ?[A-Z]{3}$", RegexOptions.IgnoreCase) && !string.IsNullOrEmpty(part2))
                    {
                        // The pattern allows an optional dash and blanks between the digits and
                        // the letters, but a second token is also required. So "123-ABC" is built
                        // with the two-part constructor, while "123ABC" goes to the general path
                        // and is rejected there for lack of a second part.
                        try
                        {
                            part3 = "";
                            inputFormat = new LicensePlateNoInternalFormat(part1, part2, IsSw, IsAt, true);
                        }
                        catch (Exception)
                        {
                            return null;
                        }
                    }
                    else
                    {
                        // Fülung aufteilen
                        if (string.IsNullOrEmpty(part3) && !IsAt && !IsSw)
                        {
                            // A two-part input such as "ME-CS218" has its second token divided
                            // into CS and 218, unless either flag is set.
                            var old = part2;
                            DivideIdentififactionSign(old, out part2, out part3);
                        }

                        // Fülung enfernen
                        part2 = RemoveBlanksFromSign(part2);
                        part3 = RemoveBlanksFromSign(part3);
                        part1 = RemoveBlanksFromSign(part1);

                        // This layout keeps the same part requirements as the blank-separated one
                        // and applies no length limits.
                        if (!string.IsNullOrEmpty(part2) && (!string.IsNullOrEmpty(part3) || IsAt || IsSw))
                        {
                            try
                            {
                                inputFormat = new LicensePlateNoInternalFormat(part1, part2, part3, IsSw, IsAt, false);
                            }
                            catch (Exception)
                            {
                                return null;
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
            return inputFormat;
        }

        /// <summary>
        /// Parses a license-plate string with 2 dashes with and without blanks
        /// {p} - {t}  {v}  or {p}-{t} {v} or {p}- {t} {v} etc.
        /// </summary>
        /// <param name="inputString"></param>
        private LicensePlateNoInternalFormat ParseDashString(string inputString)
        {
            LicensePlateNoInternalFormat inputFormat;
            if (!string.IsNullOrEmpty(inputString))
            {
                var parts = inputString.Split('-');
                string part1 = null;
                string part2 = null;
                string part3 = null;


                // The first non-empty dash token becomes part1, and every later dash token is
                // split on single blanks to fill part2 and part3. For "ME - CS 218" the tokens "ME
                // " and " CS 218" give ME after blank removal, then CS and 218. The empty piece
                // before CS leaves part2 empty until CS arrives.
                foreach (var part in parts)
                {
                    if (!string.IsNullOrEmpty(part))
                    {
                        if (string.IsNullOrEmpty(part1))
                            part1 = part;
                        else
                        {
                            var splitPart = part.Split(' ');

                            foreach (var part2Inner in splitPart)
                            {
                                if (!string.IsNullOrEmpty(part))
                                {
                                    if (string.IsNullOrEmpty(part2))
                                        part2 = part2Inner;
                                    else if (string.IsNullOrEmpty(part3))
                                        part3 = part2Inner;
                                }
                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(part1))
                {
                    // Japan Special
                    if (!IsSw && !IsAt && Regex.IsMatch(inputString, @"^\d{3} ?-? ?[A-Z]{3}$", RegexOptions.IgnoreCase))
                    {
                        // The whole input matched the three-digit, three-letter pattern. Here
                        // part2 can still be null, for example with "123ABC", where everything
                        // lands in part1.
                        try
                        {
                            part3 = "";
                            inputFormat = new LicensePlateNoInternalFormat(part1, part2, IsSw, IsAt, true);
                        }
                        catch (Exception)
                        {
                            return null;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(part3) && !IsSw && !IsAt)
                        {
                            // Same division as in the other layouts: "ME-CS218" yields CS and 218
                            // when neither flag is set.
                            var old = part2;
                            DivideIdentififactionSign(old, out part2, out part3);
                        }

                        // Fülung enfernen
                        part2 = RemoveBlanksFromSign(part2);
                        part3 = RemoveBlanksFromSign(part3);
                        part1 = RemoveBlanksFromSign(part1);


                        // A set flag lets the input through even without a second or third part,
                        // and it also lifts the length limits below.
                        if ((!string.IsNullOrEmpty(part2) && !string.IsNullOrEmpty(part3)) || IsAt || IsSw)
                        {
                            int length1 = part1.Length;
                            // part2 and part3 may be null at this point when a flag let the input
                            // through, so their lengths count as zero.
                            int length2 = (part2 ?? "").Length;
                            int length3 = (part3 ?? "").Length;

                            // Without a flag, part1 may have at most 3 characters, part2 at most 2
                            // and part3 at most 5, with at most 10 in total. "ME - CS 218" has
                            // lengths 2, 2 and 3 and passes, while "MEXX - CS 218" fails on part1.
                            if ((length1 <= 3 && length2 <= 2 && length3 <= 5 && (length1 + length2 + length3) <= 10) || IsAt || IsSw)
                            {

                                try
                                {
                                    inputFormat = new LicensePlateNoInternalFormat(part1, part2, part3, IsSw, IsAt, false);
                                }
                                catch (Exception)
                                {

                                    return null;
                                }
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
            return inputFormat;
        }

        /// <summary>
        /// Parses a license-plate string with 2 dashes with and without blanks after the second dash
        /// {p} - {t}  {v}  or {p}-{t} {v} or {p}- {t} {v} etc.
        /// But no blanks if there are no blanks at all
        /// </summary>
        /// <param name="inputString"></param>
        private LicensePlateNoInternalFormat ParseSecondPartDashString(string inputString)
        {
            LicensePlateNoInternalFormat inputFormat;
            if (!string.IsNullOrEmpty(inputString))
            {
                var parts = inputString.Split('-');

                string part1 = null;
                string part2 = null;
                string part3 = null;


                foreach (var part in parts)
                {
                    if (!string.IsNullOrEmpty(part))
                    {
                        if (string.IsNullOrEmpty(part1))
                            part1 = part;
                        else
                        {

                            // split blanks
                            var splitParts = part.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);

                            // Blanks are split with empty entries removed, so a run of blanks
                            // counts as a single separator.
                            foreach (var splitPart in splitParts)
                            {
                                if (!string.IsNullOrEmpty(splitPart))
                                {
                                    if (string.IsNullOrEmpty(part2))
                                        part2 = splitPart;
                                    else if (string.IsNullOrEmpty(part3))
                                        part3 = splitPart;
                                }
                            }

                            // additional blanks - return null
                            if (splitParts.Length > 2)
                            {
                                // A dash token holding more than two blank-separated pieces
                                // rejects the whole input, for example "ME-CS 218 X". Across
                                // separate dash tokens, pieces after the third are simply ignored.
                                return null;
                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(part1))
                {
                    // Unlike the other layouts, the division runs regardless of IsSw and IsAt, and
                    // both parts are required below, so the flags do not relax this layout at all.
                    if (string.IsNullOrEmpty(part3))
                    {
                        var old = part2;
                        DivideIdentififactionSign(old, out part2, out part3);
                    }

                    // Fülung enfernen
                    part2 = RemoveBlanksFromSign(part2);
                    part3 = RemoveBlanksFromSign(part3);
                    part1 = RemoveBlanksFromSign(part1);

                    if (!string.IsNullOrEmpty(part2) && !string.IsNullOrEmpty(part3))
                    {
                        int length1 = part1.Length;
                        int length2 = part2.Length;
                        int length3 = part3.Length;

                        // The same limits of 3, 2 and 5 characters and 10 in total apply as in
                        // ParseDashString, but with no bypass for the flags.
                        if (length1 <= 3 && length2 <= 2 && length3 <= 5 && (length1 + length2 + length3) <= 10)
                        {

                            try
                            {
                                inputFormat = new LicensePlateNoInternalFormat(part1, part2, part3, IsSw, IsAt, false);
                            }
                            catch (Exception)
                            {

                                return null;
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
            return inputFormat;
        }

        /// <summary>
        /// Without and blanks or dashes
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        private LicensePlateNoInternalFormat ParseNoSpacingNoDashString(string inputString)
        {
            LicensePlateNoInternalFormat result = null;
            // Text in this layout is accepted only when IsAt is set. Otherwise the result is null
            // whatever the text.
            if (!string.IsNullOrEmpty(inputString) && IsAt)
            {
                // The loop leaves the index at the first digit, or at the string's length if the
                // text has no digit.
                int firstDigitIdx = 0;


                //find first digit
                for (firstDigitIdx = 0; firstDigitIdx < inputString.Length; firstDigitIdx++)
                {
                    if (char.IsDigit(inputString[firstDigitIdx]))
                    {
                        break; 
                    }
                }

                // The text is cut at the first digit, so "SZ12ABC" gives SZ and 12ABC. A leading
                // digit gives index 0 and is rejected. A text without digits leaves an empty
                // second part, which RemoveBlanksFromSign turns into null, so it is rejected as
                // well.
                if (firstDigitIdx > 0)
                {
                    string part1 = inputString.Substring(0, firstDigitIdx);
                    string part2 = inputString.Substring(firstDigitIdx);

                    if (!string.IsNullOrEmpty(part1))
                    {
                        part2 = RemoveBlanksFromSign(part2);
                        part1 = RemoveBlanksFromSign(part1);

                        if (!string.IsNullOrEmpty(part2) && !string.IsNullOrEmpty(part1))
                        {

                            try
                            {
                                // No third part is passed for this layout.
                                result = new LicensePlateNoInternalFormat(part1, part2, null, IsSw, IsAt, false);
                            }
                            catch (Exception)
                            {
                                return null;
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Removes all blanks from a string
        /// </summary>
        /// <param name="sign"></param>
        /// <returns></returns>
        private string RemoveBlanksFromSign(string sign)
        {
            // Only space characters are removed, not tabs or other whitespace. Null or empty input
            // gives null, while a string of only spaces gives an empty string.
            return !string.IsNullOrEmpty(sign) ? sign.Replace(" ", "") : null;
        }

        /// <summary>
        /// Divides an identificationsign in its 2 parts,
        /// i.e.: divides CS218 in CS and 218
        /// </summary>
        /// <param name="identificationSign"></param>
        /// <param name="part1"></param>
        /// <param name="part2"></param>
        private void DivideIdentififactionSign(string identificationSign, out string part1, out string part2)
        {
            part1 = null;
            part2 = null;

            if (!string.IsNullOrEmpty(identificationSign))
            {
                // The pattern takes one or two upper-case letters followed by one to four digits,
                // with optional whitespace around and between them, and it is case-sensitive.
                // "CS218" and " CS 218 " give CS and 218, whereas "cs218" or "CSX218" leave both
                // outputs null.
                var match = Regex.Match(identificationSign, @"^\s*([A-Z]{1,2})\s*([0-9]{1,4})\s*$");

                if (match.Success)
                {
                    part1 = match.Groups[1].Value;
                    part2 = match.Groups[2].Value;
                }
            }
        }

        public override IFormatProviderBase Translate()
        {
            // Builds a LicensePlateNoFormatProviderBase carrying this provider's settings. The
            // culture is cloned rather than shared.
            IFormatProviderBase result = new LicensePlateNoFormatProviderBase
                                            {
                                                Description = Description,
                                                CompletionMask = CompletionMask
                                            };

            if (CultureInfo != null)
            {
                result.CultureInfo = (CultureInfo) CultureInfo.Clone();
            }
            // The remaining settings are copied one by one. FormatType is mapped by its member
            // name into LicensePlateNoFormatType2, so Enum.Parse throws an ArgumentException if
            // that enum has no member with the same name.
            result.Lcid = Lcid;
            result.Sample = Sample;
            result.Name = Name;
            ((LicensePlateNoFormatProviderBase) result).IsSw = IsSw;
            ((LicensePlateNoFormatProviderBase) result).IsAt = IsAt;
            ((LicensePlateNoFormatProviderBase)result).FormatType = (LicensePlateNoFormatProviderBase.LicensePlateNoFormatType2)Enum.Parse(typeof(LicensePlateNoFormatProviderBase.LicensePlateNoFormatType2), FormatType.ToString());
            return result;
        }

        #endregion
    }
}

/*
 * Holds a plate number as a distinction sign and up to two identification parts, validated once in
 * the constructor and read-only afterwards apart from IsRoller. The constructor picks one rule set
 * from its two flags: CheckFormatSwiss when isSwe is set, otherwise CheckFormatAustrian when isAt
 * is set, otherwise CheckFormatDefault, which runs four field checks in turn. A rule violation
 * surfaces as a FormatException and a missing required part as an ArgumentNullException, so any
 * instance that exists has passed the chosen rules. Equality and hashing use only the three sign
 * strings.
 */
using System;
using System.Text.RegularExpressions;
using valreza.CaptureThis.FormatProvider;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    /// <summary>
    /// Diese Klasse stellt das interne Format des LicensePlateNoFormatProvider dar. Alle Werte aus
    /// dem Feld werden in diesem Wert zwischengespeichert.
    /// </summary>
    [Serializable]
    public class LicensePlateNoInternalFormatBase : IEquatable<LicensePlateNoInternalFormatBase>
    {
        #region regex constants

        /// <summary>
        /// The pattern is anchored, so only a distinction sign equal to one of these
        /// alternatives counts as an agency sign.
        /// </summary>
        private const string AgencyDistinctionRegex =
            @"^(B|BBL|BWL|BYL|HB|HEL|HH|LSA|LSN|MVL|NL|NRW|RPL|SAL|SH|THL)$";

        #endregion
        #region private instance variables

        /// <summary>
        /// This variable contains the distinction sign of a licenseplate
        /// </summary>
        private readonly string _distinctionSign;

        /// <summary>
        /// This variable contains the first part of a identification sign
        /// </summary>
        private readonly string _identificationSignPart1;

        /// <summary>
        /// This variable contains the second part of a identification sign
        /// </summary>
        private readonly string _identificationSignPart2;

        /// <summary>
        /// This variable indicates that the licenseplate is a swiss plate, because of some
        /// changes, which have to be considered
        /// </summary>
        private readonly bool _isSwe;
        private readonly bool _isAt;
        #endregion

        #region public properties

        public bool IsAt
        {
            get { return _isAt; }
        }
        public bool IsSwe
        {
            get { return _isSwe; }
        }


        /// <summary>
        /// The distinction sign of the licenseplate
        /// </summary>
        public string DistinctionSign
        {
            get { return _distinctionSign; }
        }

        /// <summary>
        /// The first part of a identification sign
        /// </summary>
        public string IdentificationSignPart1
        {
            get { return _identificationSignPart1; }
        }

        /// <summary>
        /// The second part of a identification sign
        /// </summary>
        public string IdentificationSignPart2
        {
            get { return _identificationSignPart2; }
        }

        public bool IsRoller { get; set; }

        #endregion

        #region constructors

        /// <summary>
        /// This constructor instance the object instantly
        /// </summary>
        /// <param name="distinctionSign">The distinction sign of the licenseplate</param>
        /// <param name="identificationSignPart1">The first part of the identification sign</param>
        /// <param name="identificationSignPart2">The second part of the identification sign</param>
        /// <param name="isSwe">Indicates whether this is a swiss licenseplate or not</param>
        /// <param name="isAt">Indicates whether this is a austrian licenseplate or not</param>
        public LicensePlateNoInternalFormatBase(string distinctionSign, string identificationSignPart1,
             string identificationSignPart2, bool isSwe, bool isAt)
        {
            _isSwe = isSwe;
            _isAt = isAt;
            // The fields are set before any check because the helpers that CheckFormatDefault
            // calls read the fields rather than the parameters.
            _identificationSignPart1 = identificationSignPart1;
            _distinctionSign = distinctionSign;
            _identificationSignPart2 = identificationSignPart2;
            if (string.IsNullOrEmpty(distinctionSign))
            {
                throw new ArgumentNullException("distinctionSign");
            }
            // isSwe is tested first, so when both flags are set the CheckFormatSwiss rules apply.
            // The CheckFormatSwiss and CheckFormatAustrian rules look only at the first
            // identification part, so a second part passed with either flag is stored without a
            // check.
            if (isSwe)
            {
                CheckFormatSwiss(distinctionSign, identificationSignPart1);
            }
            else if (isAt)
            {
                CheckFormatAustrian(distinctionSign, identificationSignPart1);
            }
            else
            {
                _identificationSignPart1 = identificationSignPart1;
                _distinctionSign = distinctionSign;
                _identificationSignPart2 = identificationSignPart2;
                CheckFormatDefault(distinctionSign, identificationSignPart1, identificationSignPart2);
            }
        }

        private void CheckFormatAustrian(string distinctionSign, string identificationSign)
        {
            if (string.IsNullOrEmpty(identificationSign))
            {
                throw new ArgumentNullException("identificationSign");
            }
            // For "SZ" with "12ABC", the total of 7 lies in 5..8, the sign is two capitals, and
            // the part has 5 characters, starts with a non-zero digit, ends with a letter and
            // holds 3 letters, so it passes. "SZ" with "12AB4" fails on the last character.
            if (distinctionSign.Length + identificationSign.Length < 5 ||
                distinctionSign.Length + identificationSign.Length > 8)
            {
                throw new FormatException(
                    "The license plate number has too many or too few characters");
            }
            if (distinctionSign.Length > 2)
            {
                throw new FormatException("The distinction sign has too many characters");
            }
            if (!Regex.IsMatch(distinctionSign, @"^[A-Z]+$"))
            {
                throw new FormatException("The distinction sign may contain only letters");
            }
            if (identificationSign.Length > 6 || identificationSign.Length < 4)
            {
                throw new FormatException(
                    "The identification sign has too many or too few characters");
            }
            // char.IsNumber and char.IsLetter accept any Unicode digit or letter, so these checks
            // are broader than the ASCII-only regex used for the distinction sign.
            if (!char.IsNumber(identificationSign[0]))
            {
                throw new FormatException("The identification sign must start with a digit");
            }
            if (identificationSign[0] == '0')
            {
                throw new FormatException("The identification sign may not start with a 0");
            }
            if (!char.IsLetter(identificationSign[identificationSign.Length - 1]))
            {
                throw new FormatException("The identification sign must end with a letter");
            }
            // Letters anywhere in the part are counted, so "1A2B" with two letters passes as well
            // as "123AB".
            int numberOfChars = 0;
            for (int i = 0; i < identificationSign.Length; i++)
            {
                if (char.IsLetter(identificationSign[i]))
                {
                    numberOfChars++;
                }
            }
            if (numberOfChars < 1 || numberOfChars > 3)
            {
                throw new FormatException("The identification sign must contain between 1 and 3 letters");
            }
            // Q and the three umlauts are refused anywhere in the part, even though they count as
            // letters above.
            for (int i = 0; i < identificationSign.Length; i++)
            {
                if (identificationSign[i] == 'Q' || identificationSign[i] == 'Ä' || identificationSign[i] == 'Ö' || identificationSign[i] =='Ü')
                {
                    throw new FormatException("The identification sign may not contain Q, Ä, Ö or Ü");
                }
            }
        }

        /// <summary>
        /// This method checks a swiss licenseplate
        /// </summary>
        /// <param name="distinctionSign"></param>
        /// <param name="identificationSign"></param>
        private void CheckFormatSwiss(string distinctionSign, string identificationSign)
        {
            if (string.IsNullOrEmpty(identificationSign))
            {
                throw new ArgumentNullException("identificationSign");
            }
            // "FR" with "112244" totals 8, with a two-letter sign and six digits, so it passes. A
            // part with any letter, such as "12A", fails the last check.
            if (distinctionSign.Length + identificationSign.Length < 3 ||
                distinctionSign.Length + identificationSign.Length > 8)
            {
                throw new FormatException(
                    "The license plate number has too many or too few characters");
            }
            if (distinctionSign.Length > 2)
            {
                throw new FormatException("The distinction sign has too many characters");
            }
            if (!Regex.IsMatch(distinctionSign, @"^[A-Z]+$"))
            {
                throw new FormatException("The distinction sign may contain only letters");
            }
            if (identificationSign.Length > 6)
            {
                throw new FormatException(
                    "The first identification sign part has too many characters");
            }
            if (!Regex.IsMatch(identificationSign, @"^[0-9]+$"))
            {
                throw new FormatException("The identification sign may contain only numbers");
            }
        }

        private void CheckFormatDefault(string distinctionSign, string identificationSignPart1, 
            string identificationSignPart2)
        {
            // The second part is always required, while the first may be missing only for an
            // agency distinction sign. "B" with a null first part and "123456" therefore reaches
            // the field checks and passes them.
            if (string.IsNullOrEmpty(identificationSignPart2))
            {
                throw new ArgumentNullException("identificationSignPart2");
            }
            if (string.IsNullOrEmpty(identificationSignPart1) && !IsAgencyDistinctionSign())
            {
                throw new ArgumentNullException("identificationSignPart1");
            }
            // The order decides which message is raised: the total length is checked before the
            // individual parts, so "ABC", "DE", "1234" fails as too long overall.
            CheckGeneralFormat();
            CheckDistinctionSignFormat();
            CheckIdentificationSignPart1Format();
            CheckIdentificationSignPart2Format();
        }

        /// <summary>
        /// This method checks the whole licenseplate object
        /// </summary>
        private void CheckGeneralFormat()
        {
            // A null first part counts as length 0, and only agency plates get that far without
            // one; "ME", "CS", "218" sums to 7 and passes.
            if (_distinctionSign.Length + (_identificationSignPart1 ?? string.Empty).Length + _identificationSignPart2.Length > 8)
            {
                throw new FormatException("The license plate number has too many characters");
            }
        }

        private void CheckDistinctionSignFormat()
        {
            if (_distinctionSign.Length > 3)
            {
                throw new FormatException("The distinction sign has too many characters");
            }
            // Unlike the first identification part, the distinction sign may contain Ä, Ö and Ü.
            if (!Regex.IsMatch(_distinctionSign, @"^[A-ZÄÖÜ]+$"))
            {
                throw new FormatException("The distinction sign may contain only letters");
            }
        }

        private void CheckIdentificationSignPart1Format()
        {
            // if the licenseplate is an agency plate then the first part of the identification sign
            // has to be checked differently; letters in it make it an ordinary plate, e.g. "B-AB 123"
            if (IsAgencyDistinctionSign() && (string.IsNullOrEmpty(_identificationSignPart1) || char.IsDigit(_identificationSignPart1[0])))
            {
                // In the agency branch the first part, if present, must be a single digit, so "B",
                // "1", "12345" passes.
                if (!string.IsNullOrEmpty(_identificationSignPart1) && _identificationSignPart1.Length > 1)
                {
                    throw new FormatException("The first identification sign part has too many characters");
                }
                if (!string.IsNullOrEmpty(_identificationSignPart1) && !Regex.IsMatch(_identificationSignPart1, @"^[0-9]+$"))
                {
                    throw new FormatException(
                        "The first identification sign part of an agency plate may contain only letters");
                }
            }
            else
            {
                // Ordinary plates need one or two uppercase ASCII letters here. A null first part
                // cannot reach this branch, because CheckFormatDefault rejects it for non-agency
                // signs.
                if (_identificationSignPart1.Length > 2)
                {
                    throw new FormatException("The first identification sign part has too many characters");
                }
                if (!Regex.IsMatch(_identificationSignPart1, @"^[A-Z]+$"))
                {
                    throw new FormatException("The first identification sign part may contain only letters");
                }
            }
        }

        private bool IsAgencyDistinctionSign()
        {
            return Regex.IsMatch(_distinctionSign, AgencyDistinctionRegex);
        }


        /// <summary>
        /// This method checks the second part of the identification sign
        /// </summary>
        private void CheckIdentificationSignPart2Format()
        {
            // Agency distinction signs allow six digits instead of four. The part must be digits
            // only and may not start with 0, so "ME", "CS", "0218" fails while "ME", "CS", "218"
            // passes.
            if (_identificationSignPart2.Length > (IsAgencyDistinctionSign() ? 6 : 4))
            {
                throw new FormatException("The second identification sign part has too many characters");
            }
            if (!Regex.IsMatch(_identificationSignPart2, @"^[0-9]+$"))
            {
                throw new FormatException("The second identification sign part may contain only digits");
            }
            if (_identificationSignPart2[0] == '0')
            {
                throw new FormatException("The second identification sign part may not start with 0");
            }
        }
        #endregion
        #region operators

        public bool Equals(LicensePlateNoInternalFormatBase other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Only the three sign strings are compared, by value. IsSwe, IsAt and IsRoller take no
            // part, so the same signs with different flags are equal.
            return Equals(other._distinctionSign, _distinctionSign) &&
                   Equals(other._identificationSignPart1, _identificationSignPart1) &&
                   Equals(other._identificationSignPart2, _identificationSignPart2);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so an instance of a derived type never equals
            // through this overload.
            if (obj.GetType() != typeof (LicensePlateNoInternalFormatBase)) return false;
            return Equals((LicensePlateNoInternalFormatBase) obj);
        }

        public override int GetHashCode()
        {
            // Combines the same three strings that Equals compares, so equal instances get equal
            // hashes; a null string contributes 0.
            int result = (_distinctionSign != null ? _distinctionSign.GetHashCode() : 0);
            result = (result*397) ^ (_identificationSignPart1 != null ? _identificationSignPart1.GetHashCode() : 0);
            result = (result*397) ^ (_identificationSignPart2 != null ? _identificationSignPart2.GetHashCode() : 0);
            return result;
        }
        public override string ToString()
        {
            // With all three parts the output is "ME-CS 218", and with isSwe and a missing part it
            // is "FR-112244". Otherwise the default object text, the type name, is returned.
            if (!string.IsNullOrEmpty(_identificationSignPart1) && !string.IsNullOrEmpty(_identificationSignPart2) && !string.IsNullOrEmpty(_distinctionSign))
            {
                return _distinctionSign + "-" + _identificationSignPart1 + " " + _identificationSignPart2;
            }
            else if (IsSwe)
               return _distinctionSign + "-" + _identificationSignPart1;
            else return base.ToString();
        }
        #endregion
    }
}

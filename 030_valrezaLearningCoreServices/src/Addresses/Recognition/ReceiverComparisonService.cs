/*
 * Decides whether two receivers describe the same party by judging name, street, and zip plus city
 * separately, then combining the three verdicts. Names and streets pass when the comparer's quote
 * reaches a threshold based on their length. A name that misses can still pass when the two names
 * share at least two words. City and zip must each score exactly 100.
 */
using System;
using System.Linq;
using valreza.AF.Common.Comparer;
using valreza.CaptureThis.Common.Addresses;
using valreza.CaptureThis.Common.Extensions;
using valreza.Learning.Core.IServices.Addresses;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    public class ReceiverComparisonService : IReceiverComparison
    {
        readonly CompanyComparer _companyComparer = new CompanyComparer();
        readonly ZipCodeComparer _zipComparer = new ZipCodeComparer();
        readonly StreetComparer _streetComparer = new StreetComparer();
        readonly CityComparer _cityComparer = new CityComparer();

        public ReceiverComparisonResult Compare(Receiver receiver1, Receiver receiver2)
        {
            ReceiverComparisonResult result = new ReceiverComparisonResult() { Equal = false, NameEqual = false, StreetEqual = false, ZipCityEqual = false };

            // The name threshold keeps spaces, while the street threshold strips them; for
            // example, names of 10 and 8 characters get a threshold of 80.
            var receiver1NameThreshold = GetThreshold(receiver1.Name, receiver2.Name, false, 2);
            result.NameEqual = _companyComparer.GetMatchingQuote(receiver1.Name, receiver2.Name, receiver1.City) >= receiver1NameThreshold;

            if (!result.NameEqual)
            {
                // Word order does not matter here: "Müller Bau GmbH" and "Bau GmbH Müller" share
                // three words, which meets the minimum of two.
                result.NameEqual = NamePartsContained(receiver1.Name, receiver2.Name);
            }

            bool cityEqual = _cityComparer.GetMatchingQuote(receiver1.City, receiver2.City) == 100;
            bool zipEqual = _zipComparer.GetMatchingQuote(receiver1.Zip, receiver2.Zip) == 100;
            result.ZipCityEqual = cityEqual && zipEqual;

            var receiver1StreetCheckThreshold = GetThreshold(receiver1.Street, receiver2.Street, true, 2);
            result.StreetEqual = _streetComparer.GetMatchingQuote(receiver1.Street, receiver2.Street) >= receiver1StreetCheckThreshold;

            result.Equal = result.NameEqual && result.ZipCityEqual && result.StreetEqual;

            return result;
        }
        
        private bool NamePartsContained(string baseName, string nameToCheck, int minContainedCount = 2)
        {
            if (baseName == null || nameToCheck == null)
            {
                return false;
            }

            baseName = baseName.ToUpper();
            nameToCheck = nameToCheck.ToUpper();
            
            // Closing the spaces around a hyphen keeps "Müller - Schmidt" as the single word
            // "MÜLLER-SCHMIDT", so it matches "Müller-Schmidt" instead of splitting into extra
            // words.
            baseName = ExtractMinus(baseName);
            nameToCheck = ExtractMinus(nameToCheck);

            var nameParts = baseName.Split(' ');
            var checkParts = nameToCheck.Split(' ');

            // Intersect yields distinct words, so a word that repeats in both names counts only
            // once.
            return checkParts.Intersect(nameParts).Count() >= minContainedCount;
        }


        private string ExtractMinus(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                var minusPos = value.IndexOf('-');
                
                // Only the first hyphen is handled, and a hyphen at index 0 is left alone. For "A
                // - B", the space before is removed ("A- B") and minusPos steps back to 1 so it
                // still points at the hyphen; then the space after is removed, giving "A-B".
                if (minusPos > 0)
                {
                    if (value[minusPos - 1] == ' ')
                    {
                        value = value.Remove(minusPos - 1, 1);
                        minusPos--;
                    }

                    if ((minusPos + 1 < value.Length) && value[minusPos + 1] == ' ')
                    {
                        value = value.Remove(minusPos + 1, 1);
                    }
                    
                    return value;
                }
            }

            return value;
        }

        /// <summary>
        /// Computes round((longest - noMatchCharacterCount) / longest, 2) * 100, which tolerates
        /// that many differing characters relative to the longer value; with 2 allowed, lengths 10
        /// and 7 give 0.80, so 80, and longest 3 gives 0.33, so 33.
        /// </summary>
        private int GetThreshold(string value, string compValue, bool noWhitespace, int noMatchCharacterCount)
        {
            if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(compValue))
            {
                if (value.Length > 1 && compValue.Length > 1)
                {
                    var normValue = noWhitespace ? value.Replace(" ", "") : value;
                    var normCompValue = noWhitespace ? compValue.Replace(" ", "") : compValue;

                    var longest = Math.Max(normValue.Length, normCompValue.Length);

                    var quote = Math.Round((decimal)(longest - noMatchCharacterCount) / longest, 2, MidpointRounding.ToEven);

                    return (int)(quote * 100);
                }
            }

            // Null, empty or one-character values give 101, so a quote of at most 100 cannot pass.
            return 101;
        }
    }
}

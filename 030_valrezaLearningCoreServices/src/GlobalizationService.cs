/*
 * Maps VAT identification numbers to culture identifiers by their country prefix and turns those
 * into two- or three-letter ISO region codes through CultureInfo and RegionInfo. GetISOCodeFromVAT
 * gets the identifier from GetLcidFromVat. It handles the CY prefix itself, since that prefix has
 * no identifier in the table, and passes every other case to GetISOCodeFromLcid.
 */
using System;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.IServices;
using valreza.AF.Common.Logging;
using System.Globalization;

namespace valreza.Learning.Core.Services
{
    public class GlobalizationService : valreza.Learning.Core.ServiceBase.ServiceBase, IGlobalizationService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(GlobalizationService));

        /// <summary>
        /// Returns 0 for null, empty, unknown prefixes and CY alike, so the result alone cannot
        /// tell CY from unknown. Upper-casing makes the match case-insensitive, so "de123" matches
        /// DE. Prefixes are tested in order and the first match wins. ATU and CHE need all three
        /// letters, so "AT123" and "CH123" return 0.
        /// </summary>
        public int GetLcidFromVat(string vatId)
        {
            if (string.IsNullOrEmpty(vatId))
                return 0;

            vatId = vatId.ToUpper();

            if (vatId.StartsWith("ATU") == true)
                return 3079;
            else if (vatId.StartsWith("BE") == true)
                return 2067;
            else if (vatId.StartsWith("BG") == true)
                return 1026;
            else if (vatId.StartsWith("CHE") == true)
                return 2055;
            else if (vatId.StartsWith("CY") == true)
                return 0;
            else if (vatId.StartsWith("CZ") == true)
                return 1029;
            else if (vatId.StartsWith("DE") == true)
                return 1031;
            else if (vatId.StartsWith("DK") == true)
                return 1030;
            else if (vatId.StartsWith("EE") == true)
                return 1061;
            else if (vatId.StartsWith("EL") == true)
                return 1032;
            else if (vatId.StartsWith("ES") == true)
                return 3082;
            else if (vatId.StartsWith("FI") == true)
                return 1035;
            else if (vatId.StartsWith("FR") == true)
                return 1036;
            else if (vatId.StartsWith("GB") == true)
                return 2057;
            else if (vatId.StartsWith("HU") == true)
                return 1038;
            else if (vatId.StartsWith("IE") == true)
                return 2108;
            else if (vatId.StartsWith("IT") == true)
                return 1040;
            else if (vatId.StartsWith("LT") == true)
                return 1063;
            else if (vatId.StartsWith("LU") == true)
                return 4103;
            else if (vatId.StartsWith("LV") == true)
                return 1062;
            else if (vatId.StartsWith("MT") == true)
                return 1082;
            else if (vatId.StartsWith("NL") == true)
                return 1043;
            else if (vatId.StartsWith("PL") == true)
                return 1045;
            else if (vatId.StartsWith("PT") == true)
                return 2070;
            else if (vatId.StartsWith("RO") == true)
                return 1048;
            else if (vatId.StartsWith("SE") == true)
                return 1053;
            else if (vatId.StartsWith("SI") == true)
                return 1060;
            else if (vatId.StartsWith("SK") == true)
                return 1051;
            else
                return 0;

        }

        /// <summary>
        /// Throws when no identifier is found, unless the string starts with CY. That CY test runs
        /// on vatId as passed, without upper-casing, so "cy1" throws while "CY1" does not. For CY,
        /// a count of 2 gives CY and 3 gives CYP; any other count falls through to
        /// GetISOCodeFromLcid with 0.
        /// </summary>
        public string GetISOCodeFromVAT(string vatId, int letterCount)
        {
            int lId = GetLcidFromVat(vatId);
            if (lId == 0 && (string.IsNullOrEmpty(vatId) || vatId.StartsWith("CY") == false))
            {
                throw new Exception("Für die eingegebene Umsatzsteuer-ID wurde kein Ländercode gefunden");
            }

            if (string.IsNullOrEmpty(vatId) == false)
            {
                if (vatId.StartsWith("CY") == true)
                {
                    if (letterCount == 2)
                    {
                        return "CY";
                    }
                    else if (letterCount == 3)
                    {
                        return "CYP";
                    }
                }
            }

            return GetISOCodeFromLcid(lId, letterCount);
        }

        /// <summary>
        /// letterCount must be 2 or 3, or this throws. The CultureInfo is built before that check,
        /// so an lcid that CultureInfo rejects throws first. RegionInfo is then built from the
        /// culture's name, and 3 selects the three-letter code while 2 selects the two-letter one.
        /// </summary>
        public string GetISOCodeFromLcid(int lcid, int letterCount)
        {
            CultureInfo ci = new CultureInfo(lcid);

            if (letterCount > 3 || letterCount < 2)
            {
                throw new Exception("Bitte geben Sie einen Buchstaben zwischen 2 und 3 an.");
            }
            RegionInfo ri = new RegionInfo(ci.Name);
            if (letterCount == 3)
                return ri.ThreeLetterISORegionName;
            else
                return ri.TwoLetterISORegionName;
        }
    }
}

/*
 * Turns a date text into the fixed form dd.MM.yyyy, which is a two-digit day, two-digit month and
 * four-digit year separated by dots. DATUM2 returns the result for validation, and DATUM passes
 * the static normalize method to the base class's ProcessNormalizdationDelegate when the object is
 * not null.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.CaptureIntelligence;
using System;

namespace valreza.CaptureIntelligence.Services.Normalizations
{
    [Serializable]
    public class NormalizeDate : CaptureIntelligenceBase
    {
        public NormalizeDate(CiClassBaseService classBase)
        {
            CiClassBase = classBase;
        }

        public override string ToString() => "Datum normalisieren";

        [CiMainMethod(CiType.Validation)]
        [CiCategory("Datum")]
        [CiDescription("Normalisiert ein Datum auf ein fest definiertes Format")]
        [CiArgument("datum", "datum", "datum", CiFormulaValidity.Text, true)]
        [CiArgument("formatIndex", "formatIndex", "formatIndex", CiFormulaValidity.Context, true, 1)]
        public string DATUM2(string datum, int formatIndex)
        {
            return normalize(datum, formatIndex);

        }

        [CiMainMethod(CiType.Normalization)]
        [CiMethodValidity(CiMethodValidity.Context, CiMethodValidity.Externals, CiMethodValidity.Externals)]
        [CiCategory("Datum")]
        [CiDescription("Normalisiert ein Datum auf ein fest definiertes Format")]
        [CiArgument("datum", "datum", "datum", CiFormulaValidity.TextFormValidity, true)]
        [CiArgument("formatIndex", "formatIndex", "formatIndex", CiFormulaValidity.Context, true, 1)]
        public void DATUM(object datum, int formatIndex)
        {
            if (datum != null)
                ProcessNormalizdationDelegate(datum, normalize, formatIndex);
        }

        /// <summary>
        /// Returns an empty string, never null, in three cases: the input is null or empty, the
        /// NormalizeDate extension does not yield a string, or DateTime.TryParse, which uses the
        /// current culture, rejects that string.
        /// </summary>
        public static string normalize(string date, int formatIndex)
        {
            if (string.IsNullOrEmpty(date) == false)
            {
                if (date.NormalizeDate() is string dates)
                    if (DateTime.TryParse(dates, out DateTime dt))
                    {
                        return dt.ToString("dd.MM.yyyy");
                    }
            }
            return "";
        }

    }
}

/*
 * Holds shared names and limits for expertise validations: table names in an ESK-suffixed set and
 * a plain set, category names, and numeric UPE limits. Some values coincide: KategorieErsatzteile
 * and TabelleErsatzteileEP are both "Ersatzteile", and the Nebenkosten and Lackierung pairs also
 * match. A plain string comparison therefore cannot tell such a table name from a category name.
 */
namespace valreza.Validation.Core.Validations.Expertise
{
    internal static class ExpertiseConstants
    {
        public const string TabelleNebenkostenESK = "NebenkostenESK";
        public const string TabelleArbeitslohnESK = "ArbeitslohnESK";
        public const string TabelleErsatzteileESK = "ErsatzteileESK";
        public const string TabelleLackierungESK = "LackierungESK";

        public const string TabelleArbeitslohnEP = "Arbeitslohn";
        public const string TabelleErsatzteileEP = "Ersatzteile";
        public const string TabelleLackierungEP = "Lackierung";
        public const string TabelleNebenkostenEP = "Nebenkosten";

        public const string KategorieKleinersatzteile = "Kleinersatzteile";
        public const string KategorieErsatzteile = "Ersatzteile";
        public const string KategorieUpe = "UPE";
        public const string KategorieFixlohn = "Fixlohn";
        public const string KategorieVerbringung = "Verbringung";
        public const string KategorieNebenkosten = "Nebenkosten";
        public const string KategorieLackierlohn = "Lackierlohn";
        public const string KategorieLackiermaterial = "Lackiermaterial";
        public const string KategorieLackierung = "Lackierung";

        /// <summary>
        /// Only UPEGroupThreshold is fractional; the other UPE limits are whole numbers, held as
        /// int or decimal.
        /// </summary>
        public const int UPEMinPartCount = 3;
        public const decimal UPEMaxValue = 25;
        public const decimal UPEMinValue = 3;
        public const decimal UPEPartMinPrice = 1;
        public const decimal UPEGroupThreshold = 0.6m;
    }
}

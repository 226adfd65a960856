/*
 * Extracts three painting-cost tables from multi-page OCR results. Reusable regex fragments, with
 * named capture groups for amounts, AW values, time basis, unit price, percent and MP values, are
 * interpolated into the starting, row and ending patterns of each table. ProcessRecognition
 * configures one TableAnalyzer per table with its column names and pattern sets, then runs the
 * three in turn against the same result set, each under its table name plus TableSuffix.
 */
using valreza.AF.Common.PageOcr;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Recognition.Recognition.LineItems
{
    public class PaintingTableAnalyzer
    {
        /// <summary>
        /// Captures EUR as either a digit, optional space and three digits (as in '1 234'), or an
        /// optional digit-and-dot prefix plus one to three digits. This is followed by a comma or
        /// dot, up to four decimals and an optional '*', so '1 234,56' matches.
        /// </summary>
        private static string amountColumn = @"(?<EUR>((\d( )?\d{3})|(\d[.])?\d{1,3})( )?(,|\.) ?\d{1,4}\*?)";
        /// <summary>
        /// AW is one to three digits with an optional single decimal and '*', optionally followed
        /// by one of the listed unit tokens, as in '12,5 AW'.
        /// </summary>
        private static string awColumn = @"(?<AW>\d{1,3}([,.]\d)?\*?)( ?(AW|AM|AN|AVV?|Z(E|B)|ZR|EE|ALL|AII|AU|AX))?";
        private static string zeitBasisColumn = @"(?<Zeitbasis>((\d{1,3})|(.O)))";
        private static string unitPriceColumn = @"(?<EP>((\d?\d{3})|\d{1,3})( )?(,|\.) ?\d{1,4})";
        private static string percentColumn = @"(?<Percent>\d{1,3}([,.]\d{1,2})?) ?%";
        /// <summary>
        /// Unlike in the AW fragment, the unit token here is required.
        /// </summary>
        private static string mpColumn = @"(?<MP>\d{1,3}([,.]\d)?\*?)( ?(MP|RNP|MF))";

        /// <summary>
        /// These unit tokens are matched literally between other columns and are not captured as
        /// groups.
        /// </summary>
        private static string staticTextForAw = "(AW|AR|AM|AN|AH|AVV?|Z(E|B)|ZR|ZZ|EE|ZR|ALL|AII|Al|AU|AX|Ai)";
        private static string staticTextForStd = @"ST(D|O|0)";
        private static string staticTextForEur = "EUR";
     
        /// <summary>
        /// Being static and public, one value is appended to every table name for every instance; a
        /// null value leaves the names as they are, since string concatenation treats null as
        /// empty.
        /// </summary>
        public static string TableSuffix;

        private string[] startRegexesLackierZeit =
        {
            $"^LA.KIER-ZE.TKOSTEN {staticTextForAw} AR(B|E)",
            $"^(?<Description>La.kierze.t) {awColumn} ?( .*)?$"
        };
        
        /// <summary>
        /// Both ending patterns start with the GESAMT-LACKIERZEIT line, and only the first also
        /// requires a trailing EUR amount.
        /// </summary>
        private string[] endRegexesLackierZeit =
        {
            $"^(?<Description>GESA.?.?T ?-LA.KIERZE.T) {zeitBasisColumn} {staticTextForAw}\\/STD ?.? {awColumn} {amountColumn}$",
            $"^(?<Description>GESA.?.?T ?-LA.KIERZE.T) {zeitBasisColumn} {staticTextForAw}\\/STD ?.? {awColumn}$"
        };
        
        private string[] regexesLackierZeit =
        {
          $"^(?<Description>FAKTOR) {unitPriceColumn} {staticTextForEur}[;/1]{staticTextForStd}",
          $"^(?<Description>GESA.?.?T ?-LA.KIERZE.T) {zeitBasisColumn} {staticTextForAw}\\/STD ?.? {awColumn}$",
          $"^(?<Description>.*) {awColumn}$",
        };
        
        private string[] startRegexesMaterialkosten =
        {
            "LACK.ER ?- ?..?ATER.ALKOSTEN PRE.S",
            $"^(?<Description>LACK.ER ?- ?..?ATER.ALKOSTEN) {percentColumn} PRE.S"
        };

        /// <summary>
        /// The first pattern needs a price, 'X', an AW value, a QDM-style unit and an amount; the
        /// second accepts any description followed by an amount and optional trailing text.
        /// </summary>
        private string[] regexesMaterialKosten =
        {
            $"^(?<Description>.*) {unitPriceColumn} X {awColumn} (Q|O)D(M|RN) {amountColumn}$",
            $"^(?<Description>.*) {amountColumn} ?( .*)?$",
        };
        
        private string[] endRegexesMaterialkosten =
        {
            $"^(?<Description>MATERIAL.?INDEX) {percentColumn} {amountColumn}$",
            $"^(?<Description>FL(AE|Ä)CHENABH.*) {percentColumn} {amountColumn}$",
            $"^(?<Description>MAT ?-KONST.*) {amountColumn}$",
        };

        private string[] startRegexesMaterialpunkte =
        {
            "^ ?Material$",
        };
        private string[] regexesMaterialpunkte =
        {
            $"^(?<Description>.*) {mpColumn} x {unitPriceColumn} (EUR/MP) (=|-) {amountColumn}$",
        };
        private string[] endRegexesMaterialpunkte =
        {
            $"^ ?TOTAL ?-? ?LACKMATERIAL ?= ?{amountColumn}$"
        };
        
        public void ProcessRecognition (MultiPageResultReader ocrResults, RecognitionResultSet results, Profile profile)
        {
            try
            {
                // With no OCR pages, nothing is analyzed and the results are left unchanged.
                if (ocrResults == null || ocrResults.OcrPages == null || ocrResults.PageCount == 0)
                {
                    return;
                }
                
                var analyzerLackierZeit = new TableAnalyzer();
                analyzerLackierZeit.Columns = new[]
                {
                    "Description",
                    "Zeitbasis",
                    "AW",
                    "EUR",
                    "EP"
                };
                analyzerLackierZeit.EndingRowRegexes = endRegexesLackierZeit;
                analyzerLackierZeit.StartingRowRegexes = startRegexesLackierZeit;
                analyzerLackierZeit.RowRegexes = regexesLackierZeit;
                // Each Analyze call receives the same results object and a distinct table name.
                analyzerLackierZeit.Analyze(ocrResults, "Lackierzeit" + TableSuffix, results);

                var analyzerMaterialKosten = new TableAnalyzer();
                analyzerMaterialKosten.Columns = new[]
                {
                    "Description",
                    "Zeitbasis",
                    "AW",
                    "Percent",
                    "EP",
                    "EUR"
                };
                analyzerMaterialKosten.EndingRowRegexes = endRegexesMaterialkosten;
                analyzerMaterialKosten.StartingRowRegexes = startRegexesMaterialkosten;
                analyzerMaterialKosten.RowRegexes = regexesMaterialKosten;
                analyzerMaterialKosten.Analyze(ocrResults, "Materialkosten" + TableSuffix, results);

                var analyzerMaterialpunkte = new TableAnalyzer();
                analyzerMaterialpunkte.Columns = new[]
                {
                    "Description",
                    "MP",
                    "EP",
                    "EUR"
                };
                analyzerMaterialpunkte.EndingRowRegexes = endRegexesMaterialpunkte;
                analyzerMaterialpunkte.StartingRowRegexes = startRegexesMaterialpunkte;
                analyzerMaterialpunkte.RowRegexes = regexesMaterialpunkte;
                // Only the Materialpunkte analyzer sets ProcessBadLines.
                analyzerMaterialpunkte.ProcessBadLines = true;
                analyzerMaterialpunkte.Analyze(ocrResults, "Materialpunkte" + TableSuffix, results);
            }
            catch
            {
                // Rethrows the original exception unchanged, so callers see any analyzer failure.
                throw;
            }
        }
    }
}

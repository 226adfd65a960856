/*
 * Builds the column and table mappings that link table header names to the destination names a
 * value is stored under. There is one mapping per section: Ersatzteile, Arbeitslohn, Lackierung,
 * Nebenkosten and Sonstiges. Each public method first calls a private base builder, which fills
 * CalculationTableMapping and ColumnMappingForCalculation. It then attaches a fresh list of
 * line-item ColumnMapping entries and, for Arbeitslohn and Lackierung, a Zeitbasis destination
 * name. Every call creates new objects, so a caller may change its result without affecting any
 * other caller. The DAT and Audatex variants of a section build identical mappings, while the
 * ForLineItemMapping variants map to generic destinations such as ArticleNumber, Quantity and
 * TotalPrice.
 */
using System.Collections.Generic;

namespace valreza.Gutachten
{
    /// <summary>
    /// Holds an optional count, labour value and price; each property is nullable, so a value that
    /// was never set stays null rather than zero.
    /// </summary>
    public class ValrezaUnterbodenSchutzCorrection
    {
        public decimal? Count { get; set; }
        /// <summary>
        /// The internal setter means only code inside this assembly can assign the value, while any
        /// caller can read it.
        /// </summary>
        public decimal? PossibleFixLabor { get; internal set; }
        public decimal? Price { get; set; }
    }

    /// <summary>
    /// Same shape and rules as ValrezaUnterbodenSchutzCorrection: three nullable values, and
    /// PossibleFixLabor can be assigned only from inside the assembly.
    /// </summary>
    public class ValrezaHohlraumCorrection
    {
        public decimal? Count { get; set; }
        public decimal? PossibleFixLabor { get; internal set; }
        public decimal? Price { get; set; }
    }

    /// <summary>
    /// Describes one column: the candidate header names to look for, the single destination name
    /// the captured value goes to, and flags for how that value is cleaned.
    /// </summary>
    public class ColumnMapping
    {
        /// <summary>
        /// Candidate header names; more than one entry lets tables with different labels feed the
        /// same destination.
        /// </summary>
        string[] freeformColumn;
        string captureThisColumn;

        /// <summary>
        /// Only the two names are required; with the defaults both flags are false and
        /// Normalizations is null. The factory passes arguments by position, so (…, true, true)
        /// sets ExtractSpecialChar and NormalizeAmount, while (…, false, true) sets NormalizeAmount
        /// alone.
        /// </summary>
        public ColumnMapping(string[] ffColumns, string ctColumn, bool extractSpecialChar = false, bool normalizeAmount = false, string normalizations = null)
        {
            freeformColumn = ffColumns;
            captureThisColumn = ctColumn;
            ExtractSpecialChar = extractSpecialChar;
            Normalizations = normalizations;
            NormalizeAmount = normalizeAmount;
        }
        public string[] FreeFormColumns
        {
            get { return freeformColumn; }
            set { freeformColumn = value; }
        }
        public string CaptureThisColumn
        {
            get { return captureThisColumn; }
            set { captureThisColumn = value; }
        }

        public bool ExtractSpecialChar { get; set; }
        /// <summary>
        /// Holds pipe-separated key=value pairs. The factory passes one shared string to the RS, PG
        /// and KL columns and null to every other column.
        /// </summary>
        public string Normalizations { get; set; }
        public bool NormalizeAmount { get; set; }
    }

    /// <summary>
    /// Pairs a source name with a destination name plus options; the factory fills only
    /// DestinationName, and only on the calculation-table mapping.
    /// </summary>
    public class NameMapping
    {
        public string SourceName { get; set; }
        public string DestinationName { get; set; }
        public bool PreferCalculationPage
        {
            get { return _preferCalculationPage; }
            set { _preferCalculationPage = value; }
        }
        public string ClassificationDoctype { get; set; }
        /// <summary>
        /// Defaults to 0; no factory method sets it.
        /// </summary>
        public int Minlength { get; set; }
        public string Normalizations { get; set; }
        /// <summary>
        /// Initialised to true, so every NameMapping the factory creates prefers the calculation
        /// page unless a caller later sets it to false.
        /// </summary>
        private bool _preferCalculationPage = true;
    }

    /// <summary>
    /// Bundles all mappings for one section. The factory sets CalculationTableMapping,
    /// ColumnMappingForCalculation and ColumnMappingsForLineItems. TotalAmountMapping,
    /// LineItemTableMapping and FieldMappings stay null in every mapping it returns, so callers
    /// must check them before use.
    /// </summary>
    public class FieldAndTableMapping
    {
        public NameMapping TotalAmountMapping { get; set; }
        public NameMapping LineItemTableMapping { get; set; }
        public NameMapping CalculationTableMapping { get; set; }
        public List<ColumnMapping> ColumnMappingsForLineItems { get; set; }
        public List<ColumnMapping> ColumnMappingForCalculation { get; set; }
        public List<NameMapping> FieldMappings { get; set; }
        /// <summary>
        /// Set only on Arbeitslohn mappings ("Zeitbasis Arbeitslohn") and Lackierung mappings
        /// ("Zeitbasis Lackierlohn"); it stays null for Ersatzteile, Nebenkosten and Sonstiges.
        /// </summary>
        public string ZeitbasisDestinationName { get; set; }
    }

    public class MappingFactory
    {
        /// <summary>
        /// Base for Ersatzteile: a calculation table named ErsatzteileESK with three columns.
        /// Gesamt is captured as Gesamtpreis and Prozent as Prozent, both with amount
        /// normalisation, while Bezeichnung stays plain. Line-item columns are left null for the
        /// public method to attach.
        /// </summary>
        static FieldAndTableMapping GetErsatzteile()
        {
            FieldAndTableMapping mapping = new FieldAndTableMapping();
            mapping.CalculationTableMapping = new NameMapping();
            mapping.CalculationTableMapping.DestinationName = "ErsatzteileESK";
            mapping.ColumnMappingForCalculation = new List<ColumnMapping>();
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Bezeichnung" }, "Bezeichnung"));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Gesamt" }, "Gesamtpreis", false, true));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Prozent" }, "Prozent", false, true));
            return mapping;
        }

        /// <summary>
        /// Base for Arbeitslohn: ArbeitslohnESK with five columns. Verrechnungssatz is stored under
        /// Einzelpreis. Bezeichnung and Zeiteinheit are the only columns without amount
        /// normalisation.
        /// </summary>
        static FieldAndTableMapping GetArbeitslohn()
        {
            FieldAndTableMapping mapping = new FieldAndTableMapping();
            mapping.CalculationTableMapping = new NameMapping();
            mapping.CalculationTableMapping.DestinationName = "ArbeitslohnESK";
            mapping.ColumnMappingForCalculation = new List<ColumnMapping>();
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Bezeichnung" }, "Bezeichnung"));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Anzahl" }, "Anzahl", false, true));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Verrechnungssatz" }, "Einzelpreis", false, true));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Zeiteinheit" }, "Zeiteinheit"));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Gesamt" }, "Gesamtpreis", false, true));
            return mapping;
        }

        /// <summary>
        /// Base for Lackierung: the same five columns as the Arbeitslohn base plus Prozent, under
        /// the table name LackierungESK.
        /// </summary>
        static FieldAndTableMapping GetLackierung()
        {
            FieldAndTableMapping mapping = new FieldAndTableMapping();
            mapping.CalculationTableMapping = new NameMapping();
            mapping.CalculationTableMapping.DestinationName = "LackierungESK";
            mapping.ColumnMappingForCalculation = new List<ColumnMapping>();
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Bezeichnung" }, "Bezeichnung"));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Anzahl" }, "Anzahl", false, true));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Verrechnungssatz" }, "Einzelpreis", false, true));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Zeiteinheit" }, "Zeiteinheit"));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Gesamt" }, "Gesamtpreis", false, true));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Prozent" }, "Prozent", false, true));
            return mapping;
        }

        /// <summary>
        /// Base for Nebenkosten: NebenkostenESK with four columns, i.e. the Arbeitslohn base
        /// without Zeiteinheit. GetColumnsSonstiges and both Nebenkosten variants reuse it.
        /// </summary>
        static FieldAndTableMapping GetNebenkosten()
        {
            FieldAndTableMapping mapping = new FieldAndTableMapping();
            mapping.CalculationTableMapping = new NameMapping();
            mapping.CalculationTableMapping.DestinationName = "NebenkostenESK";
            mapping.ColumnMappingForCalculation = new List<ColumnMapping>();
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Bezeichnung" }, "Bezeichnung"));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Anzahl" }, "Anzahl", false, true));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Verrechnungssatz" }, "Einzelpreis", false, true));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Gesamt" }, "Gesamtpreis", false, true));
            return mapping;
        }


        /// <summary>
        /// The list is assigned to the mapping before it is filled. The helper adds to that same
        /// list object, so the mapping holds every entry once the helper returns.
        /// </summary>
        public static FieldAndTableMapping GetColumnsArbeitslohnDAT()
        {
            FieldAndTableMapping mapping = GetArbeitslohn();
            var columns = new List<ColumnMapping>();
            mapping.ColumnMappingsForLineItems = columns;
            GetLineItemColumnsArbeitslohn(columns);

            mapping.ZeitbasisDestinationName = "Zeitbasis Arbeitslohn";
            return mapping;
        }

        /// <summary>
        /// Adds the Arbeitslohn line-item columns. The numeric columns AW, STD, ZE, EUR, MIN and EP
        /// set both ExtractSpecialChar and NormalizeAmount. Arbeitsgang-Benennung is stored under
        /// Bezeichnung with both flags off.
        /// </summary>
        static void GetLineItemColumnsArbeitslohn(List<ColumnMapping> columns)
        {
            columns.Add(new ColumnMapping(new string[] { "DVN" }, "DVN"));
            columns.Add(new ColumnMapping(new string[] { "Teile-Nummer" }, "Teile-Nummer", true));
            columns.Add(new ColumnMapping(new string[] { "RC" }, "RC"));
            columns.Add(new ColumnMapping(new string[] { "Arbeitsgang-Benennung" }, "Bezeichnung"));
            // Pipe-separated source=target pairs handed as Normalizations to RS, PG and KL. All
            // three share this one string, so a change here affects all of them.
            string KlasseMapping = "lE=1E|lK=1K|21K=2K|21<=2K|214=2M|11K=1K|11<=1K|114=1M|31K=3K|31<=3K|314=3M|IE=1E|IK=1K|1M=M1|2M=M2|3M=M3|1K=K1|2K=K2|3K=K3|1E=E1|2E=E2|3E=E3";
            columns.Add(new ColumnMapping(new string[] { "RS" }, "RS", true, false, KlasseMapping));
            columns.Add(new ColumnMapping(new string[] { "PG" }, "PG", true, false, KlasseMapping));
            columns.Add(new ColumnMapping(new string[] { "KL" }, "KL", true, false, KlasseMapping));
            columns.Add(new ColumnMapping(new string[] { "Teile-Nummer" }, "Teile-Nummer", true));
            columns.Add(new ColumnMapping(new string[] { "AW" }, "AW", true, true));
            columns.Add(new ColumnMapping(new string[] { "STD" }, "STD", true, true));
            columns.Add(new ColumnMapping(new string[] { "ZE" }, "ZE", true, true));
            columns.Add(new ColumnMapping(new string[] { "Arbeitsart" }, "Arbeitsart", true));
            columns.Add(new ColumnMapping(new string[] { "EUR" }, "EUR", true, true));
            columns.Add(new ColumnMapping(new string[] { "Sonderzeichen" }, "Sonderzeichen"));
            columns.Add(new ColumnMapping(new string[] { "MIN" }, "MIN", true, true));
            columns.Add(new ColumnMapping(new string[] { "EP" }, "EP", true, true));
        }

        /// <summary>
        /// Builds exactly what GetColumnsArbeitslohnDAT builds: the same base, the same helper and
        /// the same Zeitbasis name.
        /// </summary>
        public static FieldAndTableMapping GetColumnsArbeitslohnAudatex()
        {
            FieldAndTableMapping mapping = GetArbeitslohn();
            var columns = new List<ColumnMapping>();
            mapping.ColumnMappingsForLineItems = columns;
            GetLineItemColumnsArbeitslohn(columns);
            mapping.ZeitbasisDestinationName = "Zeitbasis Arbeitslohn";
            return mapping;
        }


        /// <summary>
        /// Ersatzteile mapping with the shared line-item columns; no Zeitbasis name is set.
        /// </summary>
        public static FieldAndTableMapping GetColumnsErsatzteileDAT()
        {
            FieldAndTableMapping mapping = GetErsatzteile();
            var columns = new List<ColumnMapping>();
            mapping.ColumnMappingsForLineItems = columns;
            GetLineItemColumnsErsatzteile(columns);
            return mapping;
        }

        /// <summary>
        /// Ersatzteile line-item columns. Anz, EP, EUR and Abzug get both flags, Teile-Nummer gets
        /// only ExtractSpecialChar, and Leit-Nr, DVN, Teile-Benennung and Sonderzeichen are
        /// captured with neither flag.
        /// </summary>
        static void GetLineItemColumnsErsatzteile(List<ColumnMapping> columns)
        {
            columns.Add(new ColumnMapping(new string[] { "Leit-Nr" }, "Leit-Nr"));
            columns.Add(new ColumnMapping(new string[] { "DVN" }, "DVN"));
            columns.Add(new ColumnMapping(new string[] { "Teile-Nummer" }, "Teile-Nummer", true));
            columns.Add(new ColumnMapping(new string[] { "Anz" }, "Anz", true, true));
            columns.Add(new ColumnMapping(new string[] { "Teile-Benennung" }, "Bezeichnung"));
            columns.Add(new ColumnMapping(new string[] { "EP" }, "EP", true, true));
            columns.Add(new ColumnMapping(new string[] { "EUR" }, "EUR", true, true));
            columns.Add(new ColumnMapping(new string[] { "Abzug" }, "Abzug", true, true));
            columns.Add(new ColumnMapping(new string[] { "Sonderzeichen" }, "Sonderzeichen"));
        }

        /// <summary>
        /// Identical to GetColumnsErsatzteileDAT.
        /// </summary>
        public static FieldAndTableMapping GetColumnsErsatzteileAudatex()
        {
            FieldAndTableMapping mapping = GetErsatzteile();
            var columns = new List<ColumnMapping>();
            mapping.ColumnMappingsForLineItems = columns;
            GetLineItemColumnsErsatzteile(columns);
            return mapping;
        }


        /// <summary>
        /// Lackierung mapping with its line-item columns and the Zeitbasis name "Zeitbasis
        /// Lackierlohn".
        /// </summary>
        public static FieldAndTableMapping GetColumnsLackierungDAT()
        {
            FieldAndTableMapping mapping = GetLackierung();
            var columns = new List<ColumnMapping>();
            mapping.ColumnMappingsForLineItems = columns;
            GetLineItemColumnsLackierung(columns);
            mapping.ZeitbasisDestinationName = "Zeitbasis Lackierlohn";
            return mapping;
        }

        /// <summary>
        /// Lackierung line-item columns. LS, RC and Stufe, like DVN and Sonderzeichen, are captured
        /// with neither flag.
        /// </summary>
        static void GetLineItemColumnsLackierung(List<ColumnMapping> columns)
        {
            columns.Add(new ColumnMapping(new string[] { "DVN" }, "DVN"));
            columns.Add(new ColumnMapping(new string[] { "Teile-Nummer" }, "Teile-Nummer", true));
            columns.Add(new ColumnMapping(new string[] { "Arbeitsgang-Benennung" }, "Bezeichnung"));
            columns.Add(new ColumnMapping(new string[] { "LS" }, "LS"));
            columns.Add(new ColumnMapping(new string[] { "RC" }, "RC"));
            columns.Add(new ColumnMapping(new string[] { "Stufe" }, "Stufe"));
            columns.Add(new ColumnMapping(new string[] { "AW" }, "AW", true, true));
            columns.Add(new ColumnMapping(new string[] { "STD" }, "STD", true, true));
            columns.Add(new ColumnMapping(new string[] { "ZE" }, "ZE", true, true));
            columns.Add(new ColumnMapping(new string[] { "EP" }, "EP", true, true));
            columns.Add(new ColumnMapping(new string[] { "EUR" }, "EUR", true, true));
            columns.Add(new ColumnMapping(new string[] { "ME" }, "ME", true, true));
            columns.Add(new ColumnMapping(new string[] { "Abzug" }, "Abzug", true, true));
            columns.Add(new ColumnMapping(new string[] { "QDM" }, "QDM", true, true));
            // The header name is the literal "0,1h", comma included, and the same text is used as
            // its destination name.
            columns.Add(new ColumnMapping(new string[] { "0,1h" }, "0,1h", true, true));
            columns.Add(new ColumnMapping(new string[] { "Material" }, "Material", true, true));
            columns.Add(new ColumnMapping(new string[] { "Lohn" }, "Lohn", true, true));
            columns.Add(new ColumnMapping(new string[] { "Stundensatz" }, "Stundensatz", true, true));
            // The only Lackierung line-item entry with two candidate headers: either
            // Materialpunkte or MP fills MP.
            columns.Add(new ColumnMapping(new string[] { "Materialpunkte", "MP" }, "MP", true, true));
            columns.Add(new ColumnMapping(new string[] { "Sonderzeichen" }, "Sonderzeichen"));
        }

        /// <summary>
        /// Identical to GetColumnsLackierungDAT.
        /// </summary>
        public static FieldAndTableMapping GetColumnsLackierungAudatex()
        {
            FieldAndTableMapping mapping = GetLackierung();
            var columns = new List<ColumnMapping>();
            mapping.ColumnMappingsForLineItems = columns;
            GetLineItemColumnsLackierung(columns);
            mapping.ZeitbasisDestinationName = "Zeitbasis Lackierlohn";
            return mapping;
        }


        /// <summary>
        /// Nebenkosten mapping with its line-item columns; no Zeitbasis name is set.
        /// </summary>
        public static FieldAndTableMapping GetColumnsNebenkostenDAT()
        {
            FieldAndTableMapping mapping = GetNebenkosten();
            var columns = new List<ColumnMapping>();
            mapping.ColumnMappingsForLineItems = columns;
            GetLineItemCOlumnsNebenkosten(columns);
            return mapping;
        }

        /// <summary>
        /// Nebenkosten line-item columns; EUR and AW are cleaned with both flags.
        /// </summary>
        static void GetLineItemCOlumnsNebenkosten(List<ColumnMapping> columns)
        {
            columns.Add(new ColumnMapping(new string[] { "DVN" }, "DVN"));
            columns.Add(new ColumnMapping(new string[] { "Leit-Nr" }, "Leit-Nr"));
            // Three candidate headers, so a table labelled Benennung, Bezeichnung or
            // Arbeitsgang-Benennung fills the same Bezeichnung destination.
            columns.Add(new ColumnMapping(new string[] { "Benennung", "Bezeichnung", "Arbeitsgang-Benennung" }, "Bezeichnung"));
            columns.Add(new ColumnMapping(new string[] { "EUR" }, "EUR", true, true));
            columns.Add(new ColumnMapping(new string[] { "AW" }, "AW", true, true));
            columns.Add(new ColumnMapping(new string[] { "Teile-Nummer" }, "Teile-Nummer", true, true));
            columns.Add(new ColumnMapping(new string[] { "Sonderzeichen" }, "Sonderzeichen"));
        }

        /// <summary>
        /// Identical to GetColumnsNebenkostenDAT.
        /// </summary>
        public static FieldAndTableMapping GetColumnsNebenkostenAudatex()
        {
            FieldAndTableMapping mapping = GetNebenkosten();
            var columns = new List<ColumnMapping>();
            mapping.ColumnMappingsForLineItems = columns;
            GetLineItemCOlumnsNebenkosten(columns);
            return mapping;
        }


        /// <summary>
        /// Reuses the Nebenkosten base, so its calculation table is also named NebenkostenESK. Only
        /// the line-item columns differ, and they are built inline rather than through a helper.
        /// </summary>
        public static FieldAndTableMapping GetColumnsSonstiges()
        {
            FieldAndTableMapping mapping = GetNebenkosten();
            var columns = new List<ColumnMapping>();
            mapping.ColumnMappingsForLineItems = columns;
            columns.Add(new ColumnMapping(new string[] { "DVN" }, "DVN"));
            // Accepts both spellings, Leit-Nr and LeitNr, for one destination.
            columns.Add(new ColumnMapping(new string[] { "Leit-Nr", "LeitNr" }, "Leit-Nr"));
            columns.Add(new ColumnMapping(new string[] { "EUR" }, "EUR", true, true));
            columns.Add(new ColumnMapping(new string[] { "Benennung" }, "Bezeichnung"));
            columns.Add(new ColumnMapping(new string[] { "Sonderzeichen" }, "Sonderzeichen"));

            return mapping;
        }

        /// <summary>
        /// Maps Arbeitslohn headers to generic destination names; the calculation-table part
        /// matches the other Arbeitslohn mappings. Quantity takes any of AW, STD, ZE or CAW. Klasse
        /// takes RS or KL, here without the Normalizations string that the DAT helper passes.
        /// </summary>
        public static FieldAndTableMapping GetColumnsArbeitslohnAudatexForLineItemMapping()
        {
            FieldAndTableMapping mapping = GetArbeitslohn();
            var columns = new List<ColumnMapping>();
            mapping.ColumnMappingsForLineItems = columns;
            // ArticleNumber is filled from either Teile-Nummer or Leit-Nr.
            columns.Add(new ColumnMapping(new string[] { "Teile-Nummer", "Leit-Nr" }, "ArticleNumber", true));
            columns.Add(new ColumnMapping(new string[] { "Arbeitsgang-Benennung" }, "Description"));
            columns.Add(new ColumnMapping(new string[] { "RS", "KL" }, "Klasse", true));
            columns.Add(new ColumnMapping(new string[] { "Unit" }, "Unit", true));
            columns.Add(new ColumnMapping(new string[] { "EP" }, "UnitPrice", true, true));
            columns.Add(new ColumnMapping(new string[] { "AW", "STD", "ZE", "CAW" }, "Quantity", true, true));
            columns.Add(new ColumnMapping(new string[] { "EUR" }, "TotalPrice", true, true));
            columns.Add(new ColumnMapping(new string[] { "Sonderzeichen" }, "Sonderzeichen"));

            mapping.ZeitbasisDestinationName = "Zeitbasis Arbeitslohn";
            return mapping;
        }

        /// <summary>
        /// Ersatzteile with generic destination names. UnitPrice is the destination of two entries,
        /// EUR/ST and EP, and Discount comes from Abzug. Leit-Nr and DVN keep their own names.
        /// </summary>
        public static FieldAndTableMapping GetColumnsErsatzteileAudatexForLineItemMapping()
        {
            FieldAndTableMapping mapping = GetErsatzteile();
            var columns = new List<ColumnMapping>();
            mapping.ColumnMappingsForLineItems = columns;
            columns.Add(new ColumnMapping(new string[] { "Leit-Nr" }, "Leit-Nr"));
            columns.Add(new ColumnMapping(new string[] { "DVN" }, "DVN"));
            columns.Add(new ColumnMapping(new string[] { "Teile-Nummer" }, "ArticleNumber", true));
            columns.Add(new ColumnMapping(new string[] { "Teile-Benennung" }, "Description"));
            columns.Add(new ColumnMapping(new string[] { "Anz" }, "Quantity", true, true));
            columns.Add(new ColumnMapping(new string[] { "EUR/ST" }, "UnitPrice", true, true));
            columns.Add(new ColumnMapping(new string[] { "EUR" }, "TotalPrice", true, true));
            columns.Add(new ColumnMapping(new string[] { "EP" }, "UnitPrice", true, true));
            columns.Add(new ColumnMapping(new string[] { "Abzug" }, "Discount", true, true));
            columns.Add(new ColumnMapping(new string[] { "Sonderzeichen" }, "Sonderzeichen"));
            return mapping;
        }

        /// <summary>
        /// Lackierung with generic destination names. Quantity is the destination of three entries:
        /// AW/STD/CAW, ME and QDM. LS keeps its own name.
        /// </summary>
        public static FieldAndTableMapping GetColumnsLackierungAudatexForLineItemMapping()
        {
            FieldAndTableMapping mapping = GetLackierung();
            var columns = new List<ColumnMapping>();
            mapping.ColumnMappingsForLineItems = columns;
            columns.Add(new ColumnMapping(new string[] { "Teile-Nummer" }, "ArticleNumber", true));
            columns.Add(new ColumnMapping(new string[] { "Arbeitsgang-Benennung" }, "Description"));
            columns.Add(new ColumnMapping(new string[] { "LS" }, "LS"));
            columns.Add(new ColumnMapping(new string[] { "AW", "STD", "CAW" }, "Quantity", true, true));
            columns.Add(new ColumnMapping(new string[] { "EUR" }, "TotalPrice", true, true));
            columns.Add(new ColumnMapping(new string[] { "ME" }, "Quantity", true, true));
            columns.Add(new ColumnMapping(new string[] { "Abzug" }, "Discount", true, true));
            columns.Add(new ColumnMapping(new string[] { "QDM" }, "Quantity", true, true));
            columns.Add(new ColumnMapping(new string[] { "Sonderzeichen" }, "Sonderzeichen"));

            mapping.ZeitbasisDestinationName = "Zeitbasis Lackierlohn";
            return mapping;
        }

        /// <summary>
        /// Nebenkosten with generic destination names. Unlike the DAT variant it has no AW column
        /// and reads Description only from Benennung.
        /// </summary>
        public static FieldAndTableMapping GetColumnsNebenkostenAudatexForLineItemMapping()
        {
            FieldAndTableMapping mapping = GetNebenkosten();
            var columns = new List<ColumnMapping>();
            mapping.ColumnMappingsForLineItems = columns;
            columns.Add(new ColumnMapping(new string[] { "Leit-Nr" }, "Leit-Nr"));
            columns.Add(new ColumnMapping(new string[] { "DVN" }, "DVN"));
            columns.Add(new ColumnMapping(new string[] { "Teile-Nummer" }, "ArticleNumber", true));
            columns.Add(new ColumnMapping(new string[] { "Benennung" }, "Description"));
            columns.Add(new ColumnMapping(new string[] { "EUR" }, "TotalPrice", true, true));
            columns.Add(new ColumnMapping(new string[] { "Sonderzeichen" }, "Sonderzeichen"));
            return mapping;
        }
    }
}

/*
 * Builds a fixed FieldAndTableMapping for each of four cost tables (Ersatzteile, Arbeitslohn,
 * Lackierung, Nebenkosten), each in a DAT and an Audatex variant. Each public GetColumns method
 * calls a private builder. The builder first has GetOtherMappings fill the shared field list, then
 * sets the calculation table, line-item table, total amount and calculation columns. The public
 * method then adds that variant's line-item columns. Every call creates a new object with new
 * lists and keeps no state, so a caller may change the result without affecting later calls.
 */
using valreza.AF.Data;
using System.Collections.Generic;

namespace valreza.Gutachten
{
    public class MappingFactory
    {
        /// <summary>
        /// Replaces FieldMappings with a new list, discarding any entries already there, so it must
        /// run before anything else adds to that list. Every builder calls it, so a change here
        /// reaches all eight public variants. A null argument throws NullReferenceException on the
        /// first assignment.
        /// </summary>
        public static void GetOtherMappings(FieldAndTableMapping mapping)
        {
			mapping.FieldMappings = new List<NameMapping>();
			// Entries without a ClassificationDoctype, from here through Summe Arbeitslohn, keep
			// PreferCalculationPage at its default of true and Minlength at 0.
			mapping.FieldMappings.Add(new NameMapping { DestinationName = "UPE-Aufschlag", SourceName = "UPE" });
			mapping.FieldMappings.Add(new NameMapping { DestinationName = "Netto Gesamt", SourceName = "NetCash" });
			mapping.FieldMappings.Add(new NameMapping { DestinationName = "Bruttobetrag", SourceName = "Gross" });
			mapping.FieldMappings.Add(new NameMapping { DestinationName = "Steuer Gesamt", SourceName = "VAT" });
			mapping.FieldMappings.Add(new NameMapping { DestinationName = "NFA Netto gesamt", SourceName = "NFA_Netto" });
			mapping.FieldMappings.Add(new NameMapping { DestinationName = "NFA Brutto gesamt", SourceName = "NFA_Brutto" });
			mapping.FieldMappings.Add(new NameMapping { DestinationName = "NFA Mehrwertsteuer gesamt", SourceName = "NFA_Ust"});
			// These four sums use the same source names as the TotalAmountMapping of the matching
			// builder. For example, "Summe Lohnkosten" goes to "Summe Arbeitslohn" here, exactly
			// as GetArbeitslohn maps its total.
			mapping.FieldMappings.Add(new NameMapping { DestinationName = "Summe Ersatzteile", SourceName = "Summe Ersatzteile" });
			mapping.FieldMappings.Add(new NameMapping { DestinationName = "Summe Lackierung", SourceName = "Summe Lackkosten" });
			mapping.FieldMappings.Add(new NameMapping { DestinationName = "Summe Nebenkosten", SourceName = "Summe Nebenkosten" });
			mapping.FieldMappings.Add(new NameMapping { DestinationName = "Summe Arbeitslohn", SourceName = "Summe Lohnkosten" });
			// The three Gutachter entries read the same sources as the NetCash, Gross and VAT
			// entries above, so one source name feeds two destinations. They differ by the doctype
			// filter "Rechnung_Gutachter" and by setting PreferCalculationPage to false.
			mapping.FieldMappings.Add(new NameMapping { DestinationName = "Gutachter Netto gesamt", SourceName = "NetCash", ClassificationDoctype = "Rechnung_Gutachter", PreferCalculationPage = false });
			mapping.FieldMappings.Add(new NameMapping { DestinationName = "Gutachter Brutto gesamt", SourceName = "Gross", ClassificationDoctype = "Rechnung_Gutachter", PreferCalculationPage = false });
			mapping.FieldMappings.Add(new NameMapping { DestinationName = "Gutachter Mehrwertsteuer gesamt", SourceName = "VAT", ClassificationDoctype = "Rechnung_Gutachter", PreferCalculationPage = false });
			// Normalizations hold pairs split by "|", each written as search=replacement with an
			// empty replacement, so a raw value such as "1998 ccm" becomes "1998". Doctype
			// lists use semicolons throughout; keep the separator the reader expects.
			mapping.FieldMappings.Add(new NameMapping { DestinationName = "Hubraum", SourceName = "Hubraum", ClassificationDoctype = "FahrzeugdatenKalkulation;Nationale;Gutachten_DAT;KV_DAT;Gutachten_Audatex;KV_Audatex", PreferCalculationPage = false, Normalizations = " =|ccm=|CCM=|Ccm=|ccrn=", Minlength = 3 });
			// Leistung shares Hubraum's doctype list but sets no Minlength. Its normalization
			// string lists power-unit spellings such as kW and PS in the same form.
			mapping.FieldMappings.Add(new NameMapping { DestinationName = "Leistung", SourceName = "Leistung", ClassificationDoctype = "FahrzeugdatenKalkulation;Nationale;Gutachten_DAT;KV_DAT;Gutachten_Audatex;KV_Audatex", PreferCalculationPage = false, Normalizations = " =|kW=|kw=|Kw=|KW=|Kvv=|KVV=|PS=|Ps=|ps=" });

		}
		/// <summary>
		/// Shared part of both Ersatzteile variants. The calculation table gets only a destination
		/// name, so its SourceName stays null. ZeitbasisDestinationName is not set either.
		/// </summary>
		private static FieldAndTableMapping GetErsatzteile()
        {
            FieldAndTableMapping mapping = new FieldAndTableMapping();
            GetOtherMappings(mapping);
            mapping.CalculationTableMapping = new NameMapping(); ;
            mapping.CalculationTableMapping.DestinationName = "ErsatzteileESK";
            mapping.LineItemTableMapping = new NameMapping();
            mapping.LineItemTableMapping.SourceName = "Ersatzteile";
            mapping.LineItemTableMapping.DestinationName = "ErsatzteileEP";
            mapping.TotalAmountMapping = new NameMapping();
            mapping.TotalAmountMapping.SourceName = "Summe Ersatzteile";
            mapping.TotalAmountMapping.DestinationName = "Summe Ersatzteile";
            mapping.ColumnMappingForCalculation = new List<ColumnMapping>();
			// Calculation columns are identical for DAT and Audatex, because the public variants
			// only add line-item columns. Ersatzteile has Bezeichnung, Gesamt and Prozent but no
			// Anzahl or Verrechnungssatz, unlike the other three tables.
			mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Bezeichnung" }, "BezeichnungESK"));
			mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Gesamt" }, "Gesamtpreis"));
			mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Prozent" }, "Prozent"));

			return mapping;
        }

        /// <summary>
        /// Shared part of both Arbeitslohn variants. Besides the table and total names it sets the
        /// Zeitbasis destination, which only this builder and GetLackierung do.
        /// </summary>
        private static FieldAndTableMapping GetArbeitslohn()
        {
            FieldAndTableMapping mapping = new FieldAndTableMapping();
			GetOtherMappings(mapping);
			mapping.CalculationTableMapping = new NameMapping(); ;
            mapping.CalculationTableMapping.DestinationName = "ArbeitslohnESK";
			mapping.ZeitbasisDestinationName = "Zeitbasis Arbeitslohn";

			mapping.LineItemTableMapping = new NameMapping();
            mapping.LineItemTableMapping.SourceName = "Arbeitslohn";
            mapping.LineItemTableMapping.DestinationName = "ArbeitslohnEP";
            mapping.TotalAmountMapping = new NameMapping();
            mapping.TotalAmountMapping.SourceName = "Summe Lohnkosten";
            mapping.TotalAmountMapping.DestinationName = "Summe Arbeitslohn";
            mapping.ColumnMappingForCalculation = new List<ColumnMapping>();
			mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Bezeichnung" }, "BezeichnungESK"));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Anzahl" }, "Anzahl"));
            // Verrechnungssatz maps to Einzelpreis here, as it does in the Lackierung and
            // Nebenkosten builders.
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Verrechnungssatz" }, "Einzelpreis"));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Gesamt" }, "Gesamtpreis"));
            return mapping;
        }

        /// <summary>
        /// Shared part of both Lackierung variants. It sets ZeitbasisDestinationName before the
        /// table mappings, but the order does not matter because each assignment touches a separate
        /// property.
        /// </summary>
        private static FieldAndTableMapping GetLackierung()
        {
            FieldAndTableMapping mapping = new FieldAndTableMapping();
            GetOtherMappings(mapping);
            mapping.ZeitbasisDestinationName = "Zeitbasis Lackierlohn";
            mapping.CalculationTableMapping = new NameMapping(); ;
            mapping.CalculationTableMapping.DestinationName = "LackierungESK";
            mapping.LineItemTableMapping = new NameMapping();
            mapping.LineItemTableMapping.SourceName = "Lackierung";
            mapping.LineItemTableMapping.DestinationName = "LackierungEP";
            mapping.TotalAmountMapping = new NameMapping();
            mapping.TotalAmountMapping.SourceName = "Summe Lackkosten";
            mapping.TotalAmountMapping.DestinationName = "Summe Lackierung";
            mapping.ColumnMappingForCalculation = new List<ColumnMapping>();
			mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Bezeichnung" }, "BezeichnungESK"));
            // Anzahl here and Prozent below both target "Anzahl/Prozent", so two calculation
            // columns share one destination. No other calculation list does this.
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Anzahl" }, "Anzahl/Prozent"));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Verrechnungssatz" }, "Einzelpreis"));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Gesamt" }, "Gesamtpreis"));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Prozent" }, "Anzahl/Prozent"));
            return mapping;
        }

        /// <summary>
        /// Shared part of both Nebenkosten variants. Its calculation columns match
        /// GetArbeitslohn's, but no Zeitbasis name is set, so that property stays null.
        /// </summary>
        private static FieldAndTableMapping GetNebenkosten()
        {
            FieldAndTableMapping mapping = new FieldAndTableMapping();
            GetOtherMappings(mapping);
            mapping.CalculationTableMapping = new NameMapping(); ;
            mapping.CalculationTableMapping.DestinationName = "NebenkostenESK";
            mapping.LineItemTableMapping = new NameMapping();
            mapping.LineItemTableMapping.SourceName = "Nebenkosten";
            mapping.LineItemTableMapping.DestinationName = "NebenkostenEP";
            mapping.TotalAmountMapping = new NameMapping();
            mapping.TotalAmountMapping.SourceName = "Summe Nebenkosten";
            mapping.TotalAmountMapping.DestinationName = "Summe Nebenkosten";
            mapping.ColumnMappingForCalculation = new List<ColumnMapping>();
			mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Bezeichnung" }, "BezeichnungESK"));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Anzahl" }, "Anzahl"));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Verrechnungssatz" }, "Einzelpreis"));
            mapping.ColumnMappingForCalculation.Add(new ColumnMapping(new string[] { "Gesamt" }, "Gesamtpreis"));
            return mapping;
        }

        /// <summary>
        /// DAT variant of Arbeitslohn. Each ColumnMapping lists the source headers that feed one
        /// destination column; for example, "AW", "STD" and "ZE" all feed "AW".
        /// </summary>
        public static FieldAndTableMapping GetColumnsArbeitslohnDAT()
        {
            FieldAndTableMapping mapping = GetArbeitslohn();

            mapping.ColumnMappingsForLineItems = new List<ColumnMapping>();
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "DVN" }, "DVN"));
            // The part-number column sets the special-character flag, which every other column
            // here leaves false, except Klasse.
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Teile-Nummer" }, "Leit-Nr./Arb.Pos.Nr", true));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Arbeitsgang-Benennung" }, "Bezeichnung"));
            // Klasse collects RS and PG and carries both the special-character flag and a
            // normalization list in the same "|"-separated form as the Hubraum field.
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "RS", "PG" }, "Klasse", true, "lE=1E|lK=1K|21K=2K|21<=2K|214=2M|11K=1K|11<=1K|114=1M|31K=3K|31<=3K|314=3M|IE=1E|IK=1K|1M=M1|2M=M2|3M=M3|1K=K1|2K=K2|3K=K3|1E=E1|2E=E2|3E=E3"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "RC" }, "RC"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "AW", "STD", "ZE" }, "AW"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "EUR" }, "Preis"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Sonderzeichen" }, "Sonderzeichen"));
            
            return mapping;
        }

        /// <summary>
        /// Audatex variant of Arbeitslohn. It has no DVN column, maps both "Teile-Nummer" and
        /// "Leit-Nr" into "Leit-Nr./Arb.Pos.Nr", and reads Klasse from RS or KL instead of RS or
        /// PG. It also drops "ZE" from the AW sources.
        /// </summary>
        public static FieldAndTableMapping GetColumnsArbeitslohnAudatex()
        {
			FieldAndTableMapping mapping = GetArbeitslohn();

			mapping.ColumnMappingsForLineItems = new List<ColumnMapping>();

			mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Teile-Nummer", "Leit-Nr" }, "Leit-Nr./Arb.Pos.Nr", true));
			mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Arbeitsgang-Benennung" }, "Bezeichnung"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "RS", "KL" }, "Klasse", true, ""));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "RC" }, "RC"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "AW", "STD" }, "AW"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "EUR" }, "Preis"));
			mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Sonderzeichen" }, "Sonderzeichen"));
			
			return mapping;
        }

        /// <summary>
        /// DAT variant of Ersatzteile. "DVN" and "Leit-Nr" share the destination "DVN/Leitnr".
        /// "EUR/ST" feeds Einzelpreis while plain "EUR" feeds Gesamtpreis, so unit price and total
        /// come from different headers.
        /// </summary>
        public static FieldAndTableMapping GetColumnsErsatzteileDAT()
        {
            FieldAndTableMapping mapping = GetErsatzteile();

            mapping.ColumnMappingsForLineItems = new List<ColumnMapping>();
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "DVN", "Leit-Nr" }, "DVN/Leitnr"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Teile-Nummer" }, "Teilenummer", true));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Anz" }, "Menge"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Teile-Benennung" }, "Bezeichnung"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "EUR/ST" }, "Einzelpreis"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "EUR" }, "Gesamtpreis"));
			mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Sonderzeichen" }, "Sonderzeichen"));

			return mapping;
        }

        /// <summary>
        /// Audatex variant of Ersatzteile: the same seven column mappings as the DAT variant, with
        /// Teile-Benennung listed before Anz.
        /// </summary>
        public static FieldAndTableMapping GetColumnsErsatzteileAudatex()
        {
			FieldAndTableMapping mapping = GetErsatzteile();

			mapping.ColumnMappingsForLineItems = new List<ColumnMapping>();
			mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "DVN", "Leit-Nr" }, "DVN/Leitnr"));
			mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Teile-Nummer" }, "Teilenummer", true));
			mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Teile-Benennung" }, "Bezeichnung"));
			mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Anz" }, "Menge"));
			mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "EUR/ST" }, "Einzelpreis"));
			mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "EUR" }, "Gesamtpreis"));
			mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Sonderzeichen" }, "Sonderzeichen"));

			return mapping;
        }

        /// <summary>
        /// DAT variant of Lackierung. Compared with Arbeitslohn it has an LS column instead of
        /// Klasse and RC, and no Sonderzeichen column.
        /// </summary>
        public static FieldAndTableMapping GetColumnsLackierungDAT()
        {
            FieldAndTableMapping mapping = GetLackierung();

            mapping.ColumnMappingsForLineItems = new List<ColumnMapping>();
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "DVN" }, "DVN"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Teile-Nummer" }, "Leit-Nr./Arb.Pos.Nr", true));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Arbeitsgang-Benennung" }, "Bezeichnung"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "LS" }, "LS"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "AW", "STD", "ZE" }, "AW"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "EUR" }, "Preis"));
            return mapping;
        }

        /// <summary>
        /// Audatex variant of Lackierung: the DAT columns without DVN, and without "ZE" among the
        /// AW sources.
        /// </summary>
        public static FieldAndTableMapping GetColumnsLackierungAudatex()
        {
            FieldAndTableMapping mapping = GetLackierung();

			mapping.ColumnMappingsForLineItems = new List<ColumnMapping>();
			mapping.ColumnMappingsForLineItems.Add( new ColumnMapping(new string[] { "Teile-Nummer" }, "Leit-Nr./Arb.Pos.Nr", true)); // Spalte benannt wie beim DAT, weil Zeitbasis analog
			mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Arbeitsgang-Benennung" }, "Bezeichnung"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "LS" }, "LS"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "AW", "STD" }, "AW"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "EUR" }, "Preis"));

			return mapping;
        }

        /// <summary>
        /// DAT variant of Nebenkosten, with four line-item columns. The description header is
        /// "Benennung" rather than "Arbeitsgang-Benennung" or "Teile-Benennung".
        /// </summary>
        public static FieldAndTableMapping GetColumnsNebenkostenDAT()
        {
            FieldAndTableMapping mapping = GetNebenkosten();

            mapping.ColumnMappingsForLineItems = new List<ColumnMapping>();
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "DVN", "Leit-Nr" }, "DVN/Leitnr"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Benennung" }, "Bezeichnung"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "EUR" }, "Preis"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Sonderzeichen" }, "Sonderzeichen"));
            return mapping;
        }
        /// <summary>
        /// Audatex variant of Nebenkosten: the DAT columns plus "Teile-Nummer" mapped into "DVN"
        /// with the special-character flag set.
        /// </summary>
        public static FieldAndTableMapping GetColumnsNebenkostenAudatex()
        {
            FieldAndTableMapping mapping = GetNebenkosten();

            mapping.ColumnMappingsForLineItems = new List<ColumnMapping>();
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "DVN", "Leit-Nr" }, "DVN/Leitnr"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Teile-Nummer" }, "DVN", true));  // analog zu DAT !
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Benennung" }, "Bezeichnung"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "EUR" }, "Preis"));
            mapping.ColumnMappingsForLineItems.Add(new ColumnMapping(new string[] { "Sonderzeichen" }, "Sonderzeichen"));

			return mapping;
        }
    }
}

/*
 * Supplies fixed metadata for FileName, a DocumentProperty field under "Dokumenteneigenschaften".
 * It is not configurable, trainable, completable or mandatory, it names no rules or table line
 * types, and it covers thirteen document type strings.
 */
using valreza.FieldDefinitions;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentProperty
{
    public class FileName : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentProperty;
        public override string FieldCategory => "Dokumenteneigenschaften";
        public override string TaskCategory => "Global";
        public override string InternalName => "FileName";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order is int.MaxValue. An ascending sort by Order places it after every definition with
        /// a smaller value, tied with the other int.MaxValue fields.
        /// </summary>
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };
        /// <summary>
        /// Lists thirteen strings: the eleven of CurrencyUnit plus "Beleganhang" and "Sonstige".
        /// ImportBatchNumber returns the same list.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein", "Mahnung", "Zahlungsavis", "Lastschriftavis", "Kontoauszug", "Beleganhang", "Sonstige" };
    }
}

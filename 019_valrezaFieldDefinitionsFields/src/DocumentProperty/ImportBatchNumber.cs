/*
 * Supplies fixed metadata for ImportBatchNumber, a DocumentProperty field. It matches FileName in
 * every value except InternalName: all four capability flags are false, and it names no rules and
 * no table line types.
 */
using valreza.FieldDefinitions;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentProperty
{
    public class ImportBatchNumber : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentProperty;
        public override string FieldCategory => "Dokumenteneigenschaften";
        public override string TaskCategory => "Global";
        public override string InternalName => "ImportBatchNumber";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order is int.MaxValue, the same as FileName and the other DocumentProperty definitions.
        /// Sorting by Order alone therefore cannot separate them.
        /// </summary>
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };
        /// <summary>
        /// Lists the same thirteen document type strings as FileName.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein", "Mahnung", "Zahlungsavis", "Lastschriftavis", "Kontoauszug", "Beleganhang", "Sonstige" };
    }
}

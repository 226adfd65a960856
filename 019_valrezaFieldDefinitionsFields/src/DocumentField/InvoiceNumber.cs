/*
 * Declares the InvoiceNumber field as a fixed set of property overrides on FieldDefinition. It is
 * a configurable, trainable, completable head-data field in the Referenzen category. It carries no
 * business rules and no table line types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class InvoiceNumber : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Referenzen";

        public override string TaskCategory => "Global";

        public override string InternalName => "InvoiceNumber";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 1 is the lowest among the Referenzen fields in this group, ahead of JobNumber at 7
        /// and InvoiceNumber2 at 16.
        /// </summary>
        public override int Order => 1;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        /// <summary>
        /// Thirteen document type names, the widest list among these definitions; because this is
        /// an expression body, each read builds a new list.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein", "Mahnung", "Zahlungsavis", "Lastschriftavis", "Kontoauszug", "Beleganhang", "Sonstige" };
    }
}

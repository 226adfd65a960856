/*
 * Defines the region of the document receiver, as opposed to the invoice receiver, with constant
 * overrides. It is trainable and can be mandatory. It is also the only class here that lists
 * thirteen document types while allowing no table line types.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    /// <summary>
    /// Region des Empfängers
    /// </summary>
    public class ReceiverRegion : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressatenregion";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverRegion";
        public override bool Configurable => false;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 1 within "Adressatenregion" places it ahead of ReceiverOfInvoiceRegion at 4.
        /// </summary>
        public override int Order => 1;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        /// <summary>
        /// The six when-rule entries are Sender, Receiver, DocumentCategorization, FormalCheck,
        /// Accounting and Distribution, matching ReceiverOfInvoiceRegion.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules =>
            new List<BusinessRule> { BusinessRule.Sender, BusinessRule.Receiver, BusinessRule.DocumentCategorization, BusinessRule.FormalCheck, BusinessRule.Accounting, BusinessRule.Distribution };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> {};
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { };
        /// <summary>
        /// These thirteen strings include all five of ReceiverOfInvoiceRegion, plus Teilrechnung,
        /// Schlussrechnung, Mahnung and the others listed. Each read returns a new list.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift",
            "Bestellung",
            "Auftragsbestätigung",
            "Lieferschein",
            "Mahnung",
            "Zahlungsavis",
            "Lastschriftavis",
            "Kontoauszug",
            "Beleganhang",
            "Sonstige"
        };
    }
}

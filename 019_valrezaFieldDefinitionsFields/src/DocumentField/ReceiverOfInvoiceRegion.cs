/*
 * Defines the invoice receiver's region with constant overrides of FieldDefinition. Unlike the
 * other invoice-receiver classes here, it is trainable, can be mandatory and lists document types.
 * It belongs to the "Adressatenregion" category together with ReceiverRegion, not to the
 * invoice-receiver address category.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    /// <summary>
    /// Region des Rechnungsempfängers
    /// </summary>
    public class ReceiverOfInvoiceRegion : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressatenregion";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverOfInvoiceRegion";
        public override bool Configurable => false;
        /// <summary>
        /// Trainable and CanBeMandatory are true here and in ReceiverRegion, and false in every
        /// other class in this document.
        /// </summary>
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 4 shares its FieldCategory only with ReceiverRegion's 1.
        /// ReceiverOfInvoiceSalutation also uses 4, but under a different FieldCategory.
        /// </summary>
        public override int Order => 4;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        /// <summary>
        /// Six business rules are accepted for when-rules, the same six as ReceiverRegion. Every
        /// non-region class here lists a single Receiver or Sender rule instead.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules =>
            new List<BusinessRule> { BusinessRule.Sender, BusinessRule.Receiver, BusinessRule.DocumentCategorization, BusinessRule.FormalCheck, BusinessRule.Accounting, BusinessRule.Distribution };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> {};
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceBlockHeadline,
            TableLineType.InvoiceData,
            TableLineType.DeliveryNoteBlockHeadline,
            TableLineType.DeliveryNoteData,
            TableLineType.OrderBlockHeadline,
            TableLineType.OrderData,
            TableLineType.OrderConfirmationBlockHeadline,
            TableLineType.OrderConfirmationData
        };
        /// <summary>
        /// These five document types also all appear in ReceiverRegion's thirteen. The strings are
        /// kept exactly as written, including the umlaut.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung",
            "Gutschrift",
            "Bestellung",
            "Auftragsbestätigung",
            "Lieferschein"
        };
    }
}

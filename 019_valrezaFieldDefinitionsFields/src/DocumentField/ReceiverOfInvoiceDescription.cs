/*
 * Describes the invoice-receiver description field through constant overrides of FieldDefinition.
 * Nothing is computed or stored, so reading the properties in any order gives the same values.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    /// <summary>
    /// Beschreibung des Rechnungsempfängers
    /// </summary>
    public class ReceiverOfInvoiceDescription : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Rechnungsempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverOfInvoiceDescription";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 1 is the lowest value among the eight classes in this document that share this
        /// FieldCategory; the others use 3 through 9.
        /// </summary>
        public override int Order => 1;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        /// <summary>
        /// Only the Receiver rule is offered for when-rules. The then-rule list is empty rather
        /// than null, so callers can enumerate it without a null check.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.Receiver };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> {};
        /// <summary>
        /// Each get builds a new list, so a caller that adds or removes entries changes only its
        /// own copy and never the definition.
        /// </summary>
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
        public override IList<string> Doctypes => new List<string> {};
    }
}

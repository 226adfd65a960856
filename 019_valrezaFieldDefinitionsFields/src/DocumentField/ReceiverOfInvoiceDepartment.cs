/*
 * Declares the invoice receiver's department as a fixed field definition. Every member overrides
 * FieldDefinition and returns a constant or a newly built list, so the class holds no state and
 * needs no call order. Its values match ReceiverOfInvoiceDescription except for InternalName and
 * Order. It differs from the other invoice-receiver name and address fields by allowing eight
 * table line types instead of one.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    /// <summary>
    /// Abteilung des Rechnungsempfängers
    /// </summary>
    public class ReceiverOfInvoiceDepartment : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Rechnungsempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverOfInvoiceDepartment";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 3 lies in the "Adressdatenermittlung (Rechnungsempfänger)" category, after
        /// Description at 1 and before Salutation at 4; no class in this document uses 2 there.
        /// </summary>
        public override int Order => 3;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.Receiver };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> {};
        /// <summary>
        /// The list pairs a headline type with a data type for each of four blocks (invoice,
        /// delivery note, order, order confirmation), giving eight entries.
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

/*
 * Supplies fixed metadata for the country field of the invoice-receiver group as FieldDefinition
 * overrides, matching ReceiverOfInvoiceCity except for InternalName and Order.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ReceiverOfInvoiceCountry : FieldDefinition
    {
        public override MainCategory MainCategory => valreza.FieldDefinitions.MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Rechnungsempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverOfInvoiceCountry";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 11 is the highest number in this category, so this field comes after
        /// ReceiverOfInvoiceCity at 10.
        /// </summary>
        public override int Order => 11;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;

        /// <summary>
        /// The only entry is the Receiver rule, and each read returns a new list instance.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Receiver
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceBlockHeadline, TableLineType.InvoiceData, TableLineType.DeliveryNoteBlockHeadline, TableLineType.DeliveryNoteData, TableLineType.OrderBlockHeadline, TableLineType.OrderData, TableLineType.OrderConfirmationBlockHeadline, TableLineType.OrderConfirmationData
        };

        public override IList<string> Doctypes => new List<string>
        {
        };
    }
}

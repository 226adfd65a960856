/*
 * Supplies fixed metadata for the company field of the invoice-receiver group as FieldDefinition
 * overrides. It mirrors ReceiverOfGoodsCompany, with the same Order, rules and table line types,
 * but uses the invoice-receiver category text and its own InternalName.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ReceiverOfInvoiceCompany : FieldDefinition
    {
        public override MainCategory MainCategory => valreza.FieldDefinitions.MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Rechnungsempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverOfInvoiceCompany";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 2 puts company ahead of ReceiverOfInvoiceCity at 10 and ReceiverOfInvoiceCountry
        /// at 11 within this category.
        /// </summary>
        public override int Order => 2;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;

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

        /// <summary>
        /// This list is empty, and because it is rebuilt on every read, items a caller adds do not
        /// carry over.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
        };
    }
}

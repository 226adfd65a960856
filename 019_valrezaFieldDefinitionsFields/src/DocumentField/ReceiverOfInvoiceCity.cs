/*
 * Supplies fixed metadata for the city field of the invoice-receiver group as FieldDefinition
 * overrides. Its values match the goods-receiver city class except for FieldCategory and
 * InternalName, including Order 10 and the same eight table line types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ReceiverOfInvoiceCity : FieldDefinition
    {
        public override MainCategory MainCategory => valreza.FieldDefinitions.MainCategory.DocumentField;
        /// <summary>
        /// This category text is shared with ReceiverOfInvoiceCompany and ReceiverOfInvoiceCountry
        /// and is separate from the goods-receiver and document-receiver texts.
        /// </summary>
        public override string FieldCategory => "Adressdatenermittlung (Rechnungsempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverOfInvoiceCity";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 10 places city between ReceiverOfInvoiceCompany at 2 and ReceiverOfInvoiceCountry
        /// at 11.
        /// </summary>
        public override int Order => 10;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Receiver
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
        };

        /// <summary>
        /// These are four headline/data pairs for invoice, delivery note, order and order
        /// confirmation blocks.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceBlockHeadline, TableLineType.InvoiceData, TableLineType.DeliveryNoteBlockHeadline, TableLineType.DeliveryNoteData, TableLineType.OrderBlockHeadline, TableLineType.OrderData, TableLineType.OrderConfirmationBlockHeadline, TableLineType.OrderConfirmationData
        };

        public override IList<string> Doctypes => new List<string>
        {
        };
    }
}

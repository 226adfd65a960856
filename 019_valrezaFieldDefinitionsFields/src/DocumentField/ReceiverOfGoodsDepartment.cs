/*
 * Supplies fixed metadata for the department field of the goods-receiver group as FieldDefinition
 * overrides, identical to its siblings except for InternalName and Order. Every list property
 * builds a fresh list on each access.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ReceiverOfGoodsDepartment : FieldDefinition
    {
        public override MainCategory MainCategory => valreza.FieldDefinitions.MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Warenempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverOfGoodsDepartment";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 3 follows Company at 2. ReceiverOfGoodsRegion also uses 3, but it sits under a
        /// different FieldCategory text.
        /// </summary>
        public override int Order => 3;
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
        /// These are headline and data entries for invoice, delivery note, order and order
        /// confirmation blocks, eight in total.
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

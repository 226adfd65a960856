/*
 * Supplies fixed metadata for the company field of the goods-receiver group as FieldDefinition
 * overrides, matching its sibling classes apart from InternalName and Order. No rules apply in the
 * Then position, and Doctypes is empty.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ReceiverOfGoodsCompany : FieldDefinition
    {
        public override MainCategory MainCategory => valreza.FieldDefinitions.MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Warenempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverOfGoodsCompany";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 2 follows ReceiverOfGoodsDescription at 1 and comes before
        /// ReceiverOfGoodsDepartment at 3.
        /// </summary>
        public override int Order => 2;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;

        /// <summary>
        /// Each read returns a new one-item list, so a caller that adds rules to it does not change
        /// what later reads return.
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

        /// <summary>
        /// This list is empty, whereas ReceiverOfGoodsRegion names five document types.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
        };
    }
}

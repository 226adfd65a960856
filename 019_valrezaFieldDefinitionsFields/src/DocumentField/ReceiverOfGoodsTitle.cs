/*
 * Supplies fixed metadata for the title field of the goods-receiver group as FieldDefinition
 * overrides, matching its siblings apart from InternalName and Order.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ReceiverOfGoodsTitle : FieldDefinition
    {
        public override MainCategory MainCategory => valreza.FieldDefinitions.MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Warenempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverOfGoodsTitle";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 5 sits between ReceiverOfGoodsSalutation at 4 and ReceiverOfGoodsFirstName at 6.
        /// </summary>
        public override int Order => 5;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;

        /// <summary>
        /// This holds one Receiver entry, built as a new list each time the property is read.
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

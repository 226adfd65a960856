/*
 * Supplies fixed metadata for the first-name field of the goods-receiver group as FieldDefinition
 * overrides that differ from the sibling classes only in InternalName and Order.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ReceiverOfGoodsFirstName : FieldDefinition
    {
        public override MainCategory MainCategory => valreza.FieldDefinitions.MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Warenempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverOfGoodsFirstName";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 6 comes after ReceiverOfGoodsTitle at 5 and before ReceiverOfGoodsSurname at 7, so
        /// the name parts follow salutation and title.
        /// </summary>
        public override int Order => 6;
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
        /// The eight table line types pair a block headline with its data line for each of four
        /// document kinds.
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

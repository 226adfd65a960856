/*
 * Supplies fixed metadata for the postal-code field of the goods-receiver address group as
 * FieldDefinition overrides, identical to its siblings except for InternalName and Order.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ReceiverOfGoodsZip : FieldDefinition
    {
        public override MainCategory MainCategory => valreza.FieldDefinitions.MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Warenempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverOfGoodsZip";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 9 comes between ReceiverOfGoodsStreet at 8 and ReceiverOfGoodsCity at 10.
        /// </summary>
        public override int Order => 9;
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
        /// It lists the same eight table line types as the other goods-receiver classes, as four
        /// headline/data pairs.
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

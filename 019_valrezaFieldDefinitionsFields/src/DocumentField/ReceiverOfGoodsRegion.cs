/*
 * Supplies fixed metadata for the goods-receiver region field as FieldDefinition overrides. Unlike
 * its ReceiverOfGoods siblings, it uses its own FieldCategory text, sets Trainable and
 * CanBeMandatory to true, lists six When rules, and names five document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ReceiverOfGoodsRegion : FieldDefinition
    {
        public override MainCategory MainCategory => valreza.FieldDefinitions.MainCategory.DocumentField;
        /// <summary>
        /// This category text differs from the other ReceiverOfGoods classes, so Order 3 here does
        /// not collide with ReceiverOfGoodsDepartment.
        /// </summary>
        public override string FieldCategory => "Adressatenregion";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverOfGoodsRegion";
        public override bool Configurable => false;
        /// <summary>
        /// Trainable and CanBeMandatory are true here, while every other class in this document
        /// returns false for both.
        /// </summary>
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        public override int Order => 3;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;

        /// <summary>
        /// Six rules, from Sender through Distribution, instead of the single Receiver rule used by
        /// the sibling classes.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Sender, BusinessRule.Receiver, BusinessRule.DocumentCategorization, BusinessRule.FormalCheck, BusinessRule.Accounting, BusinessRule.Distribution
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceBlockHeadline, TableLineType.InvoiceData, TableLineType.DeliveryNoteBlockHeadline, TableLineType.DeliveryNoteData, TableLineType.OrderBlockHeadline, TableLineType.OrderData, TableLineType.OrderConfirmationBlockHeadline, TableLineType.OrderConfirmationData
        };

        /// <summary>
        /// These are the only non-empty Doctypes among the classes in this document, with five
        /// entries built fresh on each read.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein"
        };
    }
}

/*
 * Defines constant metadata that is broader than the other goods-sender definitions. It uses its
 * own FieldCategory string, is trainable and can be mandatory, lists six when-rules and eight
 * table line types, and limits Doctypes to five names. The overrides appear in a different order
 * from the sibling files, but they cover the same set of members.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class SenderOfGoodsRegion : FieldDefinition
    {
        public override bool IsClassificationField => true;

        public override bool IsHeadDataField => false;

        /// <summary>
        /// The value 2 also appears on SenderOfGoodsCompany and SenderNumber, but each of those
        /// uses a different FieldCategory string.
        /// </summary>
        public override int Order => 2;

        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Adressatenregion";

        public override bool Completable => true;

        public override string InternalName => "SenderOfGoodsRegion";

        public override bool Configurable => false;

        /// <summary>
        /// This is the only definition shown here that returns true for Trainable.
        /// </summary>
        public override bool Trainable => true;

        public override bool CanBeMandatory => true;

        public override string TaskCategory => "Global";

        /// <summary>
        /// Six when-rules, running from Sender through Distribution. A new list is built on each
        /// read, so callers cannot add or remove rules through it.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Sender,
            BusinessRule.Receiver,
            BusinessRule.DocumentCategorization,
            BusinessRule.FormalCheck,
            BusinessRule.Accounting,
            BusinessRule.Distribution
        };
        
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
        };

        /// <summary>
        /// Four headline-and-data pairs are listed, covering invoice, delivery note, order and
        /// order confirmation lines.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceBlockHeadline, TableLineType.InvoiceData,
            TableLineType.DeliveryNoteBlockHeadline, TableLineType.DeliveryNoteData,
            TableLineType.OrderBlockHeadline, TableLineType.OrderData,
            TableLineType.OrderConfirmationBlockHeadline, TableLineType.OrderConfirmationData
        };

        /// <summary>
        /// The five names are a subset of SenderNumber's doctype list. The trailing comma after
        /// "Lieferschein" is valid in a C# collection initializer and adds no extra entry.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung",
            "Lieferschein",
        };
    }
}

/*
 * Declares the goods-sender street as a fixed FieldDefinition: a classification field, not head
 * data, that can be completed but not configured, trained or made mandatory, tied to the Sender
 * business rule for when-rules and to invoice block headlines.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class SenderOfGoodsStreet : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Warenabsender)";
        public override string TaskCategory => "Global";
        public override string InternalName => "SenderOfGoodsStreet";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 8 places it between SenderOfGoodsSurname (7) and SenderOfGoodsZip (9), which share
        /// this FieldCategory.
        /// </summary>
        public override int Order => 8;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>{BusinessRule.Sender};
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>{TableLineType.InvoiceBlockHeadline};
        public override IList<string> Doctypes => new List<string>();
    }
}

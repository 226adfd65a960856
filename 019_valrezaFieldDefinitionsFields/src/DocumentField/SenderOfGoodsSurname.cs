/*
 * Declares the goods-sender surname as a fixed FieldDefinition: a completable classification
 * field, not head data, that is not configurable, trainable or mandatory-capable, linked to the
 * Sender business rule for when-rules and to invoice block headlines.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class SenderOfGoodsSurname : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Warenabsender)";
        public override string TaskCategory => "Global";
        public override string InternalName => "SenderOfGoodsSurname";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 7 follows SenderOfGoodsTitle (5) and precedes SenderOfGoodsStreet (8) in the same
        /// FieldCategory; no goods-sender field here uses 6.
        /// </summary>
        public override int Order => 7;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>{BusinessRule.Sender};
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>{TableLineType.InvoiceBlockHeadline};
        public override IList<string> Doctypes => new List<string>();
    }
}

/*
 * Declares the goods-sender postal code as a fixed FieldDefinition: a completable classification
 * field, not head data, that is not configurable, trainable or mandatory-capable, tied to the
 * Sender business rule for when-rules and to invoice block headlines.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class SenderOfGoodsZip : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Warenabsender)";
        public override string TaskCategory => "Global";
        public override string InternalName => "SenderOfGoodsZip";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 9 is the highest among the goods-sender fields; SenderPhoneDocument also uses 9
        /// but sits in the document-sender category.
        /// </summary>
        public override int Order => 9;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>{BusinessRule.Sender};
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>{TableLineType.InvoiceBlockHeadline};
        public override IList<string> Doctypes => new List<string>();
    }
}

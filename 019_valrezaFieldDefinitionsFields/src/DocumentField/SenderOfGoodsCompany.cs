/*
 * Declares constant FieldDefinition metadata for the field named SenderOfGoodsCompany. It shares
 * the goods-sender FieldCategory string, the Sender when-rule and the InvoiceBlockHeadline table
 * line type with its siblings.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class SenderOfGoodsCompany : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Adressdatenermittlung (Warenabsender)";

        public override string TaskCategory => "Global";

        public override string InternalName => "SenderOfGoodsCompany";
        
        public override bool Configurable => false;

        public override bool Trainable => false; 

        public override bool Completable => true; 

        public override bool CanBeMandatory => false;

        /// <summary>
        /// 2 follows SenderOfGoodsDescription at 1 and precedes SenderOfGoodsDepartment at 3.
        /// </summary>
        public override int Order => 2;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => true;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Sender
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
        };

        /// <summary>
        /// Each read returns a new list holding only InvoiceBlockHeadline, so a caller's edits to
        /// it are not kept.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceBlockHeadline
        };

        public override IList<string> Doctypes => new List<string>
        {
        };
    }
}

/*
 * Supplies constant metadata for the field named SenderOfGoodsSalutation through FieldDefinition
 * overrides. It shares the goods-sender FieldCategory string, the Sender when-rule and the
 * InvoiceBlockHeadline table line type with its siblings.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class SenderOfGoodsSalutation : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Adressdatenermittlung (Warenabsender)";

        public override string TaskCategory => "Global";

        public override string InternalName => "SenderOfGoodsSalutation";
        
        public override bool Configurable => false;

        public override bool Trainable => false; 

        public override bool Completable => true; 

        public override bool CanBeMandatory => false;

        /// <summary>
        /// 4 follows SenderOfGoodsDepartment at 3 and comes before SenderOfGoodsFirstName at 6.
        /// </summary>
        public override int Order => 4;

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
        /// A one-item list allocated on each read, so any changes a caller makes to it are
        /// discarded.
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

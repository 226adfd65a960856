/*
 * Gives constant FieldDefinition metadata for the field named SenderOfGoodsDescription. It has the
 * same flags, when-rule and table line type as the other goods-sender definitions.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class SenderOfGoodsDescription : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Adressdatenermittlung (Warenabsender)";

        public override string TaskCategory => "Global";

        public override string InternalName => "SenderOfGoodsDescription";
        
        public override bool Configurable => false;

        public override bool Trainable => false; 

        public override bool Completable => true; 

        public override bool CanBeMandatory => false;

        /// <summary>
        /// 1 is the lowest Order among the definitions sharing the goods-sender FieldCategory
        /// string.
        /// </summary>
        public override int Order => 1;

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
        /// InvoiceBlockHeadline is the only entry, and a new list is created on each access.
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

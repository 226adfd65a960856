/*
 * Provides constant metadata for the field named SenderOfGoodsCountry through FieldDefinition
 * overrides. It is not configurable, not trainable, completable, never mandatory, and uses
 * InvoiceBlockHeadline as its only table line type.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class SenderOfGoodsCountry : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Adressdatenermittlung (Warenabsender)";

        public override string TaskCategory => "Global";

        public override string InternalName => "SenderOfGoodsCountry";
        
        public override bool Configurable => false;

        public override bool Trainable => false; 

        public override bool Completable => true; 

        public override bool CanBeMandatory => false;

        /// <summary>
        /// 11 is the highest Order among the definitions using the goods-sender FieldCategory
        /// string, one above SenderOfGoodsCity at 10.
        /// </summary>
        public override int Order => 11;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => true;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Sender
        };

        /// <summary>
        /// No then-rules are listed. Doctypes below is also an empty, non-null list.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceBlockHeadline
        };

        public override IList<string> Doctypes => new List<string>
        {
        };
    }
}

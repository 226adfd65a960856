/*
 * Supplies fixed metadata for the field named SenderOfGoodsCity in the goods-sender address
 * category. Unlike the document-sender definitions, it lists one table line type,
 * InvoiceBlockHeadline.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class SenderOfGoodsCity : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Adressdatenermittlung (Warenabsender)";

        public override string TaskCategory => "Global";

        public override string InternalName => "SenderOfGoodsCity";
        
        public override bool Configurable => false;

        public override bool Trainable => false; 

        public override bool Completable => true; 

        public override bool CanBeMandatory => false;

        /// <summary>
        /// Within this category the Orders are Description 1, Company 2, Department 3, Salutation
        /// 4, FirstName 6, City 10 and Country 11.
        /// </summary>
        public override int Order => 10;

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
        /// A single-item list, newly allocated on each access.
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

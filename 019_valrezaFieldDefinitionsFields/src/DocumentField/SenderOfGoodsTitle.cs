/*
 * Declares the goods-sender title as a fixed FieldDefinition: a completable classification field
 * that is not configurable, trainable or mandatory-capable, linked to the Sender rule for
 * when-rules and to invoice block headlines.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class SenderOfGoodsTitle : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Warenabsender)";
        public override string TaskCategory => "Global";
        public override string InternalName => "SenderOfGoodsTitle";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 5 is the lowest of the goods-sender fields here: Title 5, Surname 7, Street 8, Zip
        /// 9.
        /// </summary>
        public override int Order => 5;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        /// <summary>
        /// Each list property builds a new list on every read, so a caller that changes the
        /// returned list alters only its own copy.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>{BusinessRule.Sender};
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>{TableLineType.InvoiceBlockHeadline};
        public override IList<string> Doctypes => new List<string>();
    }
}

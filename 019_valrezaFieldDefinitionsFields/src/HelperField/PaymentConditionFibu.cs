/*
 * Declares the payment-terms helper field "PaymentConditionFibu" as head data in the "Global" task
 * category. Of Configurable, Trainable, Completable and CanBeMandatory, only Configurable is true,
 * and it takes part in no when-rule or then-rule business rule.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class PaymentConditionFibu : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;

        public override string FieldCategory => "Zahlungskonditionen";

        public override string TaskCategory => "Global";

        public override string InternalName => "PaymentConditionFibu";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        /// <summary>
        /// Both rule lists are empty, unlike the formal-check helpers that name FormalCheck, and
        /// each read returns a new list instance.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            
        };

        public override IList<string> Doctypes => new List<string>
        {
            
        };
    }
}

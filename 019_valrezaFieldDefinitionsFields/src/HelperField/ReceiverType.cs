/*
 * Declares the "ReceiverType" helper field as a classification field in the "Global" task
 * category. Every other flag is false, so it is neither configurable nor head data, and all four
 * lists it returns are empty.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class ReceiverType : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;

        public override string FieldCategory => "";

        public override string TaskCategory => "Global";

        public override string InternalName => "ReceiverType";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        /// <summary>
        /// At int.MaxValue it ranks after the sender-address fields, which use Order values 1, 2, 4
        /// and 5.
        /// </summary>
        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => true;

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

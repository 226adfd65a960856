/*
 * Declares the helper field "13b" as a fixed formal-check entry. Every flag is a constant false
 * except IsHeadDataField. FormalCheck is its single when-rule business rule, and it lists no
 * then-rules, table line types or document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class Paragraph13bResult : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;

        public override string FieldCategory => "Formale Prüfregeln (Detailprüfungen)?";

        public override string TaskCategory => "Buchen";

        public override string InternalName => "13b";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        /// <summary>
        /// int.MaxValue is the largest int, so an ascending sort by Order puts this field after any
        /// field with a smaller value, such as SenderName at 1.
        /// </summary>
        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FormalCheck };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            
        };

        public override IList<string> Doctypes => new List<string>
        {
            
        };
    }
}

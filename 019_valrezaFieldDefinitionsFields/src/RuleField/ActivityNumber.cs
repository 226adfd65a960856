/*
 * Declares the rule-field metadata for ActivityNumber by overriding every FieldDefinition member
 * with a constant, so it has no state and needs no setup. It is configurable, trainable,
 * completable and can be mandatory. Only Distribution then-rules set it.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class ActivityNumber : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Verteilen (Wenn-Dann-Regeln: Verteilung)";

        public override string TaskCategory => "Global";

        public override string InternalName => "ActivityNumber";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        public override int Order => 19;

        /// <summary>
        /// Head-data flag is true here. This and Order 19 versus 20 are the only differences from
        /// ActivityTitle.
        /// </summary>
        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        /// <summary>
        /// The list is empty, so no business rule can test this field in a when-rule. Each read
        /// returns a newly built list.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
            BusinessRule.Distribution
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceData
        };

        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift"
        };
    }
}

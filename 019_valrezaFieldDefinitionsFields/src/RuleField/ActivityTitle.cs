/*
 * Declares ActivityTitle as a rule field that only Distribution then-rules set. Every member is a
 * constant override with no state behind it. Its settings match ActivityNumber apart from Order
 * and the head-data flag.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class ActivityTitle : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Verteilen (Wenn-Dann-Regeln: Verteilung)";

        public override string TaskCategory => "Global";

        public override string InternalName => "ActivityTitle";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        public override int Order => 20;

        /// <summary>
        /// False here, so the field is not marked as head data even though its only table line type
        /// is InvoiceData.
        /// </summary>
        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
            BusinessRule.Distribution
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceData
        };

        /// <summary>
        /// The property is expression-bodied, so each read builds a new four-entry list. Changing a
        /// returned list does not alter the definition.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift"
        };
    }
}

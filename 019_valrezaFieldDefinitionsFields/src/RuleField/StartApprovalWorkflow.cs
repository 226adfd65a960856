/*
 * Declares a rule field as a set of constant overrides with no state; every list property returns
 * a new list on each read.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class StartApprovalWorkflow : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Verteilen (Wenn-Dann-Regeln: Verteilung)";

        public override string TaskCategory => "Global";

        public override string InternalName => "StartApprovalWorkflow";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Fixed at 20, higher than the 2 of SubDoctype and the 7 to 10 of the TaxRateKey fields,
        /// so an ascending sort on Order lists it after them.
        /// </summary>
        public override int Order => 20;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>()
        {
        };

        /// <summary>
        /// Only BusinessRule.Distribution is listed here, while the when-rule list above stays
        /// empty but not null.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>()
        {
            BusinessRule.Distribution,
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };

        public override IList<string> Doctypes => new List<string>()
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift",
        };
    }
}

/*
 * Declares a rule field through constant overrides with no state of its own. Configurable,
 * Trainable, Completable, CanBeMandatory and IsClassificationField all return false, and
 * BusinessRule.FormalCheck is its single when-rule.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class TAX_LAW_INVOICEDATE_OK : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Formale Prüfregeln (Detailprüfungen)";

        public override string TaskCategory => "Formal freigeben oder ablehnen";

        public override string InternalName => "TAX_LAW_INVOICEDATE_OK";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        /// <summary>
        /// int.MaxValue is the top int value, so an ascending sort on Order puts this field after
        /// any with a lower number; ties among fields sharing this value fall to the sort's own
        /// ordering.
        /// </summary>
        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>()
        {
            BusinessRule.FormalCheck,
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };

        public override IList<string> Doctypes => new List<string>()
        {
            "Rechnung","Teilrechnung",
            "Schlussrechnung",
        };
    }
}

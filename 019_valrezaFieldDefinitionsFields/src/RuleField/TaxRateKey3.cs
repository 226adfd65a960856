/*
 * Declares a rule field by constant overrides with no state; apart from InternalName and Order it
 * returns the same values as TaxRateKey1 and TaxRateKey2.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class TaxRateKey3 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Buchen (Wenn-Dann-Regeln: Kontierung)";

        public override string TaskCategory => "Buchen";

        public override string InternalName => "TaxRateKey3";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 9 follows TaxRateKey2 at 8 and precedes TaxRateKey at 10.
        /// </summary>
        public override int Order => 9;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>()
        {
        };

        /// <summary>
        /// Lists BusinessRule.Accounting as the sole then-rule; IsHeadDataField above is true while
        /// the unnumbered TaxRateKey returns false.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>()
        {
            BusinessRule.Accounting,
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };

        /// <summary>
        /// Four literal document type strings; unlike TaxRateKey this list is not empty.
        /// </summary>
        public override IList<string> Doctypes => new List<string>()
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift",
        };
    }
}

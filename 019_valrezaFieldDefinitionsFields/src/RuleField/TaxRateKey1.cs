/*
 * Declares a rule field through constant overrides and holds no state. It differs from TaxRateKey2
 * and TaxRateKey3 only in InternalName and Order.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class TaxRateKey1 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Buchen (Wenn-Dann-Regeln: Kontierung)";

        public override string TaskCategory => "Buchen";

        public override string InternalName => "TaxRateKey1";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 7 is the lowest of the TaxRateKey fields, followed by 8, 9 and 10 for TaxRateKey2,
        /// TaxRateKey3 and TaxRateKey; reusing one of these numbers would leave the tie to the
        /// sort.
        /// </summary>
        public override int Order => 7;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>()
        {
        };

        /// <summary>
        /// Accounting is the only then-rule; the when-rule list above is empty, not null.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>()
        {
            BusinessRule.Accounting,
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

/*
 * Declares PayLock as a configurable head field for the posting task that can be made mandatory.
 * Distribution rules can test it and accounting rules set it, and it is limited to the three
 * invoice document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class PayLock : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Buchen (Wenn-Dann-Regeln: Kontierung)";
        public override string TaskCategory => "Buchen";
        public override string InternalName => "PayLock";
        public override bool Configurable => true;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 13 places this field between PaymentType at 12 and PostingText at 14.
        /// </summary>
        public override int Order => 13;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() {
            BusinessRule.Distribution
        };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() {
            BusinessRule.Accounting,
        };
        /// <summary>
        /// The list is empty because this is a head-only field with no table line types.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };
        /// <summary>
        /// These are the same three names as PaymentType. Both lack Gutschrift, which
        /// PostingAccount includes.
        /// </summary>
        public override IList<string> Doctypes => new List<string>()
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
        };
    }
}

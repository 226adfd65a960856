/*
 * Declares PaymentType with the same flags, rule bindings, empty line list and document types as
 * PayLock; only the name and Order differ.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class PaymentType : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Buchen (Wenn-Dann-Regeln: Kontierung)";
        public override string TaskCategory => "Buchen";
        public override string InternalName => "PaymentType";
        public override bool Configurable => true;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 12 comes one place before PayLock and after PaymentConditionDocument at 11.
        /// </summary>
        public override int Order => 12;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() {
            BusinessRule.Distribution
        };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() {
            BusinessRule.Accounting,
        };
        /// <summary>
        /// The list is empty, so no table line carries this field.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };
        /// <summary>
        /// The names match PayLock's list, but each class builds its own list, so editing one does
        /// not change the other.
        /// </summary>
        public override IList<string> Doctypes => new List<string>()
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
        };
    }
}

/*
 * Declares BankDataCheckText as a formal-check field that takes part in no business rule. Both
 * rule lists and the table line types are empty, and every capability flag is false.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class BankDataCheckText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Formal freigeben oder ablehnen (Wenn-Dann-Regeln: Formale Prüfung)";

        public override string TaskCategory => "Global";

        public override string InternalName => "BankDataCheckText";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        /// <summary>
        /// int.MaxValue, the same as ArticleCheckText and ContactAtReceiver.
        /// </summary>
        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        /// <summary>
        /// "Rechnung" is the only document type, and this is the only non-empty list the field
        /// returns.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung"
        };
    }
}

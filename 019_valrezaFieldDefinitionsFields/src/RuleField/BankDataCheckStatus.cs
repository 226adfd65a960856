/*
 * Declares BankDataCheckStatus as a formal-check rule field. Distribution when-rules can test it
 * and FormalCheck then-rules set it. Its TaskCategory is "Global" rather than a task-specific
 * name.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class BankDataCheckStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Formal freigeben oder ablehnen (Wenn-Dann-Regeln: Formale Prüfung)";

        public override string TaskCategory => "Global";

        public override string InternalName => "BankDataCheckStatus";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 2, the same value as ArticleCheckStatus.
        /// </summary>
        public override int Order => 2;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>()
        {
            BusinessRule.Distribution
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
            BusinessRule.FormalCheck
        };

        /// <summary>
        /// Empty list: no table line type is associated with this field.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        /// <summary>
        /// Three document types. "Gutschrift" is not included, unlike the Activity and Cost fields.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung"
        };
    }
}

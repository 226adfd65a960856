/*
 * Declares "SenderCheckedIbanChars" as a head-data helper field of the formal detail-check
 * category for the task "Formal freigeben oder ablehnen". FormalCheck is its only when-rule
 * business rule, and it has no then-rules, table line types or document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class SenderCheckedIbanChars : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;

        public override string FieldCategory => "Formale Prüfregeln (Detailprüfungen)";

        public override string TaskCategory => "Formal freigeben oder ablehnen";

        public override string InternalName => "SenderCheckedIbanChars";

        /// <summary>
        /// All four capability flags are false, so the field can be neither configured, trained or
        /// completed nor marked mandatory.
        /// </summary>
        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        /// <summary>
        /// Each read yields a new one-element list holding FormalCheck.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FormalCheck };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            
        };

        public override IList<string> Doctypes => new List<string>
        {
            
        };
    }
}

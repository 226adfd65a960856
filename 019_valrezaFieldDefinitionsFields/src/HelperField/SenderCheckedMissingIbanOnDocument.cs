/*
 * Declares "SenderCheckedMissingIbanOnDocument", a formal-check head-data field. It shares every
 * value with SenderCheckedIbanChars and SenderCheckedWrongIbanInDatabase except its class and
 * internal name.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class SenderCheckedMissingIbanOnDocument : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;

        public override string FieldCategory => "Formale Prüfregeln (Detailprüfungen)";

        public override string TaskCategory => "Formal freigeben oder ablehnen";

        public override string InternalName => "SenderCheckedMissingIbanOnDocument";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        /// <summary>
        /// Order int.MaxValue puts it after any field with a smaller Order, and the three
        /// SenderChecked fields tie on this value.
        /// </summary>
        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        /// <summary>
        /// FormalCheck is the single when-rule entry; the then-rule, table line type and document
        /// type lists are all empty.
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

/*
 * Declares the text companion of SenderBankDataFromDbFoundOnDocument as constant FieldDefinition
 * overrides. Every flag is false, and the field is tied only to when-parts of the formal check
 * rule for "Rechnung" documents.
 */
namespace valreza.FieldDefinitions.Fields.RuleField
{
    using System.Collections.Generic;

    public class SenderBankDataFromDbFoundOnDocument_TEXT : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Formale Prüfregeln (Detailprüfungen)";

        public override string TaskCategory => "Formal freigeben oder ablehnen";

        /// <summary>
        /// This differs from the base field's InternalName only by the _TEXT suffix.
        /// </summary>
        public override string InternalName => "SenderBankDataFromDbFoundOnDocument_TEXT";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        /// <summary>
        /// This is false, while the base field returns true; Completable is the only other flag
        /// that differs between the two.
        /// </summary>
        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.FormalCheck };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };

        public override IList<string> Doctypes => new List<string> { "Rechnung" };
    }
}

/*
 * Declares a rule field through constant FieldDefinition overrides. Every flag it sets is false,
 * and both business-rule lists and the document-type list are empty, so its only ties are its two
 * categories and one table line type.
 */
namespace valreza.FieldDefinitions.Fields.RuleField
{
    using System.Collections.Generic;

    public class PostingVat : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Beträge (Steuerrelevant)";

        public override string TaskCategory => "Global";

        public override string InternalName => "PostingVat";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };

        /// <summary>
        /// This holds the single table line type and is the only non-empty list in this class; each
        /// read returns a new list, so edits to a returned list are not kept.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.AccountingData };

        public override IList<string> Doctypes => new List<string> { };
    }
}

/*
 * Declares PostingNet, the net twin of PostingGross. It has the same flags, category and single
 * accounting table line type, with no rule bindings and no document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class PostingNet : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Beträge (Steuerrelevant)";
        public override string TaskCategory => "Global";
        public override string InternalName => "PostingNet";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// int.MaxValue combined with all capability flags set to false, as for PostingGross.
        /// </summary>
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        /// <summary>
        /// Both rule lists are empty, so no rule tests or sets this field.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };
        /// <summary>
        /// If the accounting line scope changes, keep this list in step with PostingGross.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>()
        {
            TableLineType.AccountingData,
        };
        public override IList<string> Doctypes => new List<string>() { };
    }
}

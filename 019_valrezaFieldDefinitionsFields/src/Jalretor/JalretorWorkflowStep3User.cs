/*
 * A fixed Jalretor field for the "Verteilen" task whose four capability flags are all false. Its
 * when-rules list holds only Distribution. It lists no then-rules, table line types or document
 * types. It matches the step 1 and step 2 fields in every member except InternalName.
 */
namespace valreza.FieldDefinitions.Fields.Jalretor
{
    using System.Collections.Generic;

    public class JalretorWorkflowStep3User : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.Jalretor;

        public override string FieldCategory => "Verteilen (Wenn-Dann-Regeln: Verteilung)";
        public override string TaskCategory => "Verteilen";

        public override string InternalName => "JalretorWorkflowStep3User";

        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;

        /// <summary>
        /// int.MaxValue, shared with every Jalretor definition shown.
        /// </summary>
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// A fresh one-entry list on each access; the then-rule list stays empty.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>{ BusinessRule.Distribution };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        /// <summary>
        /// Empty, not null, like the step 1 and step 2 fields' lists.
        /// </summary>
        public override IList<string> Doctypes => new List<string>();
    }
}

/*
 * A fixed Jalretor field for the "Verteilen" task with every capability flag false. Its only
 * listed business rule is Distribution, in the when-rules list. It names no table line types and
 * no document types. JalretorWorkflowStep2User and JalretorWorkflowStep3User differ from it only
 * in InternalName.
 */
namespace valreza.FieldDefinitions.Fields.Jalretor
{
    using System.Collections.Generic;

    public class JalretorWorkflowStep1User : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.Jalretor;

        public override string FieldCategory => "Verteilen (Wenn-Dann-Regeln: Verteilung)";
        public override string TaskCategory => "Verteilen";

        public override string InternalName => "JalretorWorkflowStep1User";

        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;

        /// <summary>
        /// int.MaxValue, the largest int, so any arithmetic adding to it overflows.
        /// </summary>
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// A single-entry list created on each read; editing it does not change later reads.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>{ BusinessRule.Distribution };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        /// <summary>
        /// Both lists are empty, non-null lists.
        /// </summary>
        public override IList<string> Doctypes => new List<string>();
    }
}

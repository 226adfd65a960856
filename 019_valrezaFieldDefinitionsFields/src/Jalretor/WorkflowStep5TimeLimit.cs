/*
 * Declares WorkflowStep5TimeLimit as the last workflow-step field shown, with the same
 * distribution head-data settings and empty lists as the other workflow-step fields.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.Jalretor
{
    public class WorkflowStep5TimeLimit : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.Jalretor;
        public override string FieldCategory => "Verteilen (Wenn-Dann-Regeln: Verteilung)";
        public override string TaskCategory => "Verteilen";
        /// <summary>
        /// InternalName is the only value that tells this field apart from WorkflowStep5IsFinished;
        /// every other override is the same.
        /// </summary>
        public override string InternalName => "WorkflowStep5TimeLimit";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        public override IList<string> Doctypes => new List<string>();
    }
}

/*
 * Declares a configurable, completable rule-field definition that can be mandatory and has the
 * highest Order among the workflow step fields shown. Like WorkflowStep5State, it lists
 * Distribution only for then-rules, and it covers InvoiceData and AccountingData lines and
 * thirteen document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class WorkflowStep5Comment : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Verteilen (Wenn-Dann-Regeln: Verteilung)";
        public override string TaskCategory => "Verteilen";
        public override string InternalName => "WorkflowStep5Comment";
        public override bool Configurable => true;
        /// <summary>
        /// Trainable is false here, as for every other step field shown.
        /// </summary>
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// 15 follows WorkflowStep5User's 13 and WorkflowStep5State's 14, so by ascending Order the
        /// step-5 fields run User, State, Comment.
        /// </summary>
        public override int Order => 15;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// The when-rule list is empty, so Distribution references this field only through the
        /// then-rule list.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        /// <summary>
        /// A one-entry list is built anew on each read, so a caller's change to it is not kept.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
            BusinessRule.Distribution
        };
        /// <summary>
        /// InvoiceData and AccountingData match every other workflow step field shown. A new list
        /// is returned per read.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceData,
            TableLineType.AccountingData
        };

        /// <summary>
        /// The thirteen document types are identical to WorkflowStep5State's and
        /// WorkflowStep5User's. Each read allocates its own copy.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift",
            "Bestellung",
            "Auftragsbestätigung",
            "Lieferschein",
            "Mahnung",
            "Zahlungsavis",
            "Lastschriftavis",
            "Kontoauszug",
            "Beleganhang",
            "Sonstige"
        };
    }
}

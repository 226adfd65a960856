/*
 * Declares a configurable, completable rule-field definition for head data that can be made
 * mandatory. It lists Distribution for then-rules only and covers InvoiceData and AccountingData
 * table lines across thirteen document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class WorkflowStep5State : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Verteilen (Wenn-Dann-Regeln: Verteilung)";
        public override string TaskCategory => "Verteilen";
        public override string InternalName => "WorkflowStep5State";
        public override bool Configurable => true;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 14 sits between WorkflowStep5User (13) and WorkflowStep5Comment (15).
        /// </summary>
        public override int Order => 14;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// The when-rule list is empty, as in WorkflowStep4State and WorkflowStep5Comment. The User
        /// step fields list Distribution here instead.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
            BusinessRule.Distribution
        };
        /// <summary>
        /// A fresh two-entry list is returned per read, so edits by a caller stay local to its
        /// copy.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceData,
            TableLineType.AccountingData
        };

        /// <summary>
        /// The thirteen document types are the same as in every workflow step field shown, rebuilt
        /// on each read.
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

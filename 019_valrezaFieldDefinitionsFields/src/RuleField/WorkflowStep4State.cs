/*
 * Declares a configurable, completable rule-field definition for head data that can be made
 * mandatory. It lists Distribution only for then-rules and applies to InvoiceData and
 * AccountingData table lines and to thirteen document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class WorkflowStep4State : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Verteilen (Wenn-Dann-Regeln: Verteilung)";
        public override string TaskCategory => "Verteilen";
        public override string InternalName => "WorkflowStep4State";
        public override bool Configurable => true;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 11 places this definition between WorkflowStep4User (10) and WorkflowStep5User
        /// (13) among the rule fields shown.
        /// </summary>
        public override int Order => 11;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// The when-rule list is empty, so unlike WorkflowStep4User this field appears for
        /// Distribution in then-rules only.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
            BusinessRule.Distribution
        };
        /// <summary>
        /// Each read returns a new two-entry list. InvoiceData and AccountingData are the same pair
        /// used by every workflow step field shown.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceData,
            TableLineType.AccountingData
        };

        /// <summary>
        /// The thirteen document types match those of the other workflow step fields. A new list is
        /// built on every read.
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

/*
 * Declares a configurable, completable rule-field definition that can be mandatory and lists
 * Distribution for both when-rules and then-rules. It covers InvoiceData and AccountingData table
 * lines and thirteen document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class WorkflowStep4User : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Verteilen (Wenn-Dann-Regeln: Verteilung)";
        public override string TaskCategory => "Verteilen";
        public override string InternalName => "WorkflowStep4User";
        public override bool Configurable => true;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 10 is the lowest among the workflow step fields shown, one below
        /// WorkflowStep4State's 11.
        /// </summary>
        public override int Order => 10;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// Distribution appears in both the when-rule and then-rule lists, as in WorkflowStep5User.
        /// The State and Comment step fields list it for then-rules only.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Distribution
        };

        /// <summary>
        /// This list is separate from the when-rule list and built anew per read, so changing
        /// either returned list leaves the other untouched.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
            BusinessRule.Distribution
        };

        /// <summary>
        /// The table line types are InvoiceData and AccountingData, in a new two-entry list on each
        /// read.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceData,
            TableLineType.AccountingData
        };

        /// <summary>
        /// The same thirteen document types as the other workflow step fields, returned as a fresh
        /// list on every read.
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

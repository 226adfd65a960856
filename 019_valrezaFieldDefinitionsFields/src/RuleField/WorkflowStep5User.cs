/*
 * Declares a configurable, completable rule-field definition that can be mandatory and lists
 * Distribution for both when-rules and then-rules. It applies to InvoiceData and AccountingData
 * table lines and to thirteen document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class WorkflowStep5User : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Verteilen (Wenn-Dann-Regeln: Verteilung)";
        public override string TaskCategory => "Verteilen";
        public override string InternalName => "WorkflowStep5User";
        public override bool Configurable => true;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 13 is the first of the step-5 fields, ahead of WorkflowStep5State (14) and
        /// WorkflowStep5Comment (15), and three above WorkflowStep4User's 10.
        /// </summary>
        public override int Order => 13;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// Distribution appears here and in the then-rule list, matching WorkflowStep4User. The two
        /// lists are separate objects, each built per read.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Distribution
        };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
            BusinessRule.Distribution
        };
        /// <summary>
        /// InvoiceData and AccountingData are returned in a new list on every read.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceData,
            TableLineType.AccountingData
        };

        /// <summary>
        /// These are the same thirteen document types as the other workflow step fields. Each read
        /// yields an independent list.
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

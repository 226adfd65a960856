/*
 * Declares JobNumberCheckStatus, the configurable status half of a job-number check pair whose
 * companion JobNumberCheckText carries the text. Distribution rules can test it, factual-check
 * rules set it, and it is limited to invoices and order confirmations.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class JobNumberCheckStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachlich freigeben oder ablehnen (Wenn-Dann-Regeln: Sachliche Prüfung)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "JobNumberCheckStatus";
        public override bool Configurable => true;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 3 places this field after the two fields at 1 and before OrderCheckStatus at 4
        /// among the fields shown.
        /// </summary>
        public override int Order => 3;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        /// <summary>
        /// The field is listed on both sides with different rules: Distribution rules can read it
        /// and FactualCheck rules can write it.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() {
            BusinessRule.Distribution,
        };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() {
            BusinessRule.FactualCheck,
        };
        /// <summary>
        /// There are three table line types here, against two on JobNumberCheckText, which lacks
        /// OrderConfirmationData.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() {
            TableLineType.InvoiceData,
            TableLineType.OrderConfirmationData,
            TableLineType.AccountingData,
        };
        public override IList<string> Doctypes => new List<string>()
        {
            "Rechnung",
            "Auftragsbestätigung"
        };
    }
}

/*
 * Declares JobNumberCheckText as the non-configurable text counterpart of JobNumberCheckStatus,
 * with the same task category and document types. Only factual-check rules write it, and no rule
 * uses it as a condition.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class JobNumberCheckText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachlich freigeben oder ablehnen (Wenn-Dann-Regeln: Sachliche Prüfung)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "JobNumberCheckText";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// int.MaxValue combined with the four false flags above matches every non-configurable
        /// field in this document.
        /// </summary>
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        /// <summary>
        /// The when-list is empty, so unlike the status field, the text cannot appear in a
        /// Distribution condition.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() {
            BusinessRule.FactualCheck,
        };
        /// <summary>
        /// There are two table line types here, while JobNumberCheckStatus also lists
        /// OrderConfirmationData.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() {
            TableLineType.InvoiceData,
            TableLineType.AccountingData,
        };
        public override IList<string> Doctypes => new List<string>()
        {
            "Rechnung",
            "Auftragsbestätigung"
        };
    }
}

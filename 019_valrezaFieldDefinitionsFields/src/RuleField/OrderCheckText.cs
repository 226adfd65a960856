/*
 * Declares OrderCheckText as the fixed text companion of OrderCheckStatus. Only factual-check
 * rules write it, and no rule tests it as a condition.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class OrderCheckText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachlich freigeben oder ablehnen (Wenn-Dann-Regeln: Sachliche Prüfung)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "OrderCheckText";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// int.MaxValue combined with all four capability flags set to false, as for the other
        /// non-configurable fields here.
        /// </summary>
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        /// <summary>
        /// The when-list is empty, so unlike OrderCheckStatus, this field cannot appear in a
        /// Distribution condition.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() {
            BusinessRule.FactualCheck,
        };
        /// <summary>
        /// These match OrderCheckStatus's four table line types. In the job-number pair, by
        /// contrast, the text field has one fewer type than the status field.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() {
            TableLineType.InvoiceData,
            TableLineType.DeliveryNoteData,
            TableLineType.OrderConfirmationData,
            TableLineType.AccountingData,
        };
        public override IList<string> Doctypes => new List<string>()
        {
            "Rechnung",
            "Auftragsbestätigung",
            "Lieferschein"
        };
    }
}

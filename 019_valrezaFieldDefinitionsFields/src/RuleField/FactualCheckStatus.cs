/*
 * Supplies constant metadata for the general factual-check status field. Unlike the order-row
 * fields, it is configurable, completable and may be made mandatory. It is listed for Distribution
 * when-rules and FactualCheck then-rules.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachlich freigeben oder ablehnen (Wenn-Dann-Regeln: Sachliche Prüfung)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckStatus";
        public override bool Configurable => true;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 1 also appears on the first order-row field; the two carry different FieldCategory
        /// values.
        /// </summary>
        public override int Order => 1;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.Distribution };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { BusinessRule.FactualCheck };
        /// <summary>
        /// Adds AccountingData to the three table line types of the order-row fields, and the
        /// doctype list below also adds Bestellung.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderConfirmationData, TableLineType.AccountingData };
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Bestellung", "Auftragsbestätigung", "Lieferschein" };
    }
}

/*
 * Declares OrderCheckStatus, the configurable status member of the order check pair whose
 * companion is OrderCheckText. Distribution rules can test it and FactualCheck rules set it. It
 * covers invoices, order confirmations and delivery notes.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class OrderCheckStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachlich freigeben oder ablehnen (Wenn-Dann-Regeln: Sachliche Prüfung)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "OrderCheckStatus";
        public override bool Configurable => true;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 4 comes right after JobNumberCheckStatus at 3.
        /// </summary>
        public override int Order => 4;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() {
            BusinessRule.Distribution,
        };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() {
            BusinessRule.FactualCheck
        };
        /// <summary>
        /// Compared with JobNumberCheckStatus, this list adds DeliveryNoteData, which matches the
        /// Lieferschein entry in Doctypes.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() {
            TableLineType.InvoiceData,
            TableLineType.DeliveryNoteData,
            TableLineType.OrderConfirmationData,
            TableLineType.AccountingData,
        };
        /// <summary>
        /// These are the same three names in the same order as OrderCheckText; changing one list
        /// and not the other makes the pair diverge.
        /// </summary>
        public override IList<string> Doctypes => new List<string>()
        {
            "Rechnung",
            "Auftragsbestätigung",
            "Lieferschein"
        };
    }
}

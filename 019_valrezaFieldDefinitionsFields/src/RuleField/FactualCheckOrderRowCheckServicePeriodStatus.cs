/*
 * Supplies constant metadata for the service-period status field of the order-row comparison
 * group, usable on the when-side of FactualCheck only.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckOrderRowCheckServicePeriodStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Bestellpositionsabgleich)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckOrderRowCheckServicePeriodStatus";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        /// <summary>
        /// All four capability flags above are false, as on every order-row check field shown.
        /// </summary>
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Position 9 sits after the sender pair and before its text field at 10.
        /// </summary>
        public override int Order => 9;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.FactualCheck };
        /// <summary>
        /// Empty, like the then-rules of every other status field of this group except the
        /// row-match one.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderConfirmationData };
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Auftragsbestätigung", "Lieferschein" };
    }
}

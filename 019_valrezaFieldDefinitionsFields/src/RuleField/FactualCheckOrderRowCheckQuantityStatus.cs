/*
 * Supplies constant metadata for the quantity status field of the order-row comparison group. It
 * is listed for FactualCheck when-rules only, and all four capability flags are false.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckOrderRowCheckQuantityStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Bestellpositionsabgleich)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckOrderRowCheckQuantityStatus";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 11 puts it after the service-period pair at 9 and 10 and before its own text field
        /// at 12.
        /// </summary>
        public override int Order => 11;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.FactualCheck };
        /// <summary>
        /// Empty list: the then-side of no business rule lists this field.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        /// <summary>
        /// These three table line types are the same as on every other order-row check field shown.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderConfirmationData };
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Auftragsbestätigung", "Lieferschein" };
    }
}

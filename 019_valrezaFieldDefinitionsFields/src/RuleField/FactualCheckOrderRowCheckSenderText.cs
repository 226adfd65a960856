/*
 * Supplies constant metadata for the text partner of the sender status field. It shares that
 * field's category, task category, flags, table line types and document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckOrderRowCheckSenderText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Bestellpositionsabgleich)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckOrderRowCheckSenderText";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Position 8 follows the status field at 7; the service-period pair comes next at 9 and
        /// 10.
        /// </summary>
        public override int Order => 8;
        /// <summary>
        /// Marked as head data even though its scope names table line types, as are all order-row
        /// check fields shown.
        /// </summary>
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.FactualCheck };
        /// <summary>
        /// Listed for FactualCheck then-rules, where the status partner has an empty list.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { BusinessRule.FactualCheck };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderConfirmationData };
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Auftragsbestätigung", "Lieferschein" };
    }
}

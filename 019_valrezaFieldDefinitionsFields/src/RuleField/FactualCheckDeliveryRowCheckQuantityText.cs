/*
 * Supplies constant metadata for one DeliveryRowCheck rule field: invoice data and the Rechnung
 * doctype only, FactualCheck listed for both when and then rules, and Configurable, Trainable,
 * Completable and CanBeMandatory all false.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckDeliveryRowCheckQuantityText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Lieferpositionsabgleich)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckDeliveryRowCheckQuantityText";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 10 falls between the group's row-match and sender entries (5 to 8) and its
        /// unit-price entries (11 and 12).
        /// </summary>
        public override int Order => 10;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// Each read builds a new list, so anything a caller adds to or removes from it is gone on
        /// the next read.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>{BusinessRule.FactualCheck };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>{ BusinessRule.FactualCheck };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData };
        public override IList<string> Doctypes => new List<string> { "Rechnung" };
    }
}

/*
 * Supplies constant metadata for the highest-ordered DeliveryRowCheck field here. It is an
 * invoice-only text field that lists FactualCheck for both when and then rules, with all four
 * capability flags false.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckDeliveryRowCheckUnitPriceAmountText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Lieferpositionsabgleich)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckDeliveryRowCheckUnitPriceAmountText";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 12 comes right after the unit-price status field at 11.
        /// </summary>
        public override int Order => 12;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        /// <summary>
        /// Apart from name and order, this non-empty then list is all that separates it from the
        /// unit-price status field.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData };
        public override IList<string> Doctypes => new List<string> { "Rechnung" };
    }
}

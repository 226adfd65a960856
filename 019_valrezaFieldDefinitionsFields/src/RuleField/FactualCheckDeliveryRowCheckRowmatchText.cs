/*
 * Supplies constant metadata for a DeliveryRowCheck text field on invoice data. FactualCheck is
 * listed for both when and then rules, and Configurable, Trainable, Completable and CanBeMandatory
 * are all false.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckDeliveryRowCheckRowmatchText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Lieferpositionsabgleich)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckDeliveryRowCheckRowmatchText";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 6 places it directly after the row-match status field at 5.
        /// </summary>
        public override int Order => 6;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// Both rule lists come from expression-bodied getters, so every access returns a fresh
        /// list holding the single FactualCheck entry.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData };
        public override IList<string> Doctypes => new List<string> { "Rechnung" };
    }
}

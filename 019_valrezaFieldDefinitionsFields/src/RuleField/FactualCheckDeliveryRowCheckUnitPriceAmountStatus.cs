/*
 * Supplies constant metadata for a DeliveryRowCheck status field on invoice data. FactualCheck is
 * listed for when rules only, and Configurable, Trainable, Completable and CanBeMandatory are all
 * false.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckDeliveryRowCheckUnitPriceAmountStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Lieferpositionsabgleich)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckDeliveryRowCheckUnitPriceAmountStatus";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// The JobNumberCheck amount status field also uses Order 11, but the two sit under
        /// different FieldCategory strings.
        /// </summary>
        public override int Order => 11;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        /// <summary>
        /// An empty list rather than null, so enumerating it yields zero then rules.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData };
        public override IList<string> Doctypes => new List<string> { "Rechnung" };
    }
}

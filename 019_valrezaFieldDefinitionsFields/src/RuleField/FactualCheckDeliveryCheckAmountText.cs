/*
 * Defines a head-data rule field of the delivery-matching factual check rules. It is listed as
 * both condition and result of FactualCheck rules and limited to invoice table lines and the
 * "Rechnung" doctype. It is not configurable, trainable, completable or mandatory-capable, and its
 * Order of 10 follows the amount status field at 9.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckDeliveryCheckAmountText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Sachliche Prüfregeln (Lieferabgleich)";

        public override string TaskCategory => "Sachlich freigeben oder ablehnen";

        public override string InternalName => "FactualCheckDeliveryCheckAmountText";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => 10;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>()
        {
            BusinessRule.FactualCheck
        };

        /// <summary>
        /// The then-rule entry is the only value besides InternalName and Order that differs from
        /// FactualCheckDeliveryCheckAmountStatus, whose then-list is empty.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>()
        {
            BusinessRule.FactualCheck
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData };

        public override IList<string> Doctypes => new List<string>() { "Rechnung" };
    }
}

/*
 * Defines a head-data rule field of the delivery-matching factual check rules. FactualCheck rules
 * can use it only as a condition, and it names no then-rules. It covers only invoice table lines
 * and only the "Rechnung" doctype, and all capability flags are false.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckDeliveryCheckAmountStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Sachliche Prüfregeln (Lieferabgleich)";

        public override string TaskCategory => "Sachlich freigeben oder ablehnen";

        public override string InternalName => "FactualCheckDeliveryCheckAmountStatus";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        /// <summary>
        /// Order 9 lies above the article-match orders of 1 to 6, so in an ascending sort by Order
        /// across these definitions it comes after all of them.
        /// </summary>
        public override int Order => 9;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>()
        {
            BusinessRule.FactualCheck
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// The single-line initializers hold one entry each, so this field names only InvoiceData
        /// and only "Rechnung".
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData };

        public override IList<string> Doctypes => new List<string>() { "Rechnung" };
    }
}

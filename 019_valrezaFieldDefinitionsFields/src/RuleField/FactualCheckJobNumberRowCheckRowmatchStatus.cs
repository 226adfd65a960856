/*
 * Defines the status field for the row-level row-match check in the order-position category. Like
 * the other Status fields it returns only constants. Unlike them, it lists FactualCheck for both
 * when-rules and then-rules.
 */
using valreza.CaptureThis.Common.Enums;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckJobNumberRowCheckRowmatchStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Auftragspositionsabgleich) ";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckJobNumberRowCheckRowmatchStatus";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// 5 puts the row-match pair after the uniqueness pair at 3 and 4.
        /// </summary>
        public override int Order => 5;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        /// <summary>
        /// Unlike the other Status fields shown, this one names FactualCheck for then-rules too.
        /// Its rule lists therefore equal those of its Text partner.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        /// <summary>
        /// A fresh list is returned on each read.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData, TableLineType.OrderConfirmationData };
        public override IList<string> Doctypes => new List<string> {"Rechnung", "Auftragsbestätigung"};
    }
}

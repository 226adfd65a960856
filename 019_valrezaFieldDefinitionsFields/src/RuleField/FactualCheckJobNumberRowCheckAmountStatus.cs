/*
 * Defines the status field for the row-level amount comparison among the order-position factual
 * check rules. All overrides return constants. Any two instances therefore behave the same and
 * carry no state.
 */
using valreza.CaptureThis.Common.Enums;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckJobNumberRowCheckAmountStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Auftragspositionsabgleich) ";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckJobNumberRowCheckAmountStatus";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// The amount pair takes 15 and 16 within the order-position category. It comes after the
        /// quantity pair at 11 and 12.
        /// </summary>
        public override int Order => 15;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        /// <summary>
        /// The list is empty, so the field can be tested in FactualCheck conditions but is not
        /// named as a then-rule target.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };
        /// <summary>
        /// The table line types mirror the two Doctypes: InvoiceData goes with Rechnung and
        /// OrderConfirmationData with Auftragsbestätigung.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData, TableLineType.OrderConfirmationData };
        public override IList<string> Doctypes => new List<string> {"Rechnung", "Auftragsbestätigung"};
    }
}

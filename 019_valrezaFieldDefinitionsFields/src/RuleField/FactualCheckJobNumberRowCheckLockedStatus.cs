/*
 * Declares the status field for the row-level locked-position check among the order-position
 * factual check rules. The class is purely declarative: constant flags, a fixed Order of 17, and
 * freshly built lists that scope it to invoices and order confirmations.
 */
using valreza.CaptureThis.Common.Enums;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckJobNumberRowCheckLockedStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Auftragspositionsabgleich) ";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckJobNumberRowCheckLockedStatus";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// 17 places the locked pair after the amount pair at 15 and 16, and the Text field takes
        /// 18.
        /// </summary>
        public override int Order => 17;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        /// <summary>
        /// No then-rules are listed, which matches the pattern of most Status fields here.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData, TableLineType.OrderConfirmationData };
        /// <summary>
        /// Any change to these names or to TableLineTypes should keep the two lists paired: invoice
        /// with invoice data, order confirmation with order confirmation data.
        /// </summary>
        public override IList<string> Doctypes => new List<string> {"Rechnung", "Auftragsbestätigung"};
    }
}

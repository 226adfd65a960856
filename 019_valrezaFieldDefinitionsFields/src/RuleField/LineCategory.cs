/*
 * Declares LineCategory, a configurable line-level field used by table-amount rules.
 * Line-categorization rules write it, and factual-check and accounting rules can test it. It spans
 * seven table line types across four document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class LineCategory : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Zeilenkategorisierung (Wenn-Dann-Regeln: Tabellen (Beträge))";
        public override string TaskCategory => "Global";
        public override string InternalName => "LineCategory";
        public override bool Configurable => true;
        public override bool Trainable => false;
        public override bool Completable => true;
        /// <summary>
        /// This is the only configurable field in this document that cannot be made mandatory.
        /// </summary>
        public override bool CanBeMandatory => false;
        /// <summary>
        /// PostingAccount also uses Order 1, so these two values alone do not decide which of the
        /// two comes first.
        /// </summary>
        public override int Order => 1;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() {
            BusinessRule.FactualCheck, BusinessRule.Accounting
        };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() {
            BusinessRule.LineCategorization
        };
        /// <summary>
        /// This is the widest table line list in this document, adding order, delivery note,
        /// payment request and order-confirmation headline lines to the invoice and accounting
        /// types.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() {
            TableLineType.InvoiceData,
            TableLineType.DeliveryNoteData,
            TableLineType.RequestForPaymentData,
            TableLineType.OrderData,
            TableLineType.OrderConfirmationBlockHeadline,
            TableLineType.OrderConfirmationData,
            TableLineType.AccountingData,
        };
        public override IList<string> Doctypes => new List<string>() 
        {
            "Rechnung",
            "Bestellung",
            "Auftragsbestätigung",
            "Lieferschein"
        };
    }
}

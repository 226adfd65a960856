/*
 * Defines the order-number reference field as constant overrides of FieldDefinition. It is a
 * head-data field, yet it also lists table line types across several block kinds, and it is one of
 * the few shown fields with a when-side business rule. Each list property builds a new list on
 * every read.
 */
using System.Collections.Generic;
using valreza.Translation;

namespace valreza.FieldDefinitions.Fields.DocumentField {
    public class OrderNo : FieldDefinition {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Referenzen";
        public override string TaskCategory => "-";
        public override string InternalName => "OrderNo";
        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        public override int Order => 6;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        /// <summary>
        /// DocumentCategorization is the only when-side entry and the then-side list is empty, so
        /// the field is tied to that rule on the condition side only.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.DocumentCategorization };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> {  };
        /// <summary>
        /// Fourteen line types: a headline, a data and a sum line for each of the invoice,
        /// delivery-note, request-for-payment and order-confirmation blocks (4 × 3 = 12), plus the
        /// accounting and commodities-management delivered data lines.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> {
            TableLineType.InvoiceBlockHeadline,
            TableLineType.InvoiceData,
            TableLineType.InvoiceBlockSum,
            TableLineType.DeliveryNoteBlockHeadline,
            TableLineType.DeliveryNoteData,
            TableLineType.DeliveryNoteBlockSum,
            TableLineType.RequestForPaymentBlockHeadline,
            TableLineType.RequestForPaymentData,
            TableLineType.RequestForPaymentBlockSum,
            TableLineType.OrderConfirmationBlockHeadline,
            TableLineType.OrderConfirmationData,
            TableLineType.OrderConfirmationBlockSum,
            TableLineType.AccountingData,
            TableLineType.CommoditiesManagementDeliveredData
        };
        /// <summary>
        /// Lieferschein is listed here but Bestellung is not, the reverse of several amount fields.
        /// Callers checking doc types must use these literal strings.
        /// </summary>
        public override IList<string> Doctypes => new List<string> {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift",
            "Auftragsbestätigung",
            "Lieferschein"
        };
    }
}

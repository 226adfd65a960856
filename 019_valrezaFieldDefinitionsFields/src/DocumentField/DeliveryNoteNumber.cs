/*
 * Supplies fixed metadata for the DeliveryNoteNumber head data field through stateless
 * FieldDefinition overrides. It takes part in DocumentCategorization on the when side. It also
 * lists table line types across invoice, delivery note, request-for-payment, order confirmation,
 * accounting and commodities-management lines.
 */
using valreza.FieldDefinitions;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class DeliveryNoteNumber : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Referenzen";
        /// <summary>
        /// Returns "-" as its task category, where most definitions here return "Global".
        /// </summary>
        public override string TaskCategory => "-";
        public override string InternalName => "DeliveryNoteNumber";
        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 3 is the lowest Order value among all definitions in this set.
        /// </summary>
        public override int Order => 3;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        /// <summary>
        /// DocumentCategorization appears here and in no other definition in this set.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.DocumentCategorization };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };
        /// <summary>
        /// Lists twelve types. Unlike ArticleNo, it includes the three request-for-payment types
        /// and leaves out all order types and OrderConfirmationBlockSum.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceBlockHeadline, TableLineType.InvoiceData, TableLineType.InvoiceBlockSum, TableLineType.DeliveryNoteBlockHeadline, TableLineType.DeliveryNoteData, TableLineType.RequestForPaymentBlockHeadline, TableLineType.RequestForPaymentData, TableLineType.RequestForPaymentBlockSum, TableLineType.OrderConfirmationBlockHeadline, TableLineType.OrderConfirmationData, TableLineType.AccountingData, TableLineType.CommoditiesManagementDeliveredData };
        /// <summary>
        /// Lists five strings, leaving out "Bestellung" and "Auftragsbestätigung".
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Lieferschein" };
    }
}

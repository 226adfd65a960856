/*
 * Supplies fixed metadata for the ArticleNo line field through stateless FieldDefinition
 * overrides. These set its flags, three when-side business rules and the table line and document
 * types it covers. ArticleNo2 and ArticleNo3 repeat every value except InternalName and Order.
 */
using valreza.FieldDefinitions;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ArticleNo : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Positionsdaten";
        public override string TaskCategory => "Global";
        public override string InternalName => "ArticleNo";
        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 4 is the first of the run 4, 5, 6 held by ArticleNo, ArticleNo2 and ArticleNo3.
        /// </summary>
        public override int Order => 4;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        /// <summary>
        /// Lists three rules on the when side and none on the then side. ArticleNo2 and ArticleNo3
        /// return the same three rules in the same order.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.LineCategorization, BusinessRule.Accounting, BusinessRule.ControlledPrice };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };
        /// <summary>
        /// Lists twelve types. They cover block headline and data lines for invoice, delivery note,
        /// order and order confirmation, plus AccountingData and
        /// CommoditiesManagementDeliveredData. Block sum types appear only for invoice and order
        /// confirmation.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceBlockHeadline, TableLineType.InvoiceData, TableLineType.InvoiceBlockSum, TableLineType.DeliveryNoteBlockHeadline, TableLineType.DeliveryNoteData, TableLineType.OrderBlockHeadline, TableLineType.OrderData, TableLineType.OrderConfirmationBlockHeadline, TableLineType.OrderConfirmationData, TableLineType.OrderConfirmationBlockSum, TableLineType.AccountingData, TableLineType.CommoditiesManagementDeliveredData };
        /// <summary>
        /// Lists seven document type strings, the same as AdditionalCharge1 and
        /// AdditionalChargeRate.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein" };
    }
}

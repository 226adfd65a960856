/*
 * Supplies fixed metadata for the ArticleNo3 line field through stateless FieldDefinition
 * overrides. Every value matches ArticleNo and ArticleNo2 except InternalName and Order. A change
 * to the shared rule, table line or document type lists therefore has to be repeated in all three
 * classes to keep them aligned.
 */
using valreza.FieldDefinitions;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ArticleNo3 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Positionsdaten";
        public override string TaskCategory => "Global";
        public override string InternalName => "ArticleNo3";
        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 6 is the last of the run 4 to 6 shared with ArticleNo and ArticleNo2.
        /// </summary>
        public override int Order => 6;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        /// <summary>
        /// Uses the same three when-side rules as ArticleNo and ArticleNo2, with nothing on the
        /// then side.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.LineCategorization, BusinessRule.Accounting, BusinessRule.ControlledPrice };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };
        /// <summary>
        /// Lists the same twelve table line types as ArticleNo. Each read returns a new list, so
        /// changes a caller makes to it are not seen by later reads.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceBlockHeadline, TableLineType.InvoiceData, TableLineType.InvoiceBlockSum, TableLineType.DeliveryNoteBlockHeadline, TableLineType.DeliveryNoteData, TableLineType.OrderBlockHeadline, TableLineType.OrderData, TableLineType.OrderConfirmationBlockHeadline, TableLineType.OrderConfirmationData, TableLineType.OrderConfirmationBlockSum, TableLineType.AccountingData, TableLineType.CommoditiesManagementDeliveredData };
        /// <summary>
        /// Lists the same seven document type strings as ArticleNo and ArticleNo2.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein" };
    }
}

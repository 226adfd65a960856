/*
 * Declares the tax rate as a line-level field in Positionsdaten that is trainable, completable and
 * mandatory-capable but not configurable, tied to the Accounting rule for when-rules. It lists
 * eight table line types and seven document types, more of both than TaxRate1 to TaxRate3, which
 * are head-data fields in another category.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class TaxRate : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Positionsdaten";
        public override string TaskCategory => "Global";
        public override string InternalName => "TaxRate";
        public override bool Configurable => false;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 25 is the highest finite Order among these definitions.
        /// </summary>
        public override int Order => 25;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>{BusinessRule.Accounting};
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        /// <summary>
        /// DeliveryNoteData, both RequestForPayment types and OrderData appear in no other
        /// definition here.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>{TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.RequestForPaymentBlockHeadline, TableLineType.RequestForPaymentData, TableLineType.OrderData, TableLineType.OrderConfirmationData, TableLineType.AccountingData, TableLineType.CommoditiesManagementDeliveredData};
        /// <summary>
        /// Adds Lieferschein to the six document types that TaxRate1 to TaxRate3 list.
        /// </summary>
        public override IList<string> Doctypes => new List<string>{"Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein"};
    }
}

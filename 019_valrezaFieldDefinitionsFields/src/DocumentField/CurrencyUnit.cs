/*
 * Supplies fixed metadata for the CurrencyUnit head data field through stateless FieldDefinition
 * overrides. It has the widest coverage among the DocumentField definitions here. It lists
 * eighteen table line types and eleven document type strings, and it appears in business rules on
 * both the when and the then side.
 */
using valreza.FieldDefinitions;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class CurrencyUnit : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Beträge (Steuerrelevant)";
        public override string TaskCategory => "Global";
        public override string InternalName => "CurrencyUnit";
        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 10 sets this field's value relative to the other definitions. Examples are
        /// AdditionalChargeTotal at 7 and CustomerNumber at 15.
        /// </summary>
        public override int Order => 10;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        /// <summary>
        /// Lists Sender and Accounting on the when side.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.Sender, BusinessRule.Accounting };
        /// <summary>
        /// Accounting is the only rule named on both the when and the then side. Sender is listed
        /// for when rules only.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { BusinessRule.Accounting };
        /// <summary>
        /// Lists eighteen types. Besides invoice, delivery note, order and order confirmation
        /// lines, they include avis, request-for-payment and account-statement data and block sum
        /// types, plus AccountingData and CommoditiesManagementDeliveredData. Although
        /// IsHeadDataField is true, this list is not empty.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceBlockHeadline, TableLineType.InvoiceData, TableLineType.InvoiceBlockSum, TableLineType.DeliveryNoteBlockHeadline, TableLineType.DeliveryNoteData, TableLineType.DeliveryNoteBlockSum, TableLineType.AvisData, TableLineType.AvisBlockSum, TableLineType.RequestForPaymentData, TableLineType.RequestForPaymentBlockSum, TableLineType.OrderData, TableLineType.OrderBlockSum, TableLineType.AccountStatementData, TableLineType.AccountStatementBlockSum, TableLineType.OrderConfirmationData, TableLineType.OrderConfirmationBlockSum, TableLineType.AccountingData, TableLineType.CommoditiesManagementDeliveredData };
        /// <summary>
        /// Lists eleven strings. These are the seven used by AdditionalCharge1, plus "Mahnung",
        /// "Zahlungsavis", "Lastschriftavis" and "Kontoauszug".
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein", "Mahnung", "Zahlungsavis", "Lastschriftavis", "Kontoauszug" };
    }
}

/*
 * A constant definition of the seventh-numbered user-defined head-data document field. Its members
 * differ from UserDefined5's only in InternalName and Order, and none of them reads or stores
 * state. It can be configured, trained, completed and made mandatory. It offers twelve business
 * rules for when-rules, an empty then-rule list, 24 table line types and thirteen document type
 * names.
 */
namespace valreza.FieldDefinitions.Fields.DocumentField
{
    using System.Collections.Generic;

    public class UserDefined7 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        
        public override string FieldCategory => "Zusatzfelder";
        public override string TaskCategory => "Global";

        public override string InternalName => "UserDefined7";

        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 7 is unique among the definitions shown, since the VAT fields use the even values
        /// 2, 4 and 6 and VatTotal uses 8.
        /// </summary>
        public override int Order => 7;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// Each access yields a new twelve-entry list, so the definition cannot be altered through
        /// the returned object.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Sender,
            BusinessRule.Receiver,
            BusinessRule.DocumentCategorization,
            BusinessRule.LineCategorization,
            BusinessRule.FormalCheck,
            BusinessRule.FactualCheck,
            BusinessRule.Accounting,
            BusinessRule.Distribution,
            BusinessRule.UserAssignment,
            BusinessRule.BankData,
            BusinessRule.ControlledPrice,
            BusinessRule.Export
        };
        /// <summary>
        /// An empty but non-null list, so enumeration yields nothing and needs no null guard.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// 24 table line types: a headline, data and sum triple for each of seven block kinds, then
        /// GlobalHeadline, AccountingData and CommoditiesManagementDeliveredData.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.GlobalHeadline,
            TableLineType.InvoiceBlockHeadline,
            TableLineType.InvoiceData,
            TableLineType.InvoiceBlockSum,
            TableLineType.DeliveryNoteBlockHeadline,
            TableLineType.DeliveryNoteData,
            TableLineType.DeliveryNoteBlockSum,
            TableLineType.AvisBlockHeadline,
            TableLineType.AvisData,
            TableLineType.AvisBlockSum,
            TableLineType.RequestForPaymentBlockHeadline,
            TableLineType.RequestForPaymentData,
            TableLineType.RequestForPaymentBlockSum,
            TableLineType.OrderBlockHeadline,
            TableLineType.OrderData,
            TableLineType.OrderBlockSum,
            TableLineType.AccountStatementBlockHeadline,
            TableLineType.AccountStatementData,
            TableLineType.AccountStatementBlockSum,
            TableLineType.OrderConfirmationBlockHeadline,
            TableLineType.OrderConfirmationData,
            TableLineType.OrderConfirmationBlockSum,
            TableLineType.AccountingData,
            TableLineType.CommoditiesManagementDeliveredData
        };

        /// <summary>
        /// Thirteen names as literal strings, rebuilt per read; a misspelled entry would still
        /// compile and just produce a different name.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift",
            "Bestellung",
            "Auftragsbestätigung",
            "Lieferschein",
            "Mahnung",
            "Zahlungsavis",
            "Lastschriftavis",
            "Kontoauszug",
            "Beleganhang",
            "Sonstige"
        };
    }
}

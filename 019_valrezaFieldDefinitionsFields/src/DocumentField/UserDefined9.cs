/*
 * A constant definition of the ninth-numbered user-defined head-data document field, the highest
 * Order among the UserDefined fields shown. It matches UserDefined5 except for InternalName and
 * Order. It has no fields and no methods beyond property getters. It can be configured, trained,
 * completed and made mandatory, and offers twelve when-rule business rules, no then-rule ones, 24
 * table line types and thirteen document type names.
 */
namespace valreza.FieldDefinitions.Fields.DocumentField
{
    using System.Collections.Generic;

    public class UserDefined9 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        
        public override string FieldCategory => "Zusatzfelder";
        public override string TaskCategory => "Global";

        public override string InternalName => "UserDefined9";

        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 9 is above every other Order value shown in MainCategory.DocumentField except the
        /// int.MaxValue used by VatIdOfSender.
        /// </summary>
        public override int Order => 9;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// A new twelve-entry list on every access, so edits by one caller stay local to that
        /// caller.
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
        /// Empty rather than null, for the same no-null-check reason as the other empty lists here.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// 24 line types: for invoice, delivery note, avis, request for payment, order, account
        /// statement and order confirmation blocks, the headline, data and sum types, plus three
        /// more.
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
        /// Thirteen plain-string document type names; the list is rebuilt on each read.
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

/*
 * A fixed definition of a user-defined document head-data field. Every member is a constant
 * override of FieldDefinition, so instances hold no state and need no call order. The field can be
 * configured, trained, completed and made mandatory. It lists twelve business rules for when-rules
 * and none for then-rules, 24 table line types and thirteen document type names.
 */
namespace valreza.FieldDefinitions.Fields.DocumentField
{
    using System.Collections.Generic;

    public class UserDefined5 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        
        public override string FieldCategory => "Zusatzfelder";
        public override string TaskCategory => "Global";

        public override string InternalName => "UserDefined5";

        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 5 matches the digit in the class name and InternalName, and no other definition
        /// shown here uses 5.
        /// </summary>
        public override int Order => 5;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// Expression-bodied, so each read builds a new list. A caller that adds or removes entries
        /// changes only its own copy, never what the next read returns.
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
        /// An empty list rather than null, so callers can enumerate it without a null check.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// Holds the headline, data and sum types for each of seven block kinds, plus the global
        /// headline, accounting data and commodities-management delivered data types, 24 entries in
        /// all.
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
        /// Document types are plain strings rather than an enum, so the compiler checks no
        /// spelling, including the umlaut in "Auftragsbestätigung".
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

/*
 * A constant definition of a user-defined head-data document field in the "Zusatzfelder" category.
 * Apart from InternalName and Order, every value equals UserDefined5's. All four capability flags
 * are true, twelve business rules are listed for when-rules and none for then-rules, and the field
 * applies to 24 table line types and thirteen document type names.
 */
namespace valreza.FieldDefinitions.Fields.DocumentField
{
    using System.Collections.Generic;

    public class UserDefined6 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        
        public override string FieldCategory => "Zusatzfelder";
        public override string TaskCategory => "Global";

        public override string InternalName => "UserDefined6";

        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 6 is also VAT3's value within MainCategory.DocumentField, so Order alone does not
        /// tell these two fields apart.
        /// </summary>
        public override int Order => 6;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// A fresh list is built on each read, so mutating the result never affects other callers.
        /// It has the same twelve entries in the same order as UserDefined5.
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
        /// Empty, not null: no business rule is listed for then-rules.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// Built anew per read, with 24 entries: headline, data and sum for seven block kinds, plus
        /// global headline, accounting data and commodities-management delivered data.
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
        /// Thirteen document type names, matched by string value, so the exact spelling is what
        /// counts.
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

/*
 * A constant definition of the eighth-numbered user-defined head-data document field in the
 * "Zusatzfelder" category. Only InternalName and Order differ from UserDefined5, and every
 * property returns a literal or a newly built list, with no stored state. All four capability
 * flags are true. It lists twelve when-rule business rules, no then-rule ones, 24 table line types
 * and thirteen document type names.
 */
namespace valreza.FieldDefinitions.Fields.DocumentField
{
    using System.Collections.Generic;

    public class UserDefined8 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        
        public override string FieldCategory => "Zusatzfelder";
        public override string TaskCategory => "Global";

        public override string InternalName => "UserDefined8";

        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 8 is the same value VatTotal returns in MainCategory.DocumentField, so the two
        /// cannot be ranked by Order alone.
        /// </summary>
        public override int Order => 8;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// Each read returns a newly built list of twelve rules, identical in content and order to
        /// UserDefined5's.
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
        /// Empty, never null, so a loop over it runs zero times.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// 24 entries, covering headline, data and sum for seven block kinds plus three further
        /// line types; a new list is created on every read.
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
        /// Thirteen document type names, compared as ordinary strings.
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

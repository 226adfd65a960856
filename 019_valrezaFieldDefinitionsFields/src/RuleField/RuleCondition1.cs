/*
 * Declares RuleCondition1, a general rule field in the category "Sonstige", as constant
 * FieldDefinition overrides. It is configurable and trainable and may be mandatory, but it is not
 * completable; it counts as head data and has no explicit position. Four business rules may test
 * it in when-parts and twelve may use it in then-parts. It is tied to twenty-one table line types
 * and thirteen document types. RuleCondition2 and RuleCondition3 return the same values except for
 * InternalName.
 */
namespace valreza.FieldDefinitions.Fields.RuleField
{
    using System.Collections.Generic;

    public class RuleCondition1 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Sonstige";

        public override string TaskCategory => "Global";

        /// <summary>
        /// This is the only value that differs among RuleCondition1, RuleCondition2 and
        /// RuleCondition3, so this string alone tells the three definitions apart by value.
        /// </summary>
        public override string InternalName => "RuleCondition1";

        public override bool Configurable => true;

        public override bool Trainable => true;

        /// <summary>
        /// This is false even though Trainable and CanBeMandatory are true. SenderOfGoods and
        /// ReceiverOfInvoice show the opposite pairing: completable but not trainable.
        /// </summary>
        public override bool Completable => false;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// int.MaxValue is the largest int, so an ascending sort on Order places this field after
        /// the fields that set Order to 6, 8, 9 or 10.
        /// </summary>
        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        /// <summary>
        /// Four business rules may test this field in a when-part, and all four also appear in the
        /// twelve-entry then-rule list below.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.FormalCheck, BusinessRule.FactualCheck, BusinessRule.Accounting, BusinessRule.Distribution };

        /// <summary>
        /// Twelve business rules may use this field in a then-part. They include Sender and
        /// Receiver, which the classification fields, such as SenderOfGoods, list as their only
        /// then-rule.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { BusinessRule.Sender,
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
                                                                                                    BusinessRule.Export };

        /// <summary>
        /// Twenty-one table line types, in seven groups of three: a block headline, a data line and
        /// a block sum for invoice, delivery note, avis, request-for-payment, order, account
        /// statement and order confirmation blocks. AccountingData and
        /// CommoditiesManagementDeliveredData are not among them.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceBlockHeadline,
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
                                                                                           TableLineType.OrderConfirmationBlockSum };

        /// <summary>
        /// The same thirteen document types as Servicecode; each read builds a new list, so a
        /// caller may change its copy without touching the definition.
        /// </summary>
        public override IList<string> Doctypes => new List<string> { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein", "Mahnung", "Zahlungsavis", "Lastschriftavis", "Kontoauszug", "Beleganhang", "Sonstige" };
    }
}

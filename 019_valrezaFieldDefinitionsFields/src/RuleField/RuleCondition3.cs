/*
 * Declares RuleCondition3, a general rule field in the category "Sonstige", as constant
 * FieldDefinition overrides. It is configurable and trainable and may be mandatory, but it is not
 * completable; it is head data and has Order int.MaxValue. Four business rules may test it in
 * when-parts and twelve may use it in then-parts. It covers twenty-one table line types and
 * thirteen document types. Only InternalName differs from RuleCondition1 and RuleCondition2.
 */
namespace valreza.FieldDefinitions.Fields.RuleField
{
    using System.Collections.Generic;

    public class RuleCondition3 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Sonstige";

        public override string TaskCategory => "Global";

        /// <summary>
        /// This name is the one value not shared with RuleCondition1 and RuleCondition2; keeping
        /// the three names distinct is what separates their definitions by value.
        /// </summary>
        public override string InternalName => "RuleCondition3";

        public override bool Configurable => true;

        public override bool Trainable => true;

        /// <summary>
        /// This is false alongside true Trainable and CanBeMandatory. SenderOfGoods and
        /// ReceiverOfInvoice are the reverse case: completable but not trainable.
        /// </summary>
        public override bool Completable => false;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// int.MaxValue leaves no explicit position: sorted ascending, this field comes after every
        /// field with Order 6, 8, 9 or 10.
        /// </summary>
        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        /// <summary>
        /// The when-rule list holds four business rules, all of which reappear in the then-rule
        /// list that follows.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.FormalCheck, BusinessRule.FactualCheck, BusinessRule.Accounting, BusinessRule.Distribution };

        /// <summary>
        /// Twelve business rules may use this field in a then-part. This is the longest then-rule
        /// list among these definitions; the sender and receiver classification fields each name
        /// only one rule here.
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
        /// Twenty-one entries: headline, data and sum lines for each of seven block kinds. Neither
        /// AccountingData nor CommoditiesManagementDeliveredData is included.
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
        /// The same thirteen document types as Servicecode; a new list is returned on every read.
        /// </summary>
        public override IList<string> Doctypes => new List<string> { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein", "Mahnung", "Zahlungsavis", "Lastschriftavis", "Kontoauszug", "Beleganhang", "Sonstige" };
    }
}

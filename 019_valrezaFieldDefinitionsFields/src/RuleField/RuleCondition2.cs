/*
 * Declares RuleCondition2, a general rule field in the category "Sonstige", as constant
 * FieldDefinition overrides. It is configurable and trainable and may be mandatory, but it is not
 * completable; it is head data and has no set position. Four business rules may test it in
 * when-parts and twelve may use it in then-parts. It spans twenty-one table line types and
 * thirteen document types. Apart from InternalName, every value matches RuleCondition1 and
 * RuleCondition3.
 */
namespace valreza.FieldDefinitions.Fields.RuleField
{
    using System.Collections.Generic;

    public class RuleCondition2 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Sonstige";

        public override string TaskCategory => "Global";

        /// <summary>
        /// This string is the single value that sets this class apart from RuleCondition1 and
        /// RuleCondition3, so it must stay different from theirs for the three to be
        /// distinguishable by value.
        /// </summary>
        public override string InternalName => "RuleCondition2";

        public override bool Configurable => true;

        public override bool Trainable => true;

        /// <summary>
        /// This is false while Trainable and CanBeMandatory are true. SenderOfGoods and
        /// ReceiverOfInvoice pair these flags the other way: completable but not trainable.
        /// </summary>
        public override bool Completable => false;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// With int.MaxValue, any ascending sort by Order puts this field behind Project at 6,
        /// SenderOfGoods at 8, ReceiverOfGoods at 9 and ReceiverOfInvoice at 10.
        /// </summary>
        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        /// <summary>
        /// Four when-rule business rules are listed; each of them is also in the then-rule list
        /// below, which adds eight more.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.FormalCheck, BusinessRule.FactualCheck, BusinessRule.Accounting, BusinessRule.Distribution };

        /// <summary>
        /// Twelve then-rule business rules, among them Sender and Receiver. The classification
        /// fields SenderOfGoods, ReceiverOfGoods and ReceiverOfInvoice each list only one of those
        /// two.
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
        /// Seven block kinds, each with headline, data and sum lines, give twenty-one entries. The
        /// AccountingData and CommoditiesManagementDeliveredData types used by Project and
        /// Servicecode are absent.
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
        /// Thirteen document types, identical to Servicecode's list; the getter builds a new list
        /// on each read.
        /// </summary>
        public override IList<string> Doctypes => new List<string> { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein", "Mahnung", "Zahlungsavis", "Lastschriftavis", "Kontoauszug", "Beleganhang", "Sonstige" };
    }
}

/*
 * Declares UserDefined4 as a document field in "Zusatzfelder" with task category "Global". It is
 * configurable, trainable, completable and can be mandatory, counts as head data, and is not a
 * classification field. It has Order 4 and is available to when-conditions of twelve business rule
 * kinds but to no then-actions. It covers 24 table line types and 13 doctypes, and each getter
 * creates its list on demand, so the class holds no state.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class UserDefined4 : FieldDefinition
    {
        #region IDataField
        public override MainCategory MainCategory { get => MainCategory.DocumentField; }
        public override string FieldCategory { get => "Zusatzfelder"; }
        public override string TaskCategory { get => "Global"; }
        public override string InternalName { get => "UserDefined4"; }
        public override bool Configurable { get => true; }
        public override bool Trainable { get => true; }
        public override bool Completable { get => true; }
        public override bool CanBeMandatory { get => true; }
        /// <summary>
        /// Order 4 comes after UserDefined2 and UserDefined3 and before UserDefined10, and far
        /// below the int.MaxValue of UserDefined11 through UserDefined25.
        /// </summary>
        public override int Order { get => 4; }
        #endregion IDataField

        #region IHeadDataField
        /// <summary>
        /// Head data but, per the next property, not used for classification.
        /// </summary>
        public override bool IsHeadDataField { get => true; }
        #endregion IHeadDataField

        #region IClassificationField
        public override bool IsClassificationField { get => false; }
        #endregion IClassificationField

        #region IBusinessRuleValueProvider
        public override IList<BusinessRule> BusinessRulesForWhenRules
        {
            // Twelve business rule kinds can read this field in when-conditions. A freshly built
            // list means a caller changing it does not affect other readers.
            get => new List<BusinessRule> {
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
        }
        /// <summary>
        /// An empty list, so no business rule kind may assign this field as a then-action.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules { get => new List<BusinessRule>(); }
        #endregion IBusinessRuleValueProvider

        #region ITableLineTypeContainer
        public override IList<TableLineType> TableLineTypes
        {
            // Covers 24 table line types: the global headline, the headline, data and sum lines of
            // seven document blocks, and accounting plus commodities-management delivered data.
            // Any type missing here leaves the field off lines of that type.
            get => new List<TableLineType> {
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
        }
        #endregion ITableLineTypeContainer

        #region IDoctypeContainer
        public override IList<string> Doctypes
        {
            // Thirteen doctype names as plain strings rather than enum values, so the compiler
            // cannot catch a misspelling, such as a changed umlaut in "Auftragsbestätigung"; it
            // surfaces only where names are compared at run time.
            get => new List<string> {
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
        #endregion IDoctypeContainer
    }
}

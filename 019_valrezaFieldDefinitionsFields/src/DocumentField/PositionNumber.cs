/*
 * Defines the position-number field used across table blocks. It has the widest table line-type
 * and doc-type coverage of the shown definitions. It is trainable but neither configurable,
 * completable nor allowed to be mandatory. Every list getter builds a new instance on each read.
 */
using System.Collections.Generic;
using valreza.Translation;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class PositionNumber : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Positionsdaten";
        public override string TaskCategory => "Global";
        public override string InternalName => "PositionNumber";
        /// <summary>
        /// Configurable, Completable and CanBeMandatory are all false, so only Trainable is enabled
        /// among these flags.
        /// </summary>
        public override bool Configurable => false;
        public override bool Trainable => true;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 1 is the lowest among the shown Positionsdaten fields, ahead of
        /// OrderPositionNumber at 2.
        /// </summary>
        public override int Order => 1;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> {  };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> {  };
        /// <summary>
        /// Eighteen line types: headline and data lines for invoice, delivery note, avis, request
        /// for payment, order, account statement and order confirmation. Sum lines appear only for
        /// invoice and delivery note, plus accounting and commodities-management delivered data.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceBlockHeadline,
            TableLineType.InvoiceData,
            TableLineType.InvoiceBlockSum,
            TableLineType.DeliveryNoteBlockHeadline,
            TableLineType.DeliveryNoteData,
            TableLineType.DeliveryNoteBlockSum,
            TableLineType.AvisBlockHeadline,
            TableLineType.AvisData,
            TableLineType.RequestForPaymentBlockHeadline,
            TableLineType.RequestForPaymentData,
            TableLineType.OrderBlockHeadline,
            TableLineType.OrderData,
            TableLineType.AccountStatementBlockHeadline,
            TableLineType.AccountStatementData,
            TableLineType.OrderConfirmationBlockHeadline,
            TableLineType.OrderConfirmationData,
            TableLineType.AccountingData,
            TableLineType.CommoditiesManagementDeliveredData
        };
        /// <summary>
        /// Thirteen doc types, including Mahnung, the avis kinds, Kontoauszug, Beleganhang and
        /// Sonstige, which no other shown definition lists.
        /// </summary>
        public override IList<string> Doctypes => new List<string> {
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

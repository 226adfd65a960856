/*
 * Describes the discount rate line field through constant overrides of FieldDefinition. Unlike the
 * numbered discount fields it is not configurable, yet it stays trainable, completable and able to
 * be mandatory.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class DiscountRate : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Positionsdaten";

        public override string TaskCategory => "Global";

        public override string InternalName => "DiscountRate";

        /// <summary>
        /// False while Trainable, Completable and CanBeMandatory stay true. The four flags are set
        /// independently, and none implies another.
        /// </summary>
        public override bool Configurable => false;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 14 places this field directly before Discount1, which has order 15.
        /// </summary>
        public override int Order => 14;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
        };

        /// <summary>
        /// Six types: all three invoice line kinds, plus the data lines for delivery notes, orders
        /// and order confirmations. No other headline or sum types are listed.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceBlockHeadline,
            TableLineType.InvoiceData,
            TableLineType.InvoiceBlockSum,
            TableLineType.DeliveryNoteData,
            TableLineType.OrderData,
            TableLineType.OrderConfirmationData
        };

        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift",
            "Bestellung",
            "Auftragsbestätigung",
            "Lieferschein"
        };
    }
}

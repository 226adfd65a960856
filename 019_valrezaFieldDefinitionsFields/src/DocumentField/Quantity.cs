/*
 * Defines the quantity field at position level. It is configurable, trainable, completable and may
 * be made mandatory. Its table line types are data lines only, and it applies to seven document
 * types. All values are constants, and each list is rebuilt on every read.
 */
using valreza.Translation;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField {
    public class Quantity : FieldDefinition {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Positionsdaten";
        public override string TaskCategory => "Global";
        public override string InternalName => "Quantity";
        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 8 places it after PositionNumber (1) and OrderPositionNumber (2) among the shown
        /// Positionsdaten fields.
        /// </summary>
        public override int Order => 8;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        /// <summary>
        /// `new List&lt;BusinessRule&gt;() { }` is an empty list, the same as the forms without
        /// parentheses used elsewhere.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };
        /// <summary>
        /// Seven data line types: invoice, delivery note, avis, order, order confirmation,
        /// accounting and commodities-management delivered. No headline or sum lines are listed.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> {
            TableLineType.InvoiceData,
            TableLineType.DeliveryNoteData,
            TableLineType.AvisData,
            TableLineType.OrderData,
            TableLineType.OrderConfirmationData,
            TableLineType.AccountingData,
            TableLineType.CommoditiesManagementDeliveredData
        };
        public override IList<string> Doctypes => new List<string> {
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

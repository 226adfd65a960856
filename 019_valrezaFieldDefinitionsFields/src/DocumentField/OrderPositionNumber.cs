/*
 * Defines the order-position-number field at position level. It is configurable, trainable,
 * completable and may be made mandatory, and it lists data line types and five document types. All
 * members are constant overrides, and every list getter returns a new instance.
 */
using valreza.Translation;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField {
    public class OrderPositionNumber : FieldDefinition {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Positionsdaten";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "OrderPositionNumber";
        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Among the shown Positionsdaten definitions, PositionNumber has Order 1, this one 2 and
        /// Quantity 8.
        /// </summary>
        public override int Order => 2;
        /// <summary>
        /// false marks a position-level value, which fits the table line types listed below.
        /// </summary>
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };
        /// <summary>
        /// Only data line types are listed, with no block headline or sum lines, unlike
        /// PositionNumber and OrderNo.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> {
            TableLineType.InvoiceData,
            TableLineType.DeliveryNoteData,
            TableLineType.AccountingData,
            TableLineType.CommoditiesManagementDeliveredData
        };
        public override IList<string> Doctypes => new List<string> {
            "Rechnung",
            "Gutschrift",
            "Bestellung",
            "Auftragsbestätigung",
            "Lieferschein"
        };
    }
}

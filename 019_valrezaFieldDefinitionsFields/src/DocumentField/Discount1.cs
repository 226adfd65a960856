/*
 * Describes the first of four numbered discount line fields through constant overrides of
 * FieldDefinition. Its order of 15 sits just below the 16, 17 and 18 of Discount2 to Discount4.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class Discount1 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Positionsdaten";

        public override string TaskCategory => "Global";

        /// <summary>
        /// The internal name is "Discount" with no digit, unlike the class name and unlike
        /// "Discount2" to "Discount4". A name built from the class name would not match this value.
        /// </summary>
        public override string InternalName => "Discount";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        public override int Order => 15;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
        };

        /// <summary>
        /// Data lines only, with no headline or sum types. These are the same four types returned
        /// by Discount2, Discount3 and Discount4.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceData,
            TableLineType.DeliveryNoteData,
            TableLineType.OrderData,
            TableLineType.OrderConfirmationData
        };

        /// <summary>
        /// Seven document types, while Discount2, Discount3 and Discount4 return empty lists for
        /// this property.
        /// </summary>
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

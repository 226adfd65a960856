/*
 * Defines the end date of the first payment-terms discount on document heads. It is trainable,
 * completable and may be made mandatory, but it is not configurable. It applies only to Rechnung,
 * Teilrechnung and Schlussrechnung.
 */
using System.Collections.Generic;
using valreza.Translation;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class PaymentCDiscount1ToDate : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Zahlungskonditionen";
        public override string TaskCategory => "Global";
        public override string InternalName => "PaymentCDiscount1ToDate";
        /// <summary>
        /// Not configurable, matching the other payment-terms definitions shown.
        /// </summary>
        public override bool Configurable => false;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 4 puts it directly after PaymentCDiscount1Percent at 3. Among the shown discount
        /// fields, each percent field is followed by its date.
        /// </summary>
        public override int Order => 4;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { };
        public override IList<string> Doctypes => new List<string> {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung"
        };
    }
}

/*
 * Defines the end date of the second payment-terms discount on document heads. It is trainable,
 * completable and may be made mandatory, but it is not configurable. It applies only to the three
 * invoice doc types.
 */
using System.Collections.Generic;
using valreza.Translation;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class PaymentCDiscount2ToDate : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Zahlungskonditionen";
        public override string TaskCategory => "Global";
        public override string InternalName => "PaymentCDiscount2ToDate";
        /// <summary>
        /// Not configurable, like the other payment-terms fields shown.
        /// </summary>
        public override bool Configurable => false;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 6 directly follows PaymentCDiscount2Percent at 5. This is the date half of the
        /// second discount pair.
        /// </summary>
        public override int Order => 6;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { };
        /// <summary>
        /// Two property overrides share this line. The line-type getter after the then-rules list
        /// also returns a new empty list.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { };
        public override IList<string> Doctypes => new List<string> {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung"
        };
    }
}

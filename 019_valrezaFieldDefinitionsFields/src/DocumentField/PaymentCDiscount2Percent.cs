/*
 * Defines the percentage of the second payment-terms discount on document heads. It is trainable,
 * completable and may be made mandatory, but it is not configurable. It applies to the three
 * invoice doc types only.
 */
using System.Collections.Generic;
using valreza.Translation;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class PaymentCDiscount2Percent : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Zahlungskonditionen";
        public override string TaskCategory => "Global";
        public override string InternalName => "PaymentCDiscount2Percent";
        /// <summary>
        /// false here, as in every shown Zahlungskonditionen definition.
        /// </summary>
        public override bool Configurable => false;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 5 follows the first discount's pair (3 and 4) and precedes PaymentCDiscount2ToDate
        /// at 6. Changing it can split the percent-then-date pairing.
        /// </summary>
        public override int Order => 5;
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

/*
 * Defines the percentage of the first payment-terms discount on document heads. It is trainable,
 * completable and may be made mandatory, but it is not configurable. It applies to the three
 * invoice doc types only.
 */
using System.Collections.Generic;
using valreza.Translation;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class PaymentCDiscount1Percent : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Zahlungskonditionen";
        public override string TaskCategory => "Global";
        public override string InternalName => "PaymentCDiscount1Percent";
        /// <summary>
        /// false here, as in every shown Zahlungskonditionen definition.
        /// </summary>
        public override bool Configurable => false;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// The shown payment-terms fields run from Order 1 (PaymentDueDate) to 8. Each discount
        /// takes a Percent slot followed by its ToDate slot: 3/4, 5/6 and 7/8.
        /// </summary>
        public override int Order => 3;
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

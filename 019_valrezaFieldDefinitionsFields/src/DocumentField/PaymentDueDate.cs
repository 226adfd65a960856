/*
 * Defines the payment due date on document heads as constant overrides. It is trainable,
 * completable and may be made mandatory, but it is not configurable. Its doc types are limited to
 * the three invoice kinds.
 */
using System.Collections.Generic;
using valreza.Translation;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class PaymentDueDate : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Zahlungskonditionen";
        public override string TaskCategory => "Global";
        public override string InternalName => "PaymentDueDate";
        /// <summary>
        /// false, as for every shown payment-terms field.
        /// </summary>
        public override bool Configurable => false;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 1 is the lowest of the shown payment-terms fields. PaymentValueDate follows at 2
        /// and the discounts start at 3.
        /// </summary>
        public override int Order => 1;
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

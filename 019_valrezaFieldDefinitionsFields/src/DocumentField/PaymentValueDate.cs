/*
 * Defines the payment value date on document heads through constant overrides. It is trainable,
 * completable and may be made mandatory, but it is not configurable. It applies only to the three
 * invoice doc types.
 */
using System.Collections.Generic;
using valreza.Translation;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class PaymentValueDate : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Zahlungskonditionen";
        public override string TaskCategory => "Global";
        public override string InternalName => "PaymentValueDate";
        /// <summary>
        /// Not configurable, in line with the other payment-terms definitions shown.
        /// </summary>
        public override bool Configurable => false;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 2 sits between PaymentDueDate at 1 and the first discount percent at 3.
        /// </summary>
        public override int Order => 2;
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

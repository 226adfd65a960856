/*
 * Describes the total gross amount as a head field in "Beträge (Steuerrelevant)". It is
 * configurable, trainable, completable and can be mandatory, has order 9 and lists no table line
 * types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class GrossTotal : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Beträge (Steuerrelevant)";

        public override string TaskCategory => "Global";

        /// <summary>
        /// "Gross" drops "Total" from the class name and carries no digit, unlike "Gross1" to
        /// "Gross3".
        /// </summary>
        public override string InternalName => "Gross";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        public override int Order => 9;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
        };

        /// <summary>
        /// Seven document types, including the "Lieferschein" that DiscountTotal omits.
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

/*
 * Describes a tax-relevant amount as a head field in "Beträge (Steuerrelevant)". It is tied to the
 * AccountingData line type and six document types, and has order 15.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class HouseholdServiceAmount : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Beträge (Steuerrelevant)";

        public override string TaskCategory => "Global";

        public override string InternalName => "HouseholdServiceAmount";

        /// <summary>
        /// Not configurable, though it is trainable, completable and can be mandatory, the same
        /// flag pattern as DiscountRate.
        /// </summary>
        public override bool Configurable => false;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        public override int Order => 15;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
        };

        /// <summary>
        /// AccountingData is the only line type here and appears in no other list in these
        /// definitions.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.AccountingData
        };

        /// <summary>
        /// The same six document types as DiscountTotal, with no "Lieferschein".
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift",
            "Bestellung",
            "Auftragsbestätigung"
        };
    }
}

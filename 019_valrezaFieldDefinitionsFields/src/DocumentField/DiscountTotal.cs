/*
 * Describes a head-level discount total through constant overrides of FieldDefinition. It is filed
 * in "Zu- und Abschläge" rather than the "Positionsdaten" category used by the line-level discount
 * fields, and its order is 2.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class DiscountTotal : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Zu- und Abschläge";

        public override string TaskCategory => "Global";

        public override string InternalName => "DiscountTotal";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        public override int Order => 2;

        /// <summary>
        /// True, with an empty table line type list below. Being head data does not force that list
        /// to be empty, since ExchangeRate and HouseholdServiceAmount are head fields that do list
        /// line types.
        /// </summary>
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
        /// Six document types; "Lieferschein", which the line discount lists include, is left out
        /// here.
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

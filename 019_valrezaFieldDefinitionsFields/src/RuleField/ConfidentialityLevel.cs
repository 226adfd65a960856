/*
 * Declares ConfidentialityLevel as a head-data rule field that only Distribution then-rules set
 * and no when-rule tests. It lists the most document types in this document and is tied to no
 * table line type.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class ConfidentialityLevel : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Verteilen (Wenn-Dann-Regeln: Verteilung)";

        public override string TaskCategory => "Global";

        public override string InternalName => "ConfidentialityLevel";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 17, above the Cost fields' 2 to 5 and below ActivityNumber's 19.
        /// </summary>
        public override int Order => 17;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
            BusinessRule.Distribution
        };

        /// <summary>
        /// Empty list, so no table line type is associated with this field.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        /// <summary>
        /// Thirteen types: the eleven of the CompanyOrganizationvalreZa fields plus
        /// "Lastschriftavis" and "Beleganhang".
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift",
            "Bestellung",
            "Auftragsbestätigung",
            "Lieferschein",
            "Mahnung",
            "Zahlungsavis",
            "Lastschriftavis",
            "Kontoauszug",
            "Beleganhang",
            "Sonstige"
        };
    }
}

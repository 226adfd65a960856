/*
 * Declares "SenderCountry", which has the highest Order of the four sender-address fields
 * SenderName, SenderStreet, SenderCity and SenderCountry. It is completable head data, bound to
 * the Sender when-rule and limited to seven document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class SenderCountry : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;

        public override string FieldCategory => "Adressdatenermittlung (Dokumentenabsender)";

        public override string TaskCategory => "Global";

        public override string InternalName => "SenderCountry";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => false;

        /// <summary>
        /// Order 5 places it after SenderCity at 4 in an ascending sort, so the address fields run
        /// name, street, city, country.
        /// </summary>
        public override int Order => 5;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        /// <summary>
        /// Sender is the only when-rule business rule, as it is for the other three address fields.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.Sender };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            
        };

        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein",
        };
    }
}

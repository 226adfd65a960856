/*
 * Declares "SenderName", the first sender-address field by Order, as completable head data bound
 * to the Sender when-rule for seven document types. It cannot be configured, trained or made
 * mandatory.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class SenderName : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;

        public override string FieldCategory => "Adressdatenermittlung (Dokumentenabsender)";

        public override string TaskCategory => "Global";

        public override string InternalName => "SenderName";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => false;

        /// <summary>
        /// Order 1 is the lowest value among the address fields, which continue with SenderStreet
        /// at 2, SenderCity at 4 and SenderCountry at 5.
        /// </summary>
        public override int Order => 1;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.Sender };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            
        };

        /// <summary>
        /// Every read returns a new seven-element list identical to those of the other three
        /// address fields.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein",
        };
    }
}

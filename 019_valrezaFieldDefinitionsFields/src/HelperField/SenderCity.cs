/*
 * Declares the completable sender-address field "SenderCity" for the seven document types from
 * "Rechnung" to "Lieferschein". It is head data tied to the Sender when-rule, and it cannot be
 * configured, trained or made mandatory.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class SenderCity : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;

        public override string FieldCategory => "Adressdatenermittlung (Dokumentenabsender)";

        public override string TaskCategory => "Global";

        public override string InternalName => "SenderCity";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => false;

        /// <summary>
        /// With Order 4, an ascending sort puts it after SenderName (1) and SenderStreet (2) and
        /// before SenderCountry (5).
        /// </summary>
        public override int Order => 4;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.Sender };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            
        };

        /// <summary>
        /// The same seven types appear in SenderName, SenderStreet and SenderCountry.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein",
        };
    }
}

/*
 * Declares "SenderNumber2", a configurable and completable master-data field that is neither head
 * data nor a classification field. It carries no business rules and applies to eleven document
 * types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class SenderNumber2 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;

        public override string FieldCategory => "Stammdatenrecherche";

        public override string TaskCategory => "Global";

        public override string InternalName => "SenderNumber2";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        /// <summary>
        /// Each read returns a new empty list, so adding to it changes nothing on the definition.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            
        };

        /// <summary>
        /// These eleven types are the thirteen of SenderNumber without "Lastschriftavis" and
        /// "Beleganhang", or equally ReceiverNumber's ten plus "Sonstige".
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein", "Mahnung", "Zahlungsavis", "Kontoauszug", "Sonstige",
        };
    }
}

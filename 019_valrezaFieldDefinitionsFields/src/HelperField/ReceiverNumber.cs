/*
 * Declares a configurable, completable master-data lookup field for ten document types, from
 * "Rechnung" to "Kontoauszug". It is neither head data nor a classification field and has no
 * business rules attached.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class ReceiverNumber : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;

        public override string FieldCategory => "Stammdatenrecherche";

        public override string TaskCategory => "Global";

        /// <summary>
        /// The internal name is "DebitorNumber" rather than the class name, so any code matching on
        /// InternalName must use that string.
        /// </summary>
        public override string InternalName => "DebitorNumber";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            
        };

        /// <summary>
        /// Compared with the thirteen types of SenderNumber, this list omits "Lastschriftavis",
        /// "Beleganhang" and "Sonstige".
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein", "Mahnung", "Zahlungsavis", "Kontoauszug",
        };
    }
}

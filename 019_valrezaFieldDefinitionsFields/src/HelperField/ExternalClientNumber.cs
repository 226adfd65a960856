/*
 * Declares a configurable and completable helper field definition that is not head data. It has no
 * business rules and no table line types, but it carries a fixed list of eleven document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class ExternalClientNumber : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;
        public override string FieldCategory => "Stammdatenrecherche";
        public override string TaskCategory => "Global";
        public override string InternalName => "ExternalClientNumber";
        public override bool Configurable => true;
        public override bool Trainable => false;
        /// <summary>
        /// Completable is true here; every other helper field shown sets it to false.
        /// </summary>
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        /// <summary>
        /// Both business rule lists are empty, so this field appears in neither when-rules nor
        /// then-rules. Each read returns a fresh list.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        /// <summary>
        /// A new eleven-entry list is built per read. Compared with FullText, it lacks the entries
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
            "Kontoauszug",
            "Sonstige"
        };
    }
}

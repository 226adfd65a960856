/*
 * Defines constant metadata that differs from the sender-document definitions in several ways.
 * FieldCategory is "-", the definition can be mandatory, it lists no when-rules, and it restricts
 * Doctypes to a fixed set of document type names.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class SenderNumber : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "-";

        public override string TaskCategory => "Global";

        /// <summary>
        /// The exposed InternalName is "SupplierRefId", not the class name SenderNumber. Anything
        /// that matches on InternalName has to use this string.
        /// </summary>
        public override string InternalName => "SupplierRefId";
        
        public override bool Configurable => false;

        public override bool Trainable => false; 

        public override bool Completable => true; 

        /// <summary>
        /// This is the only definition in the sender-document folder shown, apart from
        /// SenderOfGoodsRegion, that returns true here.
        /// </summary>
        public override bool CanBeMandatory => true;

        public override int Order => 2;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => true;

        /// <summary>
        /// The when-rules list is empty here, whereas the other definitions list at least
        /// BusinessRule.Sender.
        /// </summary>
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
        /// Thirteen doctype strings, rebuilt on every read. Because they are compared as plain
        /// strings, spelling and umlauts must match exactly.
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

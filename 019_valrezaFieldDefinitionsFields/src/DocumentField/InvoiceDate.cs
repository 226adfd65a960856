/*
 * Describes the invoice date as a head field in "Referenzen" with order 2. It is trainable,
 * completable and can be mandatory but not configurable, and is listed for thirteen document
 * types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class InvoiceDate : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Referenzen";

        public override string TaskCategory => "Global";

        public override string InternalName => "InvoiceDate";

        /// <summary>
        /// False while the other three flags are true. DocumentDate, in the same category, has all
        /// four false.
        /// </summary>
        public override bool Configurable => false;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Shares order 2 with DocumentDate and three other definitions, so order alone cannot
        /// separate them.
        /// </summary>
        public override int Order => 2;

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
        /// Thirteen document types, the same set as DocumentSenderFingerprint. DocumentDate returns
        /// an empty list here.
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

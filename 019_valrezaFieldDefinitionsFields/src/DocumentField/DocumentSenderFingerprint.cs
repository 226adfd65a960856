/*
 * Describes the sender fingerprint as the only classification field in these definitions. It is
 * not head data and is not configurable, trainable or completable, yet it can be mandatory. It is
 * listed for thirteen document types, uses the category "-" and has order int.MaxValue.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class DocumentSenderFingerprint : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "-";

        public override string TaskCategory => "Global";

        public override string InternalName => "DocumentSenderFingerprint";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        /// <summary>
        /// True even though the other three capability flags are false, showing that CanBeMandatory
        /// does not depend on them.
        /// </summary>
        public override bool CanBeMandatory => true;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => false;

        /// <summary>
        /// True here and false in every other definition in these files.
        /// </summary>
        public override bool IsClassificationField => true;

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
        /// Thirteen document types, the same list as InvoiceDate and the widest set among these
        /// definitions.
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

/*
 * Describes the intended use as a head field in "Zahlungskonditionen" with order int.MaxValue. It
 * is trainable only and is listed for seven document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class IntendedUse : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Zahlungskonditionen";

        public override string TaskCategory => "Global";

        public override string InternalName => "IntendedUse";

        public override bool Configurable => false;

        /// <summary>
        /// Trainable is the only true capability flag. Configurable, Completable and CanBeMandatory
        /// all stay false.
        /// </summary>
        public override bool Trainable => true;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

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
        /// Four invoice kinds plus "Zahlungsavis", "Lastschriftavis" and "Kontoauszug". No order or
        /// "Lieferschein" types are listed.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift",
            "Zahlungsavis",
            "Lastschriftavis",
            "Kontoauszug"
        };
    }
}

/*
 * Declares the second tax-relevant net amount field with the same flags, category and document
 * types as Net1. Only its internal name and Order differ.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class Net2 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Beträge (Steuerrelevant)";

        public override string TaskCategory => "Global";

        public override string InternalName => "Net2";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 3 sits between Net1 at 1 and Net3 at 5 in Beträge (Steuerrelevant).
        /// </summary>
        public override int Order => 3;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// Each get builds a fresh empty list, so changes by a caller do not persist.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        /// <summary>
        /// Uses the same six document types as Net1 and Net3, without Lieferschein.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung" };
    }
}

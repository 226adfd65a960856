/*
 * Declares the third tax-relevant net amount field, matching Net1 and Net2 in flags, category and
 * document types. Only its internal name and Order differ.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class Net3 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Beträge (Steuerrelevant)";

        public override string TaskCategory => "Global";

        public override string InternalName => "Net3";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 5 follows Net2 at 3 and precedes NetTotal at 7.
        /// </summary>
        public override int Order => 5;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// Empty, so this field names no table line type, like Net1 and Net2.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        /// <summary>
        /// Uses the six document types shared with Net1 and Net2, without Lieferschein.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung" };
    }
}

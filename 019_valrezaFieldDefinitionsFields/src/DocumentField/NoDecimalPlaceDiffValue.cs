/*
 * Declares a tax-relevant head-data amount field that is trainable, completable and can be
 * mandatory but is not configurable. It carries no business rules or table line types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class NoDecimalPlaceDiffValue : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Beträge (Steuerrelevant)";

        public override string TaskCategory => "Global";

        public override string InternalName => "NoDecimalPlaceDiffValue";

        /// <summary>
        /// Configurable is false here, as for OldPartsTaxBaseAmount, while Net1 to NetTotal are
        /// true.
        /// </summary>
        public override bool Configurable => false;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 14 is the highest in Beträge (Steuerrelevant) among the fields shown.
        /// </summary>
        public override int Order => 14;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        /// <summary>
        /// Uses the same six document types as Net1 to Net3, without Lieferschein.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung" };
    }
}

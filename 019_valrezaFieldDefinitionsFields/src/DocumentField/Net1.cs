/*
 * Declares a head-data amount field in the Beträge (Steuerrelevant) category that is configurable,
 * trainable and completable. It carries no business rules or table line types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class Net1 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Beträge (Steuerrelevant)";

        public override string TaskCategory => "Global";

        /// <summary>
        /// The internal name is Net without the 1, while Net2 and Net3 keep their digit, so code
        /// matching on it must use Net.
        /// </summary>
        public override string InternalName => "Net";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 1 precedes Net2 at 3, Net3 at 5 and NetTotal at 7 in this category.
        /// </summary>
        public override int Order => 1;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung" };
    }
}

/*
 * Sets fixed metadata for one tax-relevant amount field on document heads. Every member is a
 * constant property override, so the class stores no state and its members can be read in any
 * order.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField {
    public class OldPartsTaxBaseAmountTenth : FieldDefinition {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Beträge (Steuerrelevant)";
        public override string TaskCategory => "Global";
        public override string InternalName => "OldPartsTaxBaseAmountTenth";
        public override bool Configurable => false;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        public override int Order => 12;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        /// <summary>
        /// Each getter builds a new list on every read, so adding to a returned list never changes
        /// this definition. Both rule lists and the line-type list are empty here.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { };
        public override IList<string> Doctypes => new List<string> {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift",
            "Bestellung",
            "Auftragsbestätigung"
        };
    }
}

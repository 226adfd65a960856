/*
 * Supplies constant metadata for the fixed text counterpart of the formal-check status field,
 * which is listed for no business rule at all.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FormalCheckText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Formal freigeben oder ablehnen (Wenn-Dann-Regeln: Formale Prüfung)";
        public override string TaskCategory => "Formal freigeben oder ablehnen";
        public override string InternalName => "FormalCheckText";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// int.MaxValue places it last in any ascending sort by Order.
        /// </summary>
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        /// <summary>
        /// Both rule lists are empty, unlike FactualCheckText, which names FactualCheck on the
        /// then-side.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        /// <summary>
        /// Only Rechnung, while the status field also names Teilrechnung and Schlussrechnung.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { "Rechnung" };
    }
}

/*
 * Supplies constant metadata for the formal-check status field, which is configurable, completable
 * and mandatory-capable. It is listed for Distribution when-rules and FormalCheck then-rules.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FormalCheckStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Formal freigeben oder ablehnen (Wenn-Dann-Regeln: Formale Prüfung)";
        public override string TaskCategory => "Formal freigeben oder ablehnen";
        public override string InternalName => "FormalCheckStatus";
        public override bool Configurable => true;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 1, as on FactualCheckStatus; the two use different FieldCategory values.
        /// </summary>
        public override int Order => 1;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.Distribution };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { BusinessRule.FormalCheck };
        /// <summary>
        /// Empty list, so, unlike the factual-check fields, no table line type is named for this
        /// field.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        /// <summary>
        /// Among the fields shown, only this one lists Teilrechnung and Schlussrechnung.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung" };

    }
}

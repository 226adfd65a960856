/*
 * Declares the text field paired with the reference-system uniqueness status. The category, flags,
 * table line types and document types are identical to the status field. The Order is one higher,
 * and FactualCheck is added to then-rules. Nothing is stored: every getter returns a constant or a
 * new list.
 */
using valreza.CaptureThis.Common.Enums;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckJobNumberRowCheckNumberInReferenceSystemUniqueText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Auftragspositionsabgleich) ";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        /// <summary>
        /// InternalName equals the class name exactly, so a rename of either should keep the two in
        /// step.
        /// </summary>
        public override string InternalName => "FactualCheckJobNumberRowCheckNumberInReferenceSystemUniqueText";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// 4 closes the uniqueness pair before the row-match pair begins at 5.
        /// </summary>
        public override int Order => 4;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        /// <summary>
        /// FactualCheck appears here as well, which lets this field act in then-rules, unlike the
        /// uniqueness status field.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData, TableLineType.OrderConfirmationData };
        public override IList<string> Doctypes => new List<string> {"Rechnung", "Auftragsbestätigung"};
    }
}

/*
 * Provides the text half of the row-level locked-position check. It carries the same constant
 * category, flags and document scope as the status field. It is declared for FactualCheck in both
 * when-rules and then-rules.
 */
using valreza.CaptureThis.Common.Enums;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckJobNumberRowCheckLockedText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Auftragspositionsabgleich) ";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckJobNumberRowCheckLockedText";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// 18 is the highest Order among the order-position fields shown, so this field sorts last
        /// in its category.
        /// </summary>
        public override int Order => 18;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        /// <summary>
        /// Listing FactualCheck here, in addition to the when-rules, is the one rule difference
        /// between this field and its Status partner.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        /// <summary>
        /// The list is allocated fresh on each access, so mutating a returned instance has no
        /// lasting effect.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData, TableLineType.OrderConfirmationData };
        public override IList<string> Doctypes => new List<string> {"Rechnung", "Auftragsbestätigung"};
    }
}

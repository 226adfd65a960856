/*
 * Holds the text counterpart of the number-on-document status field. The two differ only in
 * InternalName, in the Order value 2 instead of 1, and in listing FactualCheck among the
 * then-rules. Every member is an expression-bodied constant, so no instance state exists.
 */
using valreza.CaptureThis.Common.Enums;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckJobNumberRowCheckNumberOnDocumentText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Auftragspositionsabgleich) ";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckJobNumberRowCheckNumberOnDocumentText";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// 2 keeps this field directly behind its status field, which has 1.
        /// </summary>
        public override int Order => 2;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        /// <summary>
        /// Because FactualCheck is listed for then-rules, this text field can be targeted by rule
        /// actions, which its status partner cannot.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        /// <summary>
        /// A new list is returned on each read, so callers cannot alter the field's table line
        /// types.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData, TableLineType.OrderConfirmationData };
        public override IList<string> Doctypes => new List<string> {"Rechnung", "Auftragsbestätigung"};
    }
}

/*
 * Supplies constant metadata for a JobNumberCheck text field over invoice and order-confirmation
 * data. FactualCheck is listed for both when and then rules, and Configurable, Trainable,
 * Completable and CanBeMandatory are all false.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckJobNumberCheckNumberInReferenceSystemUniqueText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Auftragsabgleich) ";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckJobNumberCheckNumberInReferenceSystemUniqueText";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 4 comes right after the reference-system status field at 3 and before the
        /// row-match status field at 5.
        /// </summary>
        public override int Order => 4;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        /// <summary>
        /// This non-empty then list, along with name and order, is the only difference from the
        /// reference-system status field.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData, TableLineType.OrderConfirmationData };
        public override IList<string> Doctypes => new List<string> { "Rechnung", "Auftragsbestätigung" };
    }
}

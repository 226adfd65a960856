/*
 * Supplies constant metadata for a JobNumberCheck text field over invoice and order-confirmation
 * data. FactualCheck is listed for both when and then rules, and all four capability flags are
 * false.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckJobNumberCheckNumberOnDocumentText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Auftragsabgleich) ";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckJobNumberCheckNumberOnDocumentText";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 2 sits directly after the number-on-document status field at 1 and ahead of the
        /// reference-system pair at 3 and 4.
        /// </summary>
        public override int Order => 2;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        /// <summary>
        /// A fresh list holding FactualCheck is returned on every read, where the matching status
        /// field returns an empty one.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData, TableLineType.OrderConfirmationData };
        public override IList<string> Doctypes => new List<string> { "Rechnung", "Auftragsbestätigung" };
    }
}

/*
 * Supplies constant metadata for a JobNumberCheck status field over invoice and order-confirmation
 * data. FactualCheck appears in its when list only, and Configurable, Trainable, Completable and
 * CanBeMandatory are all false.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckJobNumberCheckNumberOnDocumentStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Auftragsabgleich) ";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckJobNumberCheckNumberOnDocumentStatus";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 1 is the lowest value among all the rule fields here, and the number-on-document
        /// text field follows at 2.
        /// </summary>
        public override int Order => 1;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        /// <summary>
        /// The then list is empty, not null, so a caller iterating it finds no business rule.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData, TableLineType.OrderConfirmationData };
        public override IList<string> Doctypes => new List<string> { "Rechnung", "Auftragsbestätigung" };
    }
}

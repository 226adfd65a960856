/*
 * Supplies constant metadata for a JobNumberCheck status field over invoice and order-confirmation
 * data. FactualCheck appears in its when list only, and Configurable, Trainable, Completable and
 * CanBeMandatory are all false.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckJobNumberCheckLockedStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Auftragsabgleich) ";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckJobNumberCheckLockedStatus";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 13 comes after the amount pair at 11 and 12 and before the locked text field at
        /// 14.
        /// </summary>
        public override int Order => 13;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        /// <summary>
        /// The then list is empty rather than null. The amount, sender, number-on-document and
        /// reference-system status fields of this group have the same empty list.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData, TableLineType.OrderConfirmationData };
        public override IList<string> Doctypes => new List<string> { "Rechnung", "Auftragsbestätigung" };
    }
}

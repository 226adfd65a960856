/*
 * Supplies constant metadata for the text partner of the document-number status field. It is
 * identical to that field except for InternalName, Order and a non-empty then-rules list.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckOrderRowCheckNumberOnDocumentText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Bestellpositionsabgleich)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        /// <summary>
        /// Repeats the class name as a literal, so renaming the class leaves this value unchanged;
        /// the two stay equal only if edited together.
        /// </summary>
        public override string InternalName => "FactualCheckOrderRowCheckNumberOnDocumentText";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Position 2 keeps it directly after its status field at 1.
        /// </summary>
        public override int Order => 2;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.FactualCheck };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { BusinessRule.FactualCheck };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderConfirmationData };
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Auftragsbestätigung", "Lieferschein" };
    }
}

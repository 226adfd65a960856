/*
 * Supplies constant metadata for the text counterpart of the general factual-check status field.
 * It is fixed, listed for no when-rules, and listed only for FactualCheck then-rules.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachlich freigeben oder ablehnen (Wenn-Dann-Regeln: Sachliche Prüfung)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckText";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// int.MaxValue is the largest possible Order, so any ascending sort by Order puts this
        /// field after all others with a smaller value.
        /// </summary>
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        /// <summary>
        /// Empty, unlike the status field, which lists Distribution.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { BusinessRule.FactualCheck };
        /// <summary>
        /// Scope matches the status field: the same four table line types and the same four
        /// document types.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderConfirmationData, TableLineType.AccountingData };
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Bestellung", "Auftragsbestätigung", "Lieferschein"  };
    }
}

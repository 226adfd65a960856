/*
 * Declares OrderPositionId as a fixed line-level field in the factual-check task, with no rule
 * bindings and no document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class OrderPositionId : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachlich freigeben oder ablehnen (Wenn-Dann-Regeln: Sachliche Prüfung)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "OrderPositionId";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        public override int Order => int.MaxValue;
        /// <summary>
        /// This is a line field: the value here is false while five table line types follow.
        /// </summary>
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        /// <summary>
        /// Both rule lists are empty, so no rule references this field in either direction.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };
        /// <summary>
        /// These are JobPositionId's four types plus DeliveryNoteData, the larger of the two
        /// position id line lists.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() {
            TableLineType.InvoiceData,
            TableLineType.DeliveryNoteData,
            TableLineType.OrderConfirmationData,
            TableLineType.AccountingData,
            TableLineType.CommoditiesManagementDeliveredData,
        };
        public override IList<string> Doctypes => new List<string>() { };
    }
}

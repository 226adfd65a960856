/*
 * Declares JobPositionId as a fixed line-level field in the factual-check task. It has no rule
 * bindings and no document types, so it is scoped only by its four table line types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class JobPositionId : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachlich freigeben oder ablehnen (Wenn-Dann-Regeln: Sachliche Prüfung)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "JobPositionId";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        public override int Order => int.MaxValue;
        /// <summary>
        /// The false value here, together with a non-empty TableLineTypes list, makes this a line
        /// field rather than head data.
        /// </summary>
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        /// <summary>
        /// Both rule lists are empty, so no when or then rule references this field.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };
        /// <summary>
        /// This is the same set as OrderPositionId without DeliveryNoteData. Both include
        /// CommoditiesManagementDeliveredData, which none of the check status or check text fields
        /// list.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() {
            TableLineType.InvoiceData,
            TableLineType.OrderConfirmationData,
            TableLineType.AccountingData,
            TableLineType.CommoditiesManagementDeliveredData,
        };
        public override IList<string> Doctypes => new List<string>() { };
    }
}

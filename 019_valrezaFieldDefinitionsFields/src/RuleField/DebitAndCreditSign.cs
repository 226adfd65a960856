/*
 * Declares a rule field as a fixed set of overrides of FieldDefinition; every property returns a
 * constant and the class holds no state. The field sits in the global task category and is listed
 * only for then-rules of document categorization and accounting. It can be completed but cannot be
 * configured, trained or made mandatory.
 */
using valreza.CaptureThis.Common.Recognition;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class DebitAndCreditSign : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Dokumentenkategorisierung";

        public override string TaskCategory => "Global";

        public override string InternalName => "DebitAndCreditSign";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => false;

        public override int Order => 18;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        /// <summary>
        /// Each list property is an expression body, so every read builds a new list, and a caller
        /// that changes the returned list changes only its own copy. The empty list here means this
        /// field names no business rule for when-rules.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
            BusinessRule.DocumentCategorization,
            BusinessRule.Accounting
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceData,
            TableLineType.AccountingData,
            TableLineType.CommoditiesManagementDeliveredData
        };

        public override IList<string> Doctypes => new List<string>();
    }
}

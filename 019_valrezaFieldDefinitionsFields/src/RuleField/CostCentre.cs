/*
 * Declares CostCentre as an accounting rule field. Distribution when-rules can test it and
 * Accounting then-rules set it. Like the other Cost fields, it is configurable, trainable,
 * completable and can be mandatory.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class CostCentre : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Buchen (Wenn-Dann-Regeln: Kontierung)";

        public override string TaskCategory => "Buchen";

        public override string InternalName => "CostCentre";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 3. CostType is 2, CostCentre2 is 4 and CostObject is 5.
        /// </summary>
        public override int Order => 3;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>()
        {
            BusinessRule.Distribution
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
            BusinessRule.Accounting
        };

        /// <summary>
        /// Five table line types. CommoditiesManagementDeliveredData appears only here and in
        /// CostObject.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceBlockHeadline,
            TableLineType.InvoiceData,
            TableLineType.InvoiceBlockSum,
            TableLineType.AccountingData,
            TableLineType.CommoditiesManagementDeliveredData
        };

        /// <summary>
        /// The same four document types as the other Cost and Activity fields.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift"
        };
    }
}

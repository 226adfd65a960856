/*
 * Declares CostType as an accounting rule field that Distribution when-rules test and Accounting
 * then-rules set. Its members match CostCentre2 except InternalName and Order.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class CostType : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Buchen (Wenn-Dann-Regeln: Kontierung)";

        public override string TaskCategory => "Buchen";

        public override string InternalName => "CostType";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 2, the lowest among the Cost fields. It is shared with ArticleCheckStatus,
        /// BankDataCheckStatus and CompanyOrganizationvalreZa3.
        /// </summary>
        public override int Order => 2;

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
        /// Four entries, the same as CostCentre2; CommoditiesManagementDeliveredData is absent.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceBlockHeadline,
            TableLineType.InvoiceData,
            TableLineType.InvoiceBlockSum,
            TableLineType.AccountingData
        };

        /// <summary>
        /// Four document types, rebuilt as a new list on every read.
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

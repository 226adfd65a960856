/*
 * Describes ArticleCheckStatus as a factual-check rule field. FactualCheck and Distribution
 * when-rules can test it, and only FactualCheck then-rules set it. All members are constant
 * overrides, and each list property creates a new list on every read.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class ArticleCheckStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Sachlich freigeben oder ablehnen (Wenn-Dann-Regeln: Sachliche Prüfung)";

        public override string TaskCategory => "Sachlich freigeben oder ablehnen";

        public override string InternalName => "ArticleCheckStatus";

        public override bool Configurable => true;

        /// <summary>
        /// The field is configurable and completable but not trainable.
        /// </summary>
        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 2 is shared with BankDataCheckStatus, CompanyOrganizationvalreZa3 and CostType in
        /// this document, so Order alone does not tell them apart.
        /// </summary>
        public override int Order => 2;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.FactualCheck,
            BusinessRule.Distribution
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>()
        {
            BusinessRule.FactualCheck
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceData,
            TableLineType.OrderConfirmationData,
            TableLineType.AccountingData
        };

        /// <summary>
        /// Two document types. "Bestellung" is absent from the Activity and Cost fields.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung",
            "Bestellung"
        };
    }
}

/*
 * Declares CostCentre2 as an accounting rule field whose settings match CostCentre apart from
 * Order and table line types. Distribution when-rules can test it and Accounting then-rules set
 * it.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class CostCentre2 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Buchen (Wenn-Dann-Regeln: Kontierung)";

        public override string TaskCategory => "Buchen";

        public override string InternalName => "CostCentre2";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 4, one after CostCentre.
        /// </summary>
        public override int Order => 4;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> 
        { 
            BusinessRule.Distribution 
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
            BusinessRule.Accounting
        };

        /// <summary>
        /// Four entries: CostCentre's list without CommoditiesManagementDeliveredData.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>()
        {
            TableLineType.InvoiceBlockHeadline,
            TableLineType.InvoiceData,
            TableLineType.InvoiceBlockSum,
            TableLineType.AccountingData
        };

        /// <summary>
        /// The property is expression-bodied, so callers receive a new list on each read and cannot
        /// change the definition through it.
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

/*
 * Declares a rule field with constant overrides and no state. Unlike TaxRateKey1 to TaxRateKey3 it
 * returns false for IsHeadDataField, lists three table line types and returns an empty Doctypes
 * list.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class TaxRateKey : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Buchen (Wenn-Dann-Regeln: Kontierung)";

        public override string TaskCategory => "Buchen";

        public override string InternalName => "TaxRateKey";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 10 comes right after the 7, 8 and 9 of TaxRateKey1, TaxRateKey2 and TaxRateKey3,
        /// so an ascending sort on Order lists this field after them.
        /// </summary>
        public override int Order => 10;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>()
        {
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>()
        {
            BusinessRule.Accounting,
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>()
        {
            TableLineType.InvoiceData,
            TableLineType.AccountingData,
            TableLineType.CommoditiesManagementDeliveredData,
        };

        /// <summary>
        /// Empty, not null, so enumerating it finds no document types.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { };
    }
}

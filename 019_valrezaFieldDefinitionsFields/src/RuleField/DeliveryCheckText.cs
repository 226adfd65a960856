/*
 * Defines a head-data rule field in the factual approve-or-reject category that is listed only for
 * factual-check then-rules and only for the "Rechnung" doctype. Configurable, Trainable,
 * Completable and CanBeMandatory are all false.
 */
using System;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class DeliveryCheckText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Sachlich freigeben oder ablehnen (Wenn-Dann-Regeln: Sachliche Prüfung)";

        public override string TaskCategory => "Sachlich freigeben oder ablehnen";

        public override string InternalName => "DeliveryCheckText";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => Int32.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        /// <summary>
        /// The when-rule list is empty, whereas DeliveryCheckStatus names Distribution there. Both
        /// share the same then-rule list and table line types.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>()
        {
            BusinessRule.FactualCheck
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>()
        {
            TableLineType.InvoiceData,
            TableLineType.AccountingData
        };

        public override IList<string> Doctypes => new List<string>()
        {
            "Rechnung"
        };
    }
}

/*
 * Defines a configurable, completable head-data rule field in the distribution category that can
 * be made mandatory. It names Distribution for both when- and then-rules, so the same business
 * rule can use it as condition and as result. It covers invoice and accounting table lines and has
 * an empty doctype list.
 */
using System;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class DepartmentAtReceiver : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Verteilen (Wenn-Dann-Regeln: Verteilung)";

        public override string TaskCategory => "Verteilen";

        public override string InternalName => "DepartmentAtReceiver";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        public override int Order => Int32.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        /// <summary>
        /// The when- and then-rule lists hold the same single entry. Each is built anew on every
        /// read, so the two are never one list instance, and changing one does not touch the other.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>()
        {
            BusinessRule.Distribution
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>()
        {
            BusinessRule.Distribution
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>()
        {
            TableLineType.InvoiceData,
            TableLineType.AccountingData
        };

        public override IList<string> Doctypes => new List<string>();
    }
}

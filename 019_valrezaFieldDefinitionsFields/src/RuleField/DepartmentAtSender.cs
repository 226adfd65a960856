/*
 * Defines a head-data rule field in the global task category. Every list property returns an empty
 * list, every capability flag is false, and Order is Int32.MaxValue.
 */
using System;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class DepartmentAtSender : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "";

        public override string TaskCategory => "Global";

        public override string InternalName => "DepartmentAtSender";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => Int32.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        /// <summary>
        /// All four list properties return a new empty list rather than null, so callers can
        /// enumerate them or read Count without a null check.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        public override IList<string> Doctypes => new List<string>();
    }
}

/*
 * Defines the package-unit position field with empty rule, line-type and doc-type lists. It is
 * configurable and trainable but neither completable nor allowed to be mandatory. The members are
 * constant overrides with no shared state.
 */
using System;
using System.Collections.Generic;
using valreza.Translation;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class PackageUnit : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Positionsdaten";
        public override string TaskCategory => "Global";
        public override string InternalName => "PackageUnit";
        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Int32.MaxValue is the largest int, so an ascending sort by Order puts this field after
        /// every field with a smaller value. QuantityOfPackaging uses the same value, so the order
        /// between those two is left to the sort.
        /// </summary>
        public override int Order => Int32.MaxValue;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        /// <summary>
        /// A parameterless `new List&lt;...&gt;()` gives the same empty list as the `{ }`
        /// initializers used elsewhere.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        public override IList<string> Doctypes => new List<string>();
    }
}

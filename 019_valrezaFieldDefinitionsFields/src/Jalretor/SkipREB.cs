/*
 * Declares the Jalretor field SkipREB with the "Global" task category and an empty field category;
 * it is not head data and cannot be configured, trained, completed or made mandatory.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.Jalretor
{
    public class SkipREB : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.Jalretor;
        public override string FieldCategory => "";
        public override string TaskCategory => "Global";
        public override string InternalName => "SkipREB";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        /// <summary>
        /// Unlike the posting-comment fields, Doctypes is empty, so this field names no document
        /// type.
        /// </summary>
        public override IList<string> Doctypes => new List<string>();
    }
}

/*
 * Declares IgnoreInExport as a fixed, non-configurable rule field that belongs to table lines
 * rather than head data. All members return constants or new lists.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class IgnoreInExport : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        /// <summary>
        /// This is the only field in this document whose category is an empty string.
        /// </summary>
        public override string FieldCategory => "";
        public override string TaskCategory => "Global";
        public override string InternalName => "IgnoreInExport";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        public override int Order => int.MaxValue;
        /// <summary>
        /// The false value here, together with the two table line types below, ties the field to
        /// invoice and accounting lines.
        /// </summary>
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() {
            TableLineType.InvoiceData,
            TableLineType.AccountingData,
        };
        /// <summary>
        /// The list is empty, not null, and each access creates a new one, so callers can change it
        /// without affecting later reads.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { };
    }
}

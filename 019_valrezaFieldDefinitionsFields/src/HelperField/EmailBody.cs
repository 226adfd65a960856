/*
 * Declares a non-configurable head-data helper field definition whose when-rule business rules are
 * Sender and Distribution. It shares every setting except InternalName with EmailFrom,
 * EmailFromName and EmailSubject.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class EmailBody : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;
        public override string FieldCategory => "Wenn-Bedingung";
        public override string TaskCategory => "Global";
        public override string InternalName => "EmailBody";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// The list holds two entries in this order. Each read returns a new list, so adding or
        /// removing items changes only the caller's copy.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Sender,
            BusinessRule.Distribution
        };

        /// <summary>
        /// No then-rule, table line type or document type is listed. Each of these three members
        /// returns a new empty list on every read.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        public override IList<string> Doctypes => new List<string>();
    }
}

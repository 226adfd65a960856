/*
 * Declares a non-configurable head-data helper field definition listing Sender and Distribution
 * for when-rules. Its values match EmailBody, EmailFromName and EmailSubject apart from
 * InternalName.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class EmailFrom : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;
        public override string FieldCategory => "Wenn-Bedingung";
        public override string TaskCategory => "Global";
        public override string InternalName => "EmailFrom";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// Sender and Distribution are listed here, whereas EmailTo lists Receiver and
        /// Distribution. A new list is built on each read.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Sender,
            BusinessRule.Distribution
        };

        /// <summary>
        /// The then-rule, table line type and document type lists are all empty. Each is freshly
        /// allocated per read, so no instance is shared between callers.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        public override IList<string> Doctypes => new List<string>();
    }
}

/*
 * Declares a non-configurable head-data helper field definition whose when-rule business rules are
 * Receiver and Distribution. Otherwise its settings equal those of the other email helper fields
 * shown.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class EmailTo : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;
        public override string FieldCategory => "Wenn-Bedingung";
        public override string TaskCategory => "Global";
        public override string InternalName => "EmailTo";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// Receiver takes the place of the Sender entry used by EmailBody, EmailFrom, EmailFromName
        /// and EmailSubject. The list is rebuilt on every read.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Receiver,
            BusinessRule.Distribution
        };

        /// <summary>
        /// The then-rule, table line type and document type lists are empty. Each read allocates a
        /// new one, so callers cannot alter them for others.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        public override IList<string> Doctypes => new List<string>();
    }
}

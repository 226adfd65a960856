/*
 * Declares a non-configurable head-data helper field definition with Sender and Distribution as
 * when-rule business rules. Apart from InternalName, it is identical to EmailBody, EmailFrom and
 * EmailSubject.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class EmailFromName : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;
        public override string FieldCategory => "Wenn-Bedingung";
        public override string TaskCategory => "Global";
        public override string InternalName => "EmailFromName";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// The two entries are rebuilt into a new list on every read. Changes a caller makes to the
        /// returned list are not seen by anyone else.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Sender,
            BusinessRule.Distribution
        };

        /// <summary>
        /// Then-rules, table line types and document types are all empty lists, each created anew
        /// whenever the property is read.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        public override IList<string> Doctypes => new List<string>();
    }
}

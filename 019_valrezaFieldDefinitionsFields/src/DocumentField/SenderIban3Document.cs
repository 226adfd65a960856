/*
 * Declares constant FieldDefinition metadata for the field named SenderIban3Document. It matches
 * the other IBAN definitions except for InternalName and Order.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class SenderIban3Document : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Adressdatenermittlung (Dokumentenabsender)";

        public override string TaskCategory => "Global";

        public override string InternalName => "SenderIban3Document";
        
        public override bool Configurable => false;

        public override bool Trainable => false; 

        public override bool Completable => true; 

        public override bool CanBeMandatory => false;

        /// <summary>
        /// 13 is the middle value of the IBAN Order run from 11 to 15.
        /// </summary>
        public override int Order => 13;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => true;

        /// <summary>
        /// Sender is the only when-rule. A new one-item list is built on every access, so changes
        /// made by a caller do not persist.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Sender
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
        };

        public override IList<string> Doctypes => new List<string>
        {
        };
    }
}

/*
 * Gives fixed FieldDefinition metadata for the field named SenderIban5Document. Its values match
 * the other IBAN definitions apart from InternalName and Order.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class SenderIban5Document : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Adressdatenermittlung (Dokumentenabsender)";

        public override string TaskCategory => "Global";

        public override string InternalName => "SenderIban5Document";
        
        public override bool Configurable => false;

        public override bool Trainable => false; 

        public override bool Completable => true; 

        public override bool CanBeMandatory => false;

        /// <summary>
        /// 15 closes the consecutive IBAN Order run. SenderBankCode2Document continues the category
        /// at 19.
        /// </summary>
        public override int Order => 15;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => true;

        /// <summary>
        /// A new one-item list is built on every read, so a caller that adds rules to it does not
        /// affect later reads.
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

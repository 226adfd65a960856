/*
 * Exposes fixed metadata for the field named SenderIban2Document by overriding FieldDefinition
 * members. Every list property allocates a new list per access.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class SenderIban2Document : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Adressdatenermittlung (Dokumentenabsender)";

        public override string TaskCategory => "Global";

        public override string InternalName => "SenderIban2Document";
        
        public override bool Configurable => false;

        public override bool Trainable => false; 

        public override bool Completable => true; 

        public override bool CanBeMandatory => false;

        /// <summary>
        /// 12 falls between SenderIban1Document at 11 and SenderIban3Document at 13.
        /// </summary>
        public override int Order => 12;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => true;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Sender
        };

        /// <summary>
        /// The then-rules, table line types and doctypes are all empty, non-null lists, so they can
        /// be enumerated without a null check.
        /// </summary>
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

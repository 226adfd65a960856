/*
 * Defines constant metadata for the field named SenderCityDocument in the document-sender address
 * category. It uses the same flags and rule lists as the other sender-document definitions: not
 * configurable, not trainable, completable, never mandatory and a classification field.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class SenderCityDocument : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Adressdatenermittlung (Dokumentenabsender)";

        public override string TaskCategory => "Global";

        public override string InternalName => "SenderCityDocument";
        
        public override bool Configurable => false;

        public override bool Trainable => false; 

        public override bool Completable => true; 

        public override bool CanBeMandatory => false;

        /// <summary>
        /// Order 4 places it just before SenderCountryDocument at 5 and after SenderNameDocument at
        /// 1.
        /// </summary>
        public override int Order => 4;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => true;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Sender
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
        };

        /// <summary>
        /// No table line types apply. The empty list is freshly allocated on each read.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
        };

        public override IList<string> Doctypes => new List<string>
        {
        };
    }
}

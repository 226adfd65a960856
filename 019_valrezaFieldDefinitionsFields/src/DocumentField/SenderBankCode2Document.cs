/*
 * Describes the field named SenderBankCode2Document to its FieldDefinition base using only
 * constant overrides, so no state is kept and nothing is computed. Each list property builds a new
 * List on every read, so a caller that edits a returned list does not change what later reads
 * return.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class SenderBankCode2Document : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Adressdatenermittlung (Dokumentenabsender)";

        public override string TaskCategory => "Global";

        public override string InternalName => "SenderBankCode2Document";
        
        public override bool Configurable => false;

        public override bool Trainable => false; 

        public override bool Completable => true; 

        public override bool CanBeMandatory => false;

        /// <summary>
        /// The bank code definitions step their Order by two: 19, 21, 23 and 25 for codes 2 to 5.
        /// </summary>
        public override int Order => 19;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => true;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Sender
        };

        /// <summary>
        /// ThenRules, TableLineTypes and Doctypes are empty lists, never null, so callers can
        /// enumerate them without a null check.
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

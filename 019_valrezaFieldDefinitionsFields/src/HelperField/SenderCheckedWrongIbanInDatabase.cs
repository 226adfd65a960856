/*
 * Declares "SenderCheckedWrongIbanInDatabase" as constant formal-check helper data. It is head
 * data, not a classification field, and has none of Configurable, Trainable, Completable or
 * CanBeMandatory set.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class SenderCheckedWrongIbanInDatabase : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;

        public override string FieldCategory => "Formale Prüfregeln (Detailprüfungen)";

        /// <summary>
        /// It uses the same task category as the other two SenderChecked fields, while the 13b
        /// fields use "Buchen" instead.
        /// </summary>
        public override string TaskCategory => "Formal freigeben oder ablehnen";

        public override string InternalName => "SenderCheckedWrongIbanInDatabase";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        /// <summary>
        /// Each read builds a new list with FormalCheck as its only entry, the same single rule
        /// used by the 13b definitions and the other SenderChecked definitions.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FormalCheck };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            
        };

        public override IList<string> Doctypes => new List<string>
        {
            
        };
    }
}

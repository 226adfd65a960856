/*
 * Declares GrossEqualsNet as a rule-category field definition that holds only fixed metadata for
 * the FieldDefinition base. Every member is a constant or a freshly built list, so the class keeps
 * no state and reading its members in any order gives the same values.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class GrossEqualsNet : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        /// <summary>
        /// Per this German text, the field is set internally through full-text keywords, which fits
        /// the false Configurable, Trainable and Completable values below.
        /// </summary>
        public override string FieldCategory => "Wird aktuell nur Intern verwendet um zu erkennen ob ein Beleg Brutto=Netto ist (Über Schlüsselwörter im Volltext setzbar)";
        public override string TaskCategory => "Global";
        public override string InternalName => "GrossEqualsNet";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// int.MaxValue places this field after every numbered field in this document.
        /// </summary>
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        /// <summary>
        /// These four lists are empty rather than null, and each read builds a new list.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };
        public override IList<string> Doctypes => new List<string>() { };
    }
}

/*
 * Declares the Jalretor field PostingComment2 through fixed property overrides: configurable and
 * trainable head data in the accounting when-then category, offered only for the document types
 * "Rechnung" and "Gutschrift".
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.Jalretor
{
    public class PostingComment2 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.Jalretor;
        public override string FieldCategory => "Buchen (Wenn-Dann-Regeln: Kontierung)";
        public override string TaskCategory => "Buchen";
        public override string InternalName => "PostingComment2";
        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        /// <summary>
        /// Each list property builds a new list on every read, so anything a caller adds to a
        /// returned list is gone on the next read.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Gutschrift" };
    }
}

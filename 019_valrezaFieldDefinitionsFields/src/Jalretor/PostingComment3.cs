/*
 * Declares PostingComment3 with the same settings as PostingComment2: a configurable, trainable
 * Jalretor head-data field that is never completable or mandatory and is limited to "Rechnung" and
 * "Gutschrift".
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.Jalretor
{
    public class PostingComment3 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.Jalretor;
        public override string FieldCategory => "Buchen (Wenn-Dann-Regeln: Kontierung)";
        public override string TaskCategory => "Buchen";
        public override string InternalName => "PostingComment3";
        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order is int.MaxValue here as in every Jalretor field shown, so sorting by Order cannot
        /// put these fields in any order among themselves.
        /// </summary>
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Gutschrift" };
    }
}

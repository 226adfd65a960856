/*
 * A Jalretor field in the "Buchen (Wenn-Dann-Regeln: Kontierung)" category. It can be configured
 * and trained but not completed or made mandatory. It lists no business rules or table line types
 * and applies to two document type names. All members are constant overrides.
 */
namespace valreza.FieldDefinitions.Fields.Jalretor
{
    using System.Collections.Generic;

    /// <summary>
    /// Posting comment field for Jalretor, under the posting task.
    /// </summary>
    public class PostingComment1 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.Jalretor;

        public override string FieldCategory => "Buchen (Wenn-Dann-Regeln: Kontierung)";
        public override string TaskCategory => "Buchen";

        public override string InternalName => "PostingComment1";

        /// <summary>
        /// Configurable and Trainable are true while Completable and CanBeMandatory are false.
        /// AccountingBusinessKey, the other "Buchen" field, has Trainable false.
        /// </summary>
        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        /// <summary>
        /// Only "Rechnung" and "Gutschrift", the same pair AccountingBusinessKey lists.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung",
            "Gutschrift"
        };
    }
}

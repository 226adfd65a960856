/*
 * A fixed Jalretor field under the "Buchen" task with an empty FieldCategory string. It can be
 * configured but not trained, completed or made mandatory. It lists no business rules or table
 * line types and applies to exactly two document type names.
 */
namespace valreza.FieldDefinitions.Fields.Jalretor
{
    using System.Collections.Generic;

    public class AccountingBusinessKey : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.Jalretor;

        public override string FieldCategory => "";
        public override string TaskCategory => "Buchen";

        public override string InternalName => "AccountingBusinessKey";

        /// <summary>
        /// Configurable is the only one of the four capability flags set to true.
        /// </summary>
        public override bool Configurable => true;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;

        /// <summary>
        /// Order int.MaxValue, as for every Jalretor field shown here.
        /// </summary>
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        /// <summary>
        /// The same two names as PostingComment1, built anew per read.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung",
            "Gutschrift"
        };
    }
}

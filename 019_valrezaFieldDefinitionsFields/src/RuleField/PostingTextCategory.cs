/*
 * Describes a configurable rule field through constant FieldDefinition overrides: its labels,
 * internal name, capability flags, sort order, and the business rules, table line types and
 * document types it is tied to. Each list getter builds a new list on every call, so changing a
 * returned list does not affect later reads.
 */
namespace valreza.FieldDefinitions.Fields.RuleField
{
    using System.Collections.Generic;

    public class PostingTextCategory : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Wenn-Bedingung";

        public override string TaskCategory => "Buchen";

        public override string InternalName => "PostingCategory";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        /// <summary>
        /// Two business rules may test this field in a when-part; with the empty list below, no
        /// business rule uses it in a then-part.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.Accounting, BusinessRule.BankData };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };

        public override IList<string> Doctypes => new List<string> { "Rechnung", "Gutschrift", "Mahnung" };
    }
}

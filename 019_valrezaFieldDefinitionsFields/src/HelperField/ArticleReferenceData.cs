/*
 * Declares a helper-category field definition by overriding each FieldDefinition member with a
 * constant. No member computes or stores anything, so every read returns the same settings and the
 * class holds no state.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class ArticleReferenceData : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;
        public override string FieldCategory => "";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "ArticleReferenceData";
        public override bool Configurable => true;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// int.MaxValue is the largest possible Order. Every helper field shown here uses the same
        /// value, so Order alone cannot tell them apart.
        /// </summary>
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;

        /// <summary>
        /// The property is expression-bodied, so each read builds a new list holding only
        /// Accounting. A caller that changes the returned list affects no later read.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Accounting
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        public override IList<string> Doctypes => new List<string>();
    }
}

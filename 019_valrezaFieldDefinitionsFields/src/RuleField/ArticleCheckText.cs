/*
 * Defines ArticleCheckText in the same categories as ArticleCheckStatus. No when-rule can test it,
 * and only FactualCheck then-rules can set it.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class ArticleCheckText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Sachlich freigeben oder ablehnen (Wenn-Dann-Regeln: Sachliche Prüfung)";

        public override string TaskCategory => "Sachlich freigeben oder ablehnen";

        public override string InternalName => "ArticleCheckText";

        /// <summary>
        /// All four capability flags are false, so the field cannot be configured, trained,
        /// completed or made mandatory.
        /// </summary>
        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        /// <summary>
        /// int.MaxValue is larger than every numbered Order in this document.
        /// </summary>
        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
            BusinessRule.FactualCheck
        };

        /// <summary>
        /// Only InvoiceData, whereas ArticleCheckStatus also lists order confirmation and
        /// accounting data.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceData
        };

        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung",
            "Bestellung"
        };
    }
}

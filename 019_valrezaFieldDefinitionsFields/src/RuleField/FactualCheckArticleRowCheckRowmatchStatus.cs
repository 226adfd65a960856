/*
 * Defines a head-data rule field of the article-matching factual check rules. It is listed in both
 * the when- and then-rules of FactualCheck. It covers invoice and order-confirmation table lines
 * and applies to the three invoice doctypes plus "Bestellung". It cannot be configured, trained,
 * completed or made mandatory.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckArticleRowCheckRowmatchStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        /// <summary>
        /// The category string ends with a space. All six article-match definitions use it space
        /// included, so an exact string comparison groups them together but would not match the
        /// same text without the space.
        /// </summary>
        public override string FieldCategory => "Sachliche Prüfregeln (Artikelabgleich) ";

        public override string TaskCategory => "Sachlich freigeben oder ablehnen";

        public override string InternalName => "FactualCheckArticleRowCheckRowmatchStatus";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        /// <summary>
        /// Orders 1 to 6 run through the six article-match definitions: row match status 1, row
        /// match text 2, sender status 3, sender text 4, unit price status 5 and unit price text 6.
        /// </summary>
        public override int Order => 1;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>()
        {
            BusinessRule.FactualCheck
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>()
        {
            BusinessRule.FactualCheck
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>()
        {
            TableLineType.InvoiceData,
            TableLineType.OrderConfirmationData
        };

        public override IList<string> Doctypes => new List<string>()
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Bestellung"
        };
    }
}

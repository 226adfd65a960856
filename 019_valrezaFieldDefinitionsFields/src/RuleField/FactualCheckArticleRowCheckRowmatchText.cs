/*
 * Defines a head-data rule field of the article-matching factual check rules, listed as both
 * condition and result of FactualCheck rules. It covers invoice and order-confirmation table lines
 * and applies to "Rechnung", "Teilrechnung", "Schlussrechnung" and "Bestellung". Apart from
 * InternalName and Order, its values match FactualCheckArticleRowCheckRowmatchStatus.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckArticleRowCheckRowmatchText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Sachliche Prüfregeln (Artikelabgleich) ";

        public override string TaskCategory => "Sachlich freigeben oder ablehnen";

        public override string InternalName => "FactualCheckArticleRowCheckRowmatchText";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        /// <summary>
        /// Order 2 follows the row match status at 1, so in an ascending sort by Order the status
        /// field comes before this text field.
        /// </summary>
        public override int Order => 2;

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

        /// <summary>
        /// OrderConfirmationData appears only in the article-match definitions of this set, while
        /// the others list invoice, accounting or delivered-data line types.
        /// </summary>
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

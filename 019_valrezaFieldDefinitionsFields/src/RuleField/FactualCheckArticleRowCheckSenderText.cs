/*
 * Defines a head-data rule field of the article-matching factual check rules. It is listed as both
 * condition and result of FactualCheck rules, covers invoice and order-confirmation table lines,
 * and applies to the three invoice doctypes and "Bestellung". It cannot be configured, trained,
 * completed or made mandatory, and Order is 4.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckArticleRowCheckSenderText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Sachliche Prüfregeln (Artikelabgleich) ";

        public override string TaskCategory => "Sachlich freigeben oder ablehnen";

        public override string InternalName => "FactualCheckArticleRowCheckSenderText";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => 4;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        /// <summary>
        /// FactualCheck appears in both lists here, while the matching sender status definition has
        /// both lists empty, so of this pair only the text field is offered to business rules.
        /// </summary>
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

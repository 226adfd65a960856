/*
 * Defines a head-data rule field of the article-matching factual check rules. It lists no business
 * rule for when- or then-rules but keeps the same table line types and four doctypes as the other
 * article-match fields. All capability flags are false and Order is 3.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckArticleRowCheckSenderStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Sachliche Prüfregeln (Artikelabgleich) ";

        public override string TaskCategory => "Sachlich freigeben oder ablehnen";

        public override string InternalName => "FactualCheckArticleRowCheckSenderStatus";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => 3;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        /// <summary>
        /// Both rule lists are empty, unlike FactualCheckArticleRowCheckSenderText, which names
        /// FactualCheck in each. Of the six article-match definitions, only this one has no
        /// business rule in either list.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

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

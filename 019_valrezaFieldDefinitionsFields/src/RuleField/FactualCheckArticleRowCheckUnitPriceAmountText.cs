/*
 * Defines a head-data rule field of the article-matching factual check rules. It is listed in both
 * the when- and then-rules of FactualCheck and covers invoice and order-confirmation table lines.
 * It applies to the three invoice doctypes and "Bestellung". It is not configurable, trainable,
 * completable or mandatory-capable, and its Order of 6 is the highest among the article-match
 * fields.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckArticleRowCheckUnitPriceAmountText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Sachliche Prüfregeln (Artikelabgleich) ";

        public override string TaskCategory => "Sachlich freigeben oder ablehnen";

        public override string InternalName => "FactualCheckArticleRowCheckUnitPriceAmountText";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => 6;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>()
        {
            BusinessRule.FactualCheck
        };

        /// <summary>
        /// This then-rule entry is what sets it apart from
        /// FactualCheckArticleRowCheckUnitPriceAmountStatus, whose then-list is empty. All their
        /// other values except InternalName and Order are the same.
        /// </summary>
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

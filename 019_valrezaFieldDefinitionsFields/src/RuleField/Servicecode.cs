/*
 * Declares the Servicecode reference field as constant FieldDefinition overrides. It is
 * configurable, trainable and completable, may be mandatory and is head data, with no explicit
 * Order. The accounting rule may test it in when-parts, and the line categorization rule may use
 * it in then-parts.
 */
namespace valreza.FieldDefinitions.Fields.RuleField
{
    using System.Collections.Generic;

    public class Servicecode : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Referenzen";

        public override string TaskCategory => "Global";

        public override string InternalName => "Servicecode";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.Accounting };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { BusinessRule.LineCategorization };

        /// <summary>
        /// Four table line types: the data lines of invoice and order-confirmation blocks, plus
        /// accounting and commodities-management data, with no headline or sum lines.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData,
                                                                                           TableLineType.OrderConfirmationData,
                                                                                           TableLineType.AccountingData,
                                                                                           TableLineType.CommoditiesManagementDeliveredData };

        /// <summary>
        /// The same thirteen document types as the RuleCondition fields; every read builds a new
        /// list, so callers cannot alter the definition through it.
        /// </summary>
        public override IList<string> Doctypes => new List<string> { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein", "Mahnung", "Zahlungsavis", "Lastschriftavis", "Kontoauszug", "Beleganhang", "Sonstige" };
    }
}

/*
 * Declares the Project rule field as constant FieldDefinition overrides. It is configurable,
 * trainable and completable, may be mandatory, is a head data field and has a fixed Order of 6.
 * The distribution rule may test it in when-parts and the accounting rule may use it in
 * then-parts, across eight table line types and nine document types.
 */
namespace valreza.FieldDefinitions.Fields.RuleField
{
    using System.Collections.Generic;

    public class Project : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Buchen (Wenn-Dann-Regeln: Kontierung)";

        public override string TaskCategory => "Buchen";

        public override string InternalName => "Project";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// This is an explicit position: SenderOfGoods uses 8, ReceiverOfGoods 9 and
        /// ReceiverOfInvoice 10, so an ascending sort on Order puts Project before all three.
        /// </summary>
        public override int Order => 6;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.Distribution };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { BusinessRule.Accounting };

        /// <summary>
        /// Covers the headline, data and sum lines of invoice and delivery-note blocks, plus two
        /// data-only line types; each read builds a new list.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceBlockHeadline,
                                                                                           TableLineType.InvoiceData,
                                                                                           TableLineType.InvoiceBlockSum,
                                                                                           TableLineType.DeliveryNoteBlockHeadline,
                                                                                           TableLineType.DeliveryNoteData,
                                                                                           TableLineType.DeliveryNoteBlockSum,
                                                                                           TableLineType.AccountingData,
                                                                                           TableLineType.CommoditiesManagementDeliveredData };

        public override IList<string> Doctypes => new List<string> { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Auftragsbestätigung", "Lieferschein", "Mahnung", "Beleganhang", "Sonstige" };
    }
}

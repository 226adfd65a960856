/*
 * Declares PostingAccount as a configurable, trainable head field for posting. Distribution rules
 * can test it and accounting rules set it. It covers four table line types and four invoice-like
 * document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class PostingAccount : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Buchen (Wenn-Dann-Regeln: Kontierung)";
        public override string TaskCategory => "Buchen";
        public override string InternalName => "PostingAccount";
        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 1 is the lowest position here and is shared with LineCategory.
        /// </summary>
        public override int Order => 1;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() {
            BusinessRule.Distribution
        };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() {
            BusinessRule.Accounting
        };
        /// <summary>
        /// This list includes CommoditiesManagementDeliveredData, which PostingText also lists but
        /// PostingText2 does not.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() {
            TableLineType.InvoiceBlockHeadline,
            TableLineType.InvoiceData,
            TableLineType.AccountingData,
            TableLineType.CommoditiesManagementDeliveredData,
        };
        /// <summary>
        /// These are the three names used by PayLock and PaymentType, plus Gutschrift.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift"
        };
    }
}

/*
 * Declares two posting-text fields, PostingText and PostingText2. Both are configurable, trainable
 * head fields that accounting rules set. They share category, flags and document types, and differ
 * in InternalName, Order and one table line type. Each class is separate, so a change to one is
 * not carried over to the other.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    /// <summary>
    /// This is the first posting text. Its InternalName matches the class name, even though the
    /// file name is plural.
    /// </summary>
    public class PostingText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Buchen (Wenn-Dann-Regeln: Kontierung)";
        public override string TaskCategory => "Buchen";
        public override string InternalName => "PostingText";
        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 14 follows PayLock at 13 and comes before PostingText2 at 15.
        /// </summary>
        public override int Order => 14;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        /// <summary>
        /// The when-list is empty, so this posting text cannot be tested as a rule condition.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() {
            BusinessRule.Accounting
        };
        /// <summary>
        /// There are five table line types, including CommoditiesManagementDeliveredData and
        /// InvoiceBlockSum. InvoiceBlockSum appears only on the two posting text fields in this
        /// document.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() {
            TableLineType.InvoiceBlockHeadline,
            TableLineType.InvoiceData,
            TableLineType.InvoiceBlockSum,
            TableLineType.AccountingData,
            TableLineType.CommoditiesManagementDeliveredData
        };
        /// <summary>
        /// There are six names: the three invoice types plus Gutschrift, Mahnung and Zahlungsavis.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { 
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift",
            "Mahnung",
            "Zahlungsavis",
        };
    }
    /// <summary>
    /// This is the second posting text. It matches PostingText except for Order 15 and a table line
    /// list without CommoditiesManagementDeliveredData.
    /// </summary>
    public class PostingText2 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Buchen (Wenn-Dann-Regeln: Kontierung)";
        public override string TaskCategory => "Buchen";
        public override string InternalName => "PostingText2";
        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 15 comes directly after PostingText at 14.
        /// </summary>
        public override int Order => 15;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        /// <summary>
        /// This when-list is also empty, so PostingText2 cannot be tested as a rule condition
        /// either.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() {
            BusinessRule.Accounting
        };
        /// <summary>
        /// There are four table line types; CommoditiesManagementDeliveredData is listed on
        /// PostingText but not here.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() {
            TableLineType.InvoiceBlockHeadline,
            TableLineType.InvoiceData,
            TableLineType.InvoiceBlockSum,
            TableLineType.AccountingData,
        };
        /// <summary>
        /// These are the same six names as PostingText, but each class builds its own copy, so the
        /// two lists must be edited separately.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift",
            "Mahnung",
            "Zahlungsavis",
        };
    }
}

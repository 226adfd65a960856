/*
 * Declares ContactAtReceiver as a Distribution field that Distribution rules can both test and
 * set. Its TaskCategory is "Verteilen", not "Global" like the other Distribution fields here.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class ContactAtReceiver : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Verteilen (Wenn-Dann-Regeln: Verteilung)";

        public override string TaskCategory => "Verteilen";

        public override string InternalName => "ContactAtReceiver";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// int.MaxValue, larger than every numbered Order in this document.
        /// </summary>
        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        /// <summary>
        /// Distribution appears in both rule lists, so the same business rule can test this field
        /// and set it.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Distribution
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
            BusinessRule.Distribution
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceData,
            TableLineType.AccountingData
        };

        /// <summary>
        /// Empty, so this field names no document type. Each read returns a new empty list.
        /// </summary>
        public override IList<string> Doctypes => new List<string>();
    }
}

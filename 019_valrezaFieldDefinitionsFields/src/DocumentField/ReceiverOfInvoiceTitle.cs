/*
 * Defines the invoice receiver's title with the same flags as the other invoice-receiver person
 * fields and a single allowed table line type, the invoice block headline.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    /// <summary>
    /// Titel des Rechnungsempfängers
    /// </summary>
    public class ReceiverOfInvoiceTitle : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Rechnungsempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverOfInvoiceTitle";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 5 places Title after Salutation at 4 and before FirstName at 6. ReceiverTitle
        /// repeats the value 5 in the document-receiver category.
        /// </summary>
        public override int Order => 5;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        /// <summary>
        /// Receiver is the one rule listed for when-rules. Both rule lists are rebuilt on every
        /// access.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.Receiver };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> {};
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceBlockHeadline };
        public override IList<string> Doctypes => new List<string> {};
    }
}

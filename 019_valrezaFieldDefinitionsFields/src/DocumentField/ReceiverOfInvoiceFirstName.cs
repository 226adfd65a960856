/*
 * Defines the invoice receiver's first name as a document field using constant overrides only. It
 * shares every flag with the surname, title, salutation, street and zip classes of the same
 * category; only InternalName and Order differ.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    /// <summary>
    /// Vorname des Rechnungsempfängers
    /// </summary>
    public class ReceiverOfInvoiceFirstName : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Rechnungsempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverOfInvoiceFirstName";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 6 sits between Title at 5 and Surname at 7 in the same FieldCategory.
        /// </summary>
        public override int Order => 6;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.Receiver };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> {};
        /// <summary>
        /// Only InvoiceBlockHeadline is allowed. Department and Description, by contrast, also
        /// allow data lines and the delivery note, order and order confirmation blocks.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceBlockHeadline };
        public override IList<string> Doctypes => new List<string> {};
    }
}

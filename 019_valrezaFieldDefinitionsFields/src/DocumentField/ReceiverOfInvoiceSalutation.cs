/*
 * Defines the invoice receiver's salutation as a non-trainable, non-configurable document field
 * whose every property returns a fixed value. Only InternalName and Order set it apart from the
 * title, name, street and zip classes of the same category.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    /// <summary>
    /// Anrede des Rechnungsempfängers
    /// </summary>
    public class ReceiverOfInvoiceSalutation : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Rechnungsempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverOfInvoiceSalutation";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 4 follows Department at 3 and precedes Title at 5 among the invoice-receiver
        /// address fields.
        /// </summary>
        public override int Order => 4;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.Receiver };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> {};
        /// <summary>
        /// The getter creates a fresh one-element list on each read, so two reads never return the
        /// same list instance.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceBlockHeadline };
        public override IList<string> Doctypes => new List<string> {};
    }
}

/*
 * Defines the document receiver's salutation in "Adressdatenermittlung (Dokumentenempfänger)" with
 * fixed values. It mirrors ReceiverOfInvoiceSalutation except for the category, InternalName and
 * an empty TableLineTypes list.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    /// <summary>
    /// Anrede des Empfängers
    /// </summary>
    public class ReceiverSalutation : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Dokumentenempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverSalutation";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 4 is the lowest value among the document-receiver classes here, which use 4, 5, 7,
        /// 9 and 10.
        /// </summary>
        public override int Order => 4;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.Receiver };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> {};
        /// <summary>
        /// The table line type list is empty here, while the invoice-receiver counterpart allows
        /// InvoiceBlockHeadline.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { };
        public override IList<string> Doctypes => new List<string> {};
    }
}

/*
 * Declares the document-sender phone number as a fixed FieldDefinition: a completable
 * classification field, not head data, that is not configurable, trainable or mandatory-capable
 * and is tied to the Sender business rule for when-rules.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class SenderPhoneDocument : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Dokumentenabsender)";
        public override string TaskCategory => "Global";
        public override string InternalName => "SenderPhoneDocument";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 9 is the highest of the document-sender fields here: Street 2, Zip 3, VatId 6,
        /// TaxNo 8, Phone 9.
        /// </summary>
        public override int Order => 9;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>{BusinessRule.Sender};
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        /// <summary>
        /// Unlike the goods-sender fields, which list InvoiceBlockHeadline, every document-sender
        /// field returns an empty list here.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        public override IList<string> Doctypes => new List<string>();
    }
}

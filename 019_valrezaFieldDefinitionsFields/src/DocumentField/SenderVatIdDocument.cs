/*
 * Declares the document-sender VAT ID as a fixed FieldDefinition: a completable classification
 * field, not head data, that is not configurable, trainable or mandatory-capable and is linked to
 * the Sender business rule for when-rules.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class SenderVatIdDocument : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Dokumentenabsender)";
        public override string TaskCategory => "Global";
        public override string InternalName => "SenderVatIdDocument";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 6 falls between SenderZipDocument (3) and SenderTaxNoDocument (8); values 4, 5 and
        /// 7 are unused by the document-sender fields here.
        /// </summary>
        public override int Order => 6;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>{BusinessRule.Sender};
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        public override IList<string> Doctypes => new List<string>();
    }
}

/*
 * Declares the document-sender tax number as a fixed FieldDefinition: a completable classification
 * field, not head data, that is not configurable, trainable or mandatory-capable and is linked to
 * the Sender business rule for when-rules.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class SenderTaxNoDocument : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Dokumentenabsender)";
        public override string TaskCategory => "Global";
        public override string InternalName => "SenderTaxNoDocument";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 8 sits between SenderVatIdDocument (6) and SenderPhoneDocument (9) in the same
        /// FieldCategory.
        /// </summary>
        public override int Order => 8;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>{BusinessRule.Sender};
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        /// <summary>
        /// Empty, as for the other document-sender fields.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        public override IList<string> Doctypes => new List<string>();
    }
}

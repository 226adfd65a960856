/*
 * Declares the document-sender street as a fixed FieldDefinition: a completable classification
 * field, not head data, that is not configurable, trainable or mandatory-capable, tied to the
 * Sender business rule for when-rules.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class SenderStreetDocument : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Dokumentenabsender)";
        public override string TaskCategory => "Global";
        public override string InternalName => "SenderStreetDocument";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 2 is the lowest among the document-sender fields, ahead of SenderZipDocument (3).
        /// </summary>
        public override int Order => 2;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>{BusinessRule.Sender};
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        /// <summary>
        /// No table line types are listed, so this field is linked to none of them.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        public override IList<string> Doctypes => new List<string>();
    }
}

/*
 * Supplies fixed metadata for the first-name field of the document-receiver group as
 * FieldDefinition overrides; it matches ReceiverDescription and ReceiverName except for
 * InternalName and Order.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ReceiverFirstName : FieldDefinition
    {
        public override MainCategory MainCategory => valreza.FieldDefinitions.MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Dokumentenempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverFirstName";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 6 leaves a gap after ReceiverName at 2, and the goods-receiver classes use the
        /// same number for their first-name field.
        /// </summary>
        public override int Order => 6;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;

        /// <summary>
        /// Because the property is expression-bodied, each read builds a new one-item list, so
        /// editing the result never changes this definition.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Receiver
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
        };

        public override IList<string> Doctypes => new List<string>
        {
        };
    }
}

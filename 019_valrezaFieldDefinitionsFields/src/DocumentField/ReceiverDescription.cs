/*
 * Supplies fixed metadata for the description field of the document-receiver group by overriding
 * FieldDefinition members with constants and newly built lists; it holds no state and makes no
 * calls.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ReceiverDescription : FieldDefinition
    {
        public override MainCategory MainCategory => valreza.FieldDefinitions.MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Dokumentenempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverDescription";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 1 places this field first in its FieldCategory, ahead of ReceiverName at 2 and
        /// ReceiverFirstName at 6, which carry the same category text.
        /// </summary>
        public override int Order => 1;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;

        /// <summary>
        /// The only rule listed is Receiver, and the three lists below are empty rather than null.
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

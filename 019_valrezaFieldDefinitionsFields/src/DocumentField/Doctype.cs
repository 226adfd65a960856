/*
 * Describes the document type field as a head field with every capability flag false, an empty
 * category string and every list empty.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class Doctype : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        /// <summary>
        /// An empty category string. DocumentSenderFingerprint uses "-" instead, and the two values
        /// compare unequal.
        /// </summary>
        public override string FieldCategory => "";

        public override string TaskCategory => "Global";

        public override string InternalName => "Doctype";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        /// <summary>
        /// int.MaxValue is the largest int, so no definition can carry a higher order. Several
        /// definitions here share this value.
        /// </summary>
        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
        };

        /// <summary>
        /// Returns an empty list, not null, just as the other three list properties do.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
        };
    }
}

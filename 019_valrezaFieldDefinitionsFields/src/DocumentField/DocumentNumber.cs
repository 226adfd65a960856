/*
 * Describes the document number as a head field in "Referenzen" with order 1, the lowest order in
 * these definitions, and with all four lists empty.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class DocumentNumber : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Referenzen";

        public override string TaskCategory => "Global";

        public override string InternalName => "DocumentNumber";

        /// <summary>
        /// The only true flag among the four capabilities. Trainable, Completable and
        /// CanBeMandatory are all false, so the field is configurable without being trainable or
        /// completable.
        /// </summary>
        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => 1;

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
        /// Empty list, not null, so callers that enumerate it see no document types.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
        };
    }
}

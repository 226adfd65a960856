/*
 * Describes the total gross weight as a head field in the "Gewichte" category, limited to the
 * single document type "Lieferschein", with all capability flags true and order 2.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class GrossTotalWeight : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Gewichte";

        public override string TaskCategory => "Global";

        public override string InternalName => "GrossTotalWeight";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        public override int Order => 2;

        /// <summary>
        /// Head data with no line types. GrossWeight, which has the same order 2, is line data with
        /// two delivery note line types.
        /// </summary>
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
        /// A single entry; no invoice or order types are listed.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Lieferschein"
        };
    }
}

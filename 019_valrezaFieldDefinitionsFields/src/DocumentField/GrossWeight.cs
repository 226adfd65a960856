/*
 * Describes the gross weight line field in "Gewichte" for "Lieferschein" documents only. It has
 * all capability flags true, order 2, and two delivery note line types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class GrossWeight : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Gewichte";

        public override string TaskCategory => "Global";

        public override string InternalName => "GrossWeight";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        public override int Order => 2;

        /// <summary>
        /// False, unlike GrossTotalWeight, which shares this category, order and document type but
        /// is head data.
        /// </summary>
        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
        };

        /// <summary>
        /// Delivery note data and block sum lines; no headline type is listed.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.DeliveryNoteData,
            TableLineType.DeliveryNoteBlockSum
        };

        public override IList<string> Doctypes => new List<string>
        {
            "Lieferschein"
        };
    }
}

/*
 * Declares a line-level weight field in Gewichte that is not head data. It is listed for delivery
 * note data and block sum lines, and only for Lieferschein documents.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class NetWeight : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Gewichte";

        public override string TaskCategory => "Global";

        public override string InternalName => "NetWeight";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        public override int Order => 1;

        /// <summary>
        /// False here, while NetTotalWeight, with the same Order and category, is head data.
        /// </summary>
        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// Lists delivery note data and block sum lines only, with no headline line.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.DeliveryNoteData, TableLineType.DeliveryNoteBlockSum };

        public override IList<string> Doctypes => new List<string>() { "Lieferschein" };
    }
}

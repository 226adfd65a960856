/*
 * Declares a head-data weight field in the Gewichte category that is configurable, trainable,
 * completable and able to be mandatory. It is valid only on Lieferschein documents.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class NetTotalWeight : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Gewichte";

        public override string TaskCategory => "Global";

        public override string InternalName => "NetTotalWeight";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// NetWeight also uses Order 1 in Gewichte; the two differ in IsHeadDataField and in table
        /// line types.
        /// </summary>
        public override int Order => 1;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// Empty, so this field names no table line type, unlike NetWeight.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        public override IList<string> Doctypes => new List<string>() { "Lieferschein" };
    }
}

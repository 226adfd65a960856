/*
 * Declares the configurable classification field "ReceiverOrganizationvalreZa2" in
 * "Stammdatenrecherche" for the "Global" task category. It is not head data, cannot be trained,
 * completed or made mandatory, and has no business rules, table line types or document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class ReceiverOrganizationvalreZa2 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;

        public override string FieldCategory => "Stammdatenrecherche";

        public override string TaskCategory => "Global";

        public override string InternalName => "ReceiverOrganizationvalreZa2";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        /// <summary>
        /// Order is int.MaxValue, the largest int, so an ascending sort places this field after any
        /// field with a smaller Order.
        /// </summary>
        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => true;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            
        };

        public override IList<string> Doctypes => new List<string>
        {
            
        };
    }
}

/*
 * Declares "ReceiverOrganizationvalreZa7", the highest-numbered of the configurable
 * ReceiverOrganizationvalreZa classification fields. It is not head data and names no business
 * rule, table line type or document type.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class ReceiverOrganizationvalreZa7 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;

        public override string FieldCategory => "Stammdatenrecherche";

        public override string TaskCategory => "Global";

        public override string InternalName => "ReceiverOrganizationvalreZa7";

        /// <summary>
        /// Configurable is the only capability flag set here. Trainable, Completable and
        /// CanBeMandatory stay false, as they do in variants 2 to 6.
        /// </summary>
        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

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

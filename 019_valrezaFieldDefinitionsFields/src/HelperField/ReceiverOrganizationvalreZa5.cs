/*
 * Declares "ReceiverOrganizationvalreZa5" as a configurable classification field in
 * "Stammdatenrecherche" that is not head data. It cannot be trained, completed or made mandatory
 * and lists no business rules, table line types or document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class ReceiverOrganizationvalreZa5 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;

        public override string FieldCategory => "Stammdatenrecherche";

        public override string TaskCategory => "Global";

        public override string InternalName => "ReceiverOrganizationvalreZa5";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => false;

        /// <summary>
        /// It shares the classification flag with ReceiverType, but unlike ReceiverType it is
        /// configurable and sits in the "Stammdatenrecherche" category.
        /// </summary>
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

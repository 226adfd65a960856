/*
 * Declares the helper field "13b_Suchfeld", which matches the "13b" definition property for
 * property except for its internal name. It has the same category strings and FormalCheck as its
 * only when-rule business rule, and none of its configurable, trainable, completable or mandatory
 * flags is set.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class Paragraph13b_Suchfeld : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;

        public override string FieldCategory => "Formale Prüfregeln (Detailprüfungen)?";

        public override string TaskCategory => "Buchen";

        public override string InternalName => "13b_Suchfeld";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FormalCheck };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

        /// <summary>
        /// Every read of these expression-bodied properties builds a new list, so anything added to
        /// a returned list is gone on the next read.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            
        };

        public override IList<string> Doctypes => new List<string>
        {
            
        };
    }
}

/*
 * Declares a non-configurable head-data helper field definition whose only when-rule business rule
 * is FormalCheck. Every member returns a constant or a newly built list.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class EUErwerb : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;
        public override string FieldCategory => "Formale Prüfregeln (Detailprüfungen)?";
        public override string TaskCategory => "Buchen";
        public override string InternalName => "EUErwerb";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        public override int Order => int.MaxValue;
        /// <summary>
        /// IsHeadDataField is true here, unlike the position-data helpers, while TableLineTypes
        /// stays empty.
        /// </summary>
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// Each read builds a new one-item list. EUErwerb_Suchfeld returns the same item, and the
        /// two definitions differ only in InternalName.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.FormalCheck
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        public override IList<string> Doctypes => new List<string>();
    }
}

/*
 * Declares a non-configurable head-data helper field definition whose settings match EUErwerb
 * except for InternalName. Because the two are separate classes, a change to one is not carried
 * over to the other.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class EUErwerb_Suchfeld : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;
        public override string FieldCategory => "Formale Prüfregeln (Detailprüfungen)?";
        public override string TaskCategory => "Buchen";
        /// <summary>
        /// InternalName is the only member that sets this class apart from EUErwerb.
        /// </summary>
        public override string InternalName => "EUErwerb_Suchfeld";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// A fresh single-entry list is returned on every read, so callers can modify it without
        /// affecting this definition or any later read.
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

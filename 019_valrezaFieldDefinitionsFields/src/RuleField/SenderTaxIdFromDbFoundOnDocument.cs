/*
 * Declares a completable, non-configurable field for formal-check when-rules on "Rechnung"
 * documents as constant FieldDefinition overrides.
 */
namespace valreza.FieldDefinitions.Fields.RuleField
{
    using System.Collections.Generic;

    public class SenderTaxIdFromDbFoundOnDocument : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Formale Prüfregeln (Detailprüfungen)";

        public override string TaskCategory => "Formal freigeben oder ablehnen";

        public override string InternalName => "SenderTaxIdFromDbFoundOnDocument";

        public override bool Configurable => false;

        public override bool Trainable => false;

        /// <summary>
        /// This is true, while SenderVatIdFromDbFoundOnDocument returns false; otherwise the two
        /// differ only in IsHeadDataField and InternalName.
        /// </summary>
        public override bool Completable => true;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        /// <summary>
        /// This is false, whereas SenderVatIdFromDbFoundOnDocument and
        /// ReceiverVatIdFromDbFoundOnDocument are head data fields.
        /// </summary>
        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.FormalCheck };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };

        public override IList<string> Doctypes => new List<string> { "Rechnung" };
    }
}

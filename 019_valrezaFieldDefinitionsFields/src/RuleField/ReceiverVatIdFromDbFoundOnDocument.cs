/*
 * Declares a non-configurable head data field as constant FieldDefinition overrides, usable only
 * in when-parts of the formal check rule and only for the document type "Rechnung".
 */
namespace valreza.FieldDefinitions.Fields.RuleField
{
    using System.Collections.Generic;

    public class ReceiverVatIdFromDbFoundOnDocument : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Formale Prüfregeln (Detailprüfungen)";

        public override string TaskCategory => "Formal freigeben oder ablehnen";

        public override string InternalName => "ReceiverVatIdFromDbFoundOnDocument";

        public override bool Configurable => false;

        public override bool Trainable => false;

        /// <summary>
        /// Completable and IsHeadDataField are the only flags set to true. The _TEXT variant
        /// returns false for Completable and otherwise matches this class except for its internal
        /// name.
        /// </summary>
        public override bool Completable => true;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.FormalCheck };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };

        public override IList<string> Doctypes => new List<string> { "Rechnung" };
    }
}

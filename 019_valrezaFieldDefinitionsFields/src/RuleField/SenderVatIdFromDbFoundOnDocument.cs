/*
 * Declares a head data field for formal-check when-rules on "Rechnung" documents as constant
 * FieldDefinition overrides; every flag apart from IsHeadDataField is false.
 */
namespace valreza.FieldDefinitions.Fields.RuleField
{
    using System.Collections.Generic;

    public class SenderVatIdFromDbFoundOnDocument : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Formale Prüfregeln (Detailprüfungen)";

        public override string TaskCategory => "Formal freigeben oder ablehnen";

        public override string InternalName => "SenderVatIdFromDbFoundOnDocument";

        public override bool Configurable => false;

        public override bool Trainable => false;

        /// <summary>
        /// This is false, unlike ReceiverVatIdFromDbFoundOnDocument, whose values otherwise match
        /// this class apart from InternalName.
        /// </summary>
        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        /// <summary>
        /// The formal check rule is the only business rule listed, and only for when-parts; each
        /// read yields a new one-element list.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.FormalCheck };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };

        public override IList<string> Doctypes => new List<string> { "Rechnung" };
    }
}

/*
 * Declares a non-configurable, completable head data field as constant FieldDefinition overrides.
 * It is usable only in when-parts of the formal check rule and only for "Rechnung" documents.
 */
namespace valreza.FieldDefinitions.Fields.RuleField
{
    using System.Collections.Generic;

    public class SenderBankDataFromDbFoundOnDocument : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Formale Prüfregeln (Detailprüfungen)";

        public override string TaskCategory => "Formal freigeben oder ablehnen";

        public override string InternalName => "SenderBankDataFromDbFoundOnDocument";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        /// <summary>
        /// This is true here but false in the _TEXT variant, which also differs in Completable.
        /// ReceiverVatIdFromDbFoundOnDocument_TEXT, by contrast, stays a head data field.
        /// </summary>
        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.FormalCheck };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };

        public override IList<string> Doctypes => new List<string> { "Rechnung" };
    }
}

/*
 * Declares a head data field for the document type "Rechnung" as constant FieldDefinition
 * overrides. Every other flag is false, and no business rules or table line types are attached.
 */
namespace valreza.FieldDefinitions.Fields.RuleField
{
    using System.Collections.Generic;

    public class SenderBankDataFoundOnDocument : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Formal freigeben oder ablehnen (Wenn-Dann-Regeln: Formale Prüfung)";

        public override string TaskCategory => "Global";

        public override string InternalName => "SenderBankDataFoundOnDocument";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        /// <summary>
        /// This list is empty, unlike SenderBankDataFromDbFoundOnDocument, which lists the formal
        /// check rule for when-parts, so no business rule is tied to this field.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };

        public override IList<string> Doctypes => new List<string> { "Rechnung" };
    }
}

/*
 * Declares the text companion of ReceiverVatIdFromDbFoundOnDocument as constant FieldDefinition
 * overrides. It matches that class in every value except InternalName and Completable.
 */
namespace valreza.FieldDefinitions.Fields.RuleField
{
    using System.Collections.Generic;

    public class ReceiverVatIdFromDbFoundOnDocument_TEXT : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Formale Prüfregeln (Detailprüfungen)";

        public override string TaskCategory => "Formal freigeben oder ablehnen";

        /// <summary>
        /// The name differs from the base field's InternalName only by the _TEXT suffix.
        /// </summary>
        public override string InternalName => "ReceiverVatIdFromDbFoundOnDocument_TEXT";

        public override bool Configurable => false;

        public override bool Trainable => false;

        /// <summary>
        /// Every capability flag except IsHeadDataField is false for this field.
        /// </summary>
        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        /// <summary>
        /// The formal check rule is the only business rule that may use this field, and only in a
        /// when-part.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.FormalCheck };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };

        public override IList<string> Doctypes => new List<string> { "Rechnung" };
    }
}

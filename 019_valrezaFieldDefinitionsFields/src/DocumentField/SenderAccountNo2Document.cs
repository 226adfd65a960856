/*
 * Defines the second sender account number with fixed values that differ from the first only in
 * InternalName and Order.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    /// <summary>
    /// Dokumentabsender Kontonr. 2
    /// </summary>
    public class SenderAccountNo2Document : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Dokumentenabsender)";
        public override string TaskCategory => "Global";
        public override string InternalName => "SenderAccountNo2Document";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 18 = 14 + 2 × 2. The odd value 19 that follows is not used by any class in this
        /// document.
        /// </summary>
        public override int Order => 18;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        /// <summary>
        /// Only the Sender rule is offered for when-rules, and a new list is built on each access.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.Sender };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> {};
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { };
        public override IList<string> Doctypes => new List<string> {};
    }
}

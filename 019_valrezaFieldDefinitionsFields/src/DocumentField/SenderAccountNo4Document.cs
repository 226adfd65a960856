/*
 * Defines the fourth sender account number with the same constant flags as the other sender
 * account classes, changing only InternalName and Order.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    /// <summary>
    /// Dokumentabsender Kontonr. 4
    /// </summary>
    public class SenderAccountNo4Document : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Dokumentenabsender)";
        public override string TaskCategory => "Global";
        public override string InternalName => "SenderAccountNo4Document";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 22 = 14 + 2 × 4. No class in this document takes 23.
        /// </summary>
        public override int Order => 22;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        /// <summary>
        /// When-rules may use this field only under Sender, and each read returns a fresh list.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.Sender };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> {};
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { };
        public override IList<string> Doctypes => new List<string> {};
    }
}

/*
 * Defines the first account number of the document sender as a constant field in
 * "Adressdatenermittlung (Dokumentenabsender)". Unlike the receiver classes, it is tied to the
 * Sender business rule rather than Receiver.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    /// <summary>
    /// Dokumentabsender Kontonr. 1 
    /// </summary>
    public class SenderAccountNo1Document : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Dokumentenabsender)";
        public override string TaskCategory => "Global";
        public override string InternalName => "SenderAccountNo1Document";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// The account numbers n = 1 to 5 use Order 14 + 2n, so n = 1 gives 16. The next value, 17,
        /// belongs to SenderBankCode1Document.
        /// </summary>
        public override int Order => 16;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        /// <summary>
        /// Sender is the only rule for when-rules, and the then-rule list is empty.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.Sender };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> {};
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { };
        public override IList<string> Doctypes => new List<string> {};
    }
}

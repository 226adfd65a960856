/*
 * Defines the receiver-company field in the receiver address category. It is a classification
 * field, not head data. It is completable but not trainable, configurable or allowed to be
 * mandatory, and it is tied to the Receiver business rule on the when side.
 */
using valreza.Translation;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ReceiverCompany : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Dokumentenempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverCompany";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 3 is the lowest of the shown receiver fields, which also use 8, 11 and 12.
        /// </summary>
        public override int Order => 3;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        /// <summary>
        /// Receiver is the only when-side rule, and the then-side list stays empty.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.Receiver};
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { };
        /// <summary>
        /// The empty doc-type list is shared by every shown receiver field.
        /// </summary>
        public override IList<string> Doctypes => new List<string> { };
    }
}

/*
 * Defines the receiver-department field in the receiver address category. It is a classification
 * field, not head data. It is completable but not trainable, configurable or allowed to be
 * mandatory, and it carries the Receiver business rule on the when side only.
 */
using System.Collections.Generic;
using valreza.Translation;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ReceiverDepartment : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Dokumentenempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverDepartment";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 8 falls between ReceiverCompany at 3 and ReceiverCity at 11 among the shown
        /// receiver fields.
        /// </summary>
        public override int Order => 8;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        /// <summary>
        /// The when-side list holds only Receiver, and the then-side list is empty.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.Receiver};
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { };
        /// <summary>
        /// As with the other receiver fields, no doc types are listed.
        /// </summary>
        public override IList<string> Doctypes => new List<string> { };
    }
}

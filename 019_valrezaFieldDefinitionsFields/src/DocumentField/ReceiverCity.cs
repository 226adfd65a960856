/*
 * Defines the receiver-city field in the receiver address category. It is a classification field
 * rather than head data. It is completable but not trainable, configurable or allowed to be
 * mandatory, and it is listed for the Receiver business rule on the when side.
 */
using valreza.Translation;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ReceiverCity : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Dokumentenempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverCity";
        public override bool Configurable => false;
        /// <summary>
        /// Trainable is false for all four shown receiver fields, unlike the other definitions
        /// here.
        /// </summary>
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        public override int Order => 11;
        public override bool IsHeadDataField => false;
        /// <summary>
        /// IsClassificationField true with IsHeadDataField false is the combination shared by the
        /// shown receiver fields.
        /// </summary>
        public override bool IsClassificationField => true;
        /// <summary>
        /// Receiver is the only when-side rule, and the then-side list is empty.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.Receiver};
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { };
        public override IList<string> Doctypes => new List<string> { };
    }
}

/*
 * Defines the receiver-country field in the receiver address category. It is a classification
 * field rather than head data. It is completable, not trainable, not configurable and cannot be
 * made mandatory, and it is listed for the Receiver business rule on the when side.
 */
using System.Collections.Generic;
using valreza.Translation;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ReceiverCountry : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Adressdatenermittlung (Dokumentenempfänger)";
        public override string TaskCategory => "Global";
        public override string InternalName => "ReceiverCountry";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 12 is the highest among the shown receiver fields, just after ReceiverCity at 11.
        /// </summary>
        public override int Order => 12;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        /// <summary>
        /// Receiver is the only when-side rule; no then-side rule is listed.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.Receiver};
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { };
        /// <summary>
        /// No doc types, no table line types.
        /// </summary>
        public override IList<string> Doctypes => new List<string> { };
    }
}

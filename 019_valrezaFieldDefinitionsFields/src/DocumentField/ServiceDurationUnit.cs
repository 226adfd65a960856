/*
 * Declares the unit of the service duration as a line-level field in Positionsdaten; its flags and
 * empty lists match ServiceDuration exactly, and only the class and internal names differ.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ServiceDurationUnit : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Positionsdaten";
        public override string TaskCategory => "Global";
        public override string InternalName => "ServiceDurationUnit";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Same int.MaxValue as ServiceDuration, so the pair has no order between themselves from
        /// this value alone.
        /// </summary>
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        public override IList<string> Doctypes => new List<string>();
    }
}

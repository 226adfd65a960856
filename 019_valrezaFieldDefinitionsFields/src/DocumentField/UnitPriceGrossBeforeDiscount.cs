/*
 * Declares UnitPriceGrossBeforeDiscount as an inert definition with the same shape as
 * TotalPriceGrossBeforeDiscount: all flags false, every list empty and Order int.MaxValue.
 */
using valreza.CaptureThis.Common;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class UnitPriceGrossBeforeDiscount : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Positionsdaten";

        public override string TaskCategory => "Global";

        public override string InternalName => "UnitPriceGrossBeforeDiscount";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        /// <summary>
        /// int.MaxValue keeps this field from preceding any finite Order in an ascending sort.
        /// </summary>
        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// With empty line types and empty doctypes, this field is bound to no line or document
        /// type.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        public override IList<string> Doctypes => new List<string>();
    }
}

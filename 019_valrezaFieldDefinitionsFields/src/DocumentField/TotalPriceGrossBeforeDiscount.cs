/*
 * Declares TotalPriceGrossBeforeDiscount as an inert definition: every capability flag is false,
 * all four lists are empty and Order is int.MaxValue. Because Doctypes is empty, no Doktyp alias
 * appears among the imports.
 */
using valreza.CaptureThis.Common;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class TotalPriceGrossBeforeDiscount : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Positionsdaten";

        public override string TaskCategory => "Global";

        public override string InternalName => "TotalPriceGrossBeforeDiscount";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        /// <summary>
        /// int.MaxValue is no smaller than any other Order, so in an ascending sort this field
        /// never precedes one with a finite Order.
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

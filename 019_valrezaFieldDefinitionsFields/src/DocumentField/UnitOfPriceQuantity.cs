/*
 * Mirrors UnitOfPrice in every override except InternalName: it is trainable only, has Order
 * int.MaxValue and no doctypes, and uses OrderConfirmationData as its sole line type.
 */
using valreza.CaptureThis.Common;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class UnitOfPriceQuantity : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Positionsdaten";

        public override string TaskCategory => "Global";

        public override string InternalName => "UnitOfPriceQuantity";

        public override bool Configurable => false;

        public override bool Trainable => true;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        /// <summary>
        /// The same LineCategorization entry is used for both rule directions. Each get returns a
        /// fresh list, so the when and then lists never share an instance.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.LineCategorization };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { BusinessRule.LineCategorization };

        /// <summary>
        /// A single line type, so this field is bound to order confirmation data lines and nothing
        /// else.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.OrderConfirmationData };

        public override IList<string> Doctypes => new List<string>();
    }
}

/*
 * Declares UnitOfPrice as a trainable line field that cannot be configured, completed or made
 * mandatory. It has no doctypes and is tied only to OrderConfirmationData lines.
 */
using valreza.CaptureThis.Common;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class UnitOfPrice : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Positionsdaten";

        public override string TaskCategory => "Global";

        public override string InternalName => "UnitOfPrice";

        public override bool Configurable => false;

        public override bool Trainable => true;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        /// <summary>
        /// LineCategorization appears in both the when and then lists. Among the definitions here,
        /// only this class and UnitOfPriceQuantity fill a then list.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.LineCategorization };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { BusinessRule.LineCategorization };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.OrderConfirmationData };

        public override IList<string> Doctypes => new List<string>();
    }
}

/*
 * Supplies fixed metadata for the AdditionalCharge4 field through FieldDefinition overrides that
 * return constants or newly built lists. It holds no state and matches AdditionalCharge2 and
 * AdditionalCharge3 except for InternalName and Order.
 */
using valreza.FieldDefinitions;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class AdditionalCharge4 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Positionsdaten";
        public override string TaskCategory => "Global";
        public override string InternalName => "AdditionalCharge4";
        public override bool Configurable => false;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 23 is the highest in the 19 to 23 run shared with AdditionalChargeRate and
        /// AdditionalCharge1 to 3. In an ascending sort by Order, it comes last of those five.
        /// </summary>
        public override int Order => 23;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderData, TableLineType.OrderConfirmationData };
        /// <summary>
        /// Returns an empty list, as AdditionalCharge2 and AdditionalCharge3 also do.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { };
    }
}

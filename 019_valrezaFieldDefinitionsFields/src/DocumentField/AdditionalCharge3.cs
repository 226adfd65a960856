/*
 * Supplies fixed metadata for the AdditionalCharge3 field through FieldDefinition overrides that
 * return constants or newly built lists. It holds no state and matches AdditionalCharge2 except
 * for InternalName and Order.
 */
using valreza.FieldDefinitions;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class AdditionalCharge3 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Positionsdaten";
        public override string TaskCategory => "Global";
        public override string InternalName => "AdditionalCharge3";
        public override bool Configurable => false;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 22 places it one above AdditionalCharge2 (21) and one below AdditionalCharge4
        /// (23).
        /// </summary>
        public override int Order => 22;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderData, TableLineType.OrderConfirmationData };
        /// <summary>
        /// Returns an empty list, the same as AdditionalCharge2 and AdditionalCharge4, while
        /// AdditionalCharge1 lists seven document type strings.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { };
    }
}

/*
 * Supplies fixed metadata for the AdditionalCharge2 field through FieldDefinition overrides that
 * return constants or newly built lists. It holds no state and differs from AdditionalCharge1 only
 * in InternalName, Order and Doctypes.
 */
using valreza.FieldDefinitions;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class AdditionalCharge2 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Positionsdaten";
        public override string TaskCategory => "Global";
        public override string InternalName => "AdditionalCharge2";
        public override bool Configurable => false;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 21 places it one above AdditionalCharge1 (20) and one below AdditionalCharge3
        /// (22).
        /// </summary>
        public override int Order => 21;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderData, TableLineType.OrderConfirmationData };
        /// <summary>
        /// Returns an empty list, whereas AdditionalCharge1 returns seven document type strings for
        /// the same otherwise matching settings.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { };
    }
}

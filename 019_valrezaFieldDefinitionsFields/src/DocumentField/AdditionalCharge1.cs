/*
 * Supplies fixed metadata for the AdditionalCharge1 field by overriding FieldDefinition members
 * with constants or freshly built lists. It keeps no state, so its members can be read in any
 * order and return the same values each time.
 */
using valreza.FieldDefinitions;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class AdditionalCharge1 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Positionsdaten";
        public override string TaskCategory => "Global";
        public override string InternalName => "AdditionalCharge1";
        public override bool Configurable => false;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 20 sits between AdditionalChargeRate (19) and AdditionalCharge2 (21). The rate and
        /// the four charge fields take the unbroken run 19 to 23.
        /// </summary>
        public override int Order => 20;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };
        /// <summary>
        /// Each read builds a new list, so a caller that adds to or removes from the result changes
        /// only the list it was handed. All four entries are data-line types, with no block
        /// headline or block sum types.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderData, TableLineType.OrderConfirmationData };
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein" };
    }
}

/*
 * Defines the gross unit price of a line item by constant FieldDefinition overrides, enabled for
 * configuration, training, completion and mandatory use. It feeds only the Accounting when-rule,
 * not Distribution as the gross total does. It covers four table line types and seven doctypes.
 */
using Doktyp = valreza.CaptureThis.Common.Recognition.InternalNameDoctypeMapper;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class UnitPriceGross : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Positionsdaten";

        public override string TaskCategory => "Global";

        public override string InternalName => "UnitPriceGross";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 12 follows UnitPriceNet at 11 and precedes TotalPriceNetBeforeDiscount at 13.
        /// </summary>
        public override int Order => 12;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.Accounting };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// The four plain data line types, without CommoditiesManagementDeliveredData, which
        /// UnitPriceNet lists.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderData, TableLineType.OrderConfirmationData };
        public override IList<string> Doctypes => new List<string>() { Doktyp.Rechnung.ToString(), Doktyp.Teilrechnung.ToString(), Doktyp.Schlussrechnung.ToString(), Doktyp.Gutschrift.ToString(), Doktyp.Bestellung.ToString(), Doktyp.Auftragsbestätigung.ToString(), Doktyp.Lieferschein.ToString() };
    }
}

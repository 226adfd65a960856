/*
 * Defines the unit-of-measure field for line items via constant FieldDefinition overrides. It is
 * fully enabled for configuration, training, completion and mandatory use and joins no business
 * rules. It covers six table line types and seven doctypes.
 */
using Doktyp = valreza.CaptureThis.Common.Recognition.InternalNameDoctypeMapper;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class Unit : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Positionsdaten";

        public override string TaskCategory => "Global";

        public override string InternalName => "Unit";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 9 is the lowest finite Order among the Positionsdaten fields here, one below
        /// UnitPriceNetBeforeDiscount's 10.
        /// </summary>
        public override int Order => 9;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// AccountingData is included here, which none of the price fields with a finite Order
        /// lists.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderData, TableLineType.OrderConfirmationData, TableLineType.AccountingData, TableLineType.CommoditiesManagementDeliveredData };
        public override IList<string> Doctypes => new List<string>() { Doktyp.Rechnung.ToString(), Doktyp.Teilrechnung.ToString(), Doktyp.Schlussrechnung.ToString(), Doktyp.Gutschrift.ToString(), Doktyp.Bestellung.ToString(), Doktyp.Auftragsbestätigung.ToString(), Doktyp.Lieferschein.ToString() };
    }
}

/*
 * Defines the net total of a line item through constant FieldDefinition overrides. The class is
 * named TotalPriceNet but reports InternalName "TotalPrice", so anything matching on the internal
 * name must use that string. It takes part in the Accounting and Distribution when-rules and
 * applies to eleven table line types across seven doctypes.
 */
using Doktyp = valreza.CaptureThis.Common.Recognition.InternalNameDoctypeMapper;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class TotalPriceNet : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Positionsdaten";

        public override string TaskCategory => "Global";

        /// <summary>
        /// The value differs from the class name, while the sibling TotalPriceNetBeforeDiscount and
        /// TotalPriceNetCalculated definitions do use their class names.
        /// </summary>
        public override string InternalName => "TotalPrice";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 24 sits between TotalPriceNetBeforeDiscount at 13 and TotalPriceVat at 26.
        /// </summary>
        public override int Order => 24;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.Accounting, BusinessRule.Distribution };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// Eleven line types, one more than TotalPriceGross because RequestForPaymentBlockHeadline
        /// is included.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.InvoiceBlockSum, TableLineType.DeliveryNoteData, TableLineType.DeliveryNoteBlockSum, TableLineType.RequestForPaymentBlockHeadline, TableLineType.RequestForPaymentData, TableLineType.OrderData, TableLineType.OrderBlockSum, TableLineType.OrderConfirmationData, TableLineType.OrderConfirmationBlockSum, TableLineType.CommoditiesManagementDeliveredData };
        public override IList<string> Doctypes => new List<string>() { Doktyp.Rechnung.ToString(), Doktyp.Teilrechnung.ToString(), Doktyp.Schlussrechnung.ToString(), Doktyp.Gutschrift.ToString(), Doktyp.Bestellung.ToString(), Doktyp.Auftragsbestätigung.ToString(), Doktyp.Lieferschein.ToString() };
    }
}

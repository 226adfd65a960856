/*
 * Defines the TotalPriceGross line-item field as a set of constant overrides of FieldDefinition.
 * It is configurable, trainable, completable and may be mandatory, and it is line data rather than
 * head data. It feeds the Accounting and Distribution when-rules. Every list property is rebuilt
 * on each access, so callers receive independent lists.
 */
using Doktyp = valreza.CaptureThis.Common.Recognition.InternalNameDoctypeMapper;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class TotalPriceGross : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Positionsdaten";

        public override string TaskCategory => "Global";

        public override string InternalName => "TotalPriceGross";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 27 is the highest finite Order among the Positionsdaten fields here, one above
        /// TotalPriceVat's 26.
        /// </summary>
        public override int Order => 27;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { BusinessRule.Accounting, BusinessRule.Distribution };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// Ten line types. Compared with TotalPriceNet, RequestForPaymentBlockHeadline is the one
        /// left out.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.InvoiceBlockSum, TableLineType.DeliveryNoteData, TableLineType.DeliveryNoteBlockSum, TableLineType.RequestForPaymentData, TableLineType.OrderData, TableLineType.OrderBlockSum, TableLineType.OrderConfirmationData, TableLineType.OrderConfirmationBlockSum, TableLineType.CommoditiesManagementDeliveredData };
        public override IList<string> Doctypes => new List<string>() { Doktyp.Rechnung.ToString(), Doktyp.Teilrechnung.ToString(), Doktyp.Schlussrechnung.ToString(), Doktyp.Gutschrift.ToString(), Doktyp.Bestellung.ToString(), Doktyp.Auftragsbestätigung.ToString(), Doktyp.Lieferschein.ToString() };
    }
}

/*
 * Describes the pre-discount net line total as a configurable, trainable field through constant
 * overrides of FieldDefinition. It joins no business rules. Its four table line types are the
 * plain data lines for invoices, delivery notes, orders and order confirmations, with no block
 * sums.
 */
using Doktyp = valreza.CaptureThis.Common.Recognition.InternalNameDoctypeMapper;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class TotalPriceNetBeforeDiscount : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Positionsdaten";

        public override string TaskCategory => "Global";

        public override string InternalName => "TotalPriceNetBeforeDiscount";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 13 is shared with UsedPartsTax, which is head data in another category.
        /// </summary>
        public override int Order => 13;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// No block-sum lines here, whereas TotalPriceNet also lists InvoiceBlockSum, OrderBlockSum
        /// and others.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderData, TableLineType.OrderConfirmationData };
        public override IList<string> Doctypes => new List<string>() { Doktyp.Rechnung.ToString(), Doktyp.Teilrechnung.ToString(), Doktyp.Schlussrechnung.ToString(), Doktyp.Gutschrift.ToString(), Doktyp.Bestellung.ToString(), Doktyp.Auftragsbestätigung.ToString(), Doktyp.Lieferschein.ToString() };
    }
}

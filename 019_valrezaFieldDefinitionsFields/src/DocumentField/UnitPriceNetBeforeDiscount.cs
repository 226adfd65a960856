/*
 * Describes the pre-discount net unit price as a configurable, trainable, completable field that
 * may be mandatory, via constant FieldDefinition overrides. It joins no business rules and covers
 * the four plain data line types and seven doctypes. Each list is rebuilt on every access.
 */
using Doktyp = valreza.CaptureThis.Common.Recognition.InternalNameDoctypeMapper;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class UnitPriceNetBeforeDiscount : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Positionsdaten";

        public override string TaskCategory => "Global";

        public override string InternalName => "UnitPriceNetBeforeDiscount";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 10 sits between Unit at 9 and UnitPriceNet at 11.
        /// </summary>
        public override int Order => 10;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// Same four line types as TotalPriceNetBeforeDiscount and UnitPriceGross.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderData, TableLineType.OrderConfirmationData };
        public override IList<string> Doctypes => new List<string>() { Doktyp.Rechnung.ToString(), Doktyp.Teilrechnung.ToString(), Doktyp.Schlussrechnung.ToString(), Doktyp.Gutschrift.ToString(), Doktyp.Bestellung.ToString(), Doktyp.Auftragsbestätigung.ToString(), Doktyp.Lieferschein.ToString() };
    }
}

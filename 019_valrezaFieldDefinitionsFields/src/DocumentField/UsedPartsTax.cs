/*
 * Defines UsedPartsTax as a head-data field in the Beträge (Steuerrelevant) category. It cannot be
 * configured but is trainable, completable and may be mandatory. It has no table line types and
 * six doctypes.
 */
using Doktyp = valreza.CaptureThis.Common.Recognition.InternalNameDoctypeMapper;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class UsedPartsTax : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Beträge (Steuerrelevant)";

        public override string TaskCategory => "Global";

        public override string InternalName => "UsedPartsTax";

        public override bool Configurable => false;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 13 matches TotalPriceNetBeforeDiscount, though the two report different
        /// FieldCategory strings and differ in IsHeadDataField.
        /// </summary>
        public override int Order => 13;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        /// <summary>
        /// The same six doctypes as TotalDiscountRate, with Lieferschein absent.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { Doktyp.Rechnung.ToString(), Doktyp.Teilrechnung.ToString(), Doktyp.Schlussrechnung.ToString(), Doktyp.Gutschrift.ToString(), Doktyp.Bestellung.ToString(), Doktyp.Auftragsbestätigung.ToString() };
    }
}

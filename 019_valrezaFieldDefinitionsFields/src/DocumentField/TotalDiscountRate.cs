/*
 * Describes a configurable head-data field in the Zu- und Abschläge category by returning
 * constants from each FieldDefinition override. It is bound to no table line types and to six
 * doctypes, each turned into a string through the Doktyp alias and rebuilt on every access.
 */
using Doktyp = valreza.CaptureThis.Common.Recognition.InternalNameDoctypeMapper;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class TotalDiscountRate : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Zu- und Abschläge";

        public override string TaskCategory => "Global";

        public override string InternalName => "TotalDiscountRate";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Same Order value, 3, as TotalAvisPositionCashDiscount, though the two report different
        /// FieldCategory strings.
        /// </summary>
        public override int Order => 3;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        /// <summary>
        /// Lieferschein is absent here, whereas the Positionsdaten price fields such as
        /// TotalPriceGross include it.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { Doktyp.Rechnung.ToString(), Doktyp.Teilrechnung.ToString(), Doktyp.Schlussrechnung.ToString(), Doktyp.Gutschrift.ToString(), Doktyp.Bestellung.ToString(), Doktyp.Auftragsbestätigung.ToString() };
    }
}

/*
 * Declares UnitPriceNetCalculated with all capability flags false, no business rules, no doctypes
 * and Order int.MaxValue. It is still bound to InvoiceData and AccountingData lines.
 */
using valreza.CaptureThis.Common;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class UnitPriceNetCalculated : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Positionsdaten";

        public override string TaskCategory => "Global";

        public override string InternalName => "UnitPriceNetCalculated";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// These are identical to the line types of TotalPriceNetCalculated.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.AccountingData };

        /// <summary>
        /// Each access returns a new empty list, never null.
        /// </summary>
        public override IList<string> Doctypes => new List<string>();
    }
}

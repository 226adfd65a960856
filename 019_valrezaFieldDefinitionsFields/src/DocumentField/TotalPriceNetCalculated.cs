/*
 * Declares TotalPriceNetCalculated with every capability flag false, no business rules and no
 * doctypes, yet with two table line types, InvoiceData and AccountingData. Order is int.MaxValue.
 */
using valreza.CaptureThis.Common;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class TotalPriceNetCalculated : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Positionsdaten";

        public override string TaskCategory => "Global";

        public override string InternalName => "TotalPriceNetCalculated";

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
        /// This is the only non-empty list in the class, and UnitPriceNetCalculated returns the
        /// same two line types.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.AccountingData };

        /// <summary>
        /// Each access yields a new empty list rather than null.
        /// </summary>
        public override IList<string> Doctypes => new List<string>();
    }
}

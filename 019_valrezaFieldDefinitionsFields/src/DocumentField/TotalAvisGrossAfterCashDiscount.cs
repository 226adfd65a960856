/*
 * Declares the advice gross total after cash discount as a head-data field in Avisbeträge that is
 * trainable, completable and mandatory-capable but not configurable, with no business rules or
 * table line types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class TotalAvisGrossAfterCashDiscount : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Avisbeträge";
        public override string TaskCategory => "Global";
        public override string InternalName => "TotalAvisGrossAfterCashDiscount";
        public override bool Configurable => false;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 1 puts this after-discount total ahead of TotalAvisGrossBeforeCashDiscount (2).
        /// </summary>
        public override int Order => 1;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        /// <summary>
        /// Zahlungsavis is the only document type, as for the before-discount total.
        /// </summary>
        public override IList<string> Doctypes => new List<string>{"Zahlungsavis"};
    }
}

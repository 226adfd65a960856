/*
 * Declares the advice gross total before cash discount as a head-data field in Avisbeträge that is
 * trainable, completable and mandatory-capable but not configurable, with no business rules or
 * table line types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class TotalAvisGrossBeforeCashDiscount : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Avisbeträge";
        public override string TaskCategory => "Global";
        public override string InternalName => "TotalAvisGrossBeforeCashDiscount";
        public override bool Configurable => false;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 2 follows TotalAvisGrossAfterCashDiscount (1), so the before-discount total comes
        /// second.
        /// </summary>
        public override int Order => 2;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        /// <summary>
        /// A single document type, Zahlungsavis, matching the after-discount total.
        /// </summary>
        public override IList<string> Doctypes => new List<string>{"Zahlungsavis"};
    }
}

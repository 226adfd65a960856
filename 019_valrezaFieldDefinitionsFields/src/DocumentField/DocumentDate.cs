/*
 * Describes the document date as a head field in "Referenzen" with all four capability flags false
 * and all lists empty. Each list is newly built on every read.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class DocumentDate : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Referenzen";

        public override string TaskCategory => "Global";

        public override string InternalName => "DocumentDate";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        /// <summary>
        /// Order 2 is also used by DiscountTotal, GrossTotalWeight, GrossWeight and InvoiceDate, so
        /// the order value alone does not identify a single field.
        /// </summary>
        public override int Order => 2;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
        };

        /// <summary>
        /// Empty, unlike InvoiceDate in the same category, which lists thirteen document types.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
        };
    }
}

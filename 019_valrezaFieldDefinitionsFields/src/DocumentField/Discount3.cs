/*
 * Describes the third numbered discount line field through constant overrides of FieldDefinition,
 * with order 17 between Discount2 and Discount4. Each list property returns a new instance on
 * every read.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class Discount3 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Positionsdaten";

        public override string TaskCategory => "Global";

        public override string InternalName => "Discount3";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        public override int Order => 17;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
        };

        /// <summary>
        /// The same four data line types used by the other numbered discount fields. There are no
        /// headline or block sum entries.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceData,
            TableLineType.DeliveryNoteData,
            TableLineType.OrderData,
            TableLineType.OrderConfirmationData
        };

        /// <summary>
        /// An empty list, not null, so enumeration yields nothing without a null check. This
        /// differs from Discount1's seven document types.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
        };
    }
}

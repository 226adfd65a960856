/*
 * Declares the JobPositionNumber field in Positionsdaten with every boolean flag false, so it is
 * not head data. It is tied only to data-type table lines, not to any document type.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class JobPositionNumber : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Positionsdaten";

        public override string TaskCategory => "Sachlich freigeben oder ablehnen";

        public override string InternalName => "JobPositionNumber";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => 3;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// Only the data lines of invoice, delivery note, accounting and
        /// commodities-management-delivered tables are listed, with no headline or sum lines.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.AccountingData, TableLineType.CommoditiesManagementDeliveredData };

        /// <summary>
        /// An empty list, so no document type is named for this field.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { };
    }
}

/*
 * Declares the service period as a trainable head-data field in Referenzen that cannot be
 * configured, completed or made mandatory and has no business rules. It is linked to seven table
 * line types and four document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ServicePeriod : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Referenzen";
        public override string TaskCategory => "Global";
        public override string InternalName => "ServicePeriod";
        public override bool Configurable => false;
        public override bool Trainable => true;
        /// <summary>
        /// Unlike ServiceDate and ServiceDateEnd it is not completable and cannot be mandatory,
        /// though it stays trainable.
        /// </summary>
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        /// <summary>
        /// Compared with ServiceDate, AccountingData replaces OrderConfirmationBlockSum; the
        /// document types below also omit Teilrechnung and Schlussrechnung.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>{TableLineType.InvoiceBlockHeadline, TableLineType.InvoiceData, TableLineType.InvoiceBlockSum, TableLineType.OrderConfirmationBlockHeadline, TableLineType.OrderConfirmationData, TableLineType.AccountingData, TableLineType.CommoditiesManagementDeliveredData};
        public override IList<string> Doctypes => new List<string>{"Rechnung", "Gutschrift", "Auftragsbestätigung", "Lieferschein"};
    }
}

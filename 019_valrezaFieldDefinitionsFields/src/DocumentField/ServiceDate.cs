/*
 * Declares the service date as a head-data field in the Referenzen category that can be trained,
 * completed and made mandatory but not configured. It is linked to the Accounting rule for
 * when-rules, to seven table line types covering invoice, order-confirmation and
 * delivered-commodities lines, and to six document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ServiceDate : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Referenzen";
        public override string TaskCategory => "Global";
        public override string InternalName => "ServiceDate";
        public override bool Configurable => false;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        public override int Order => 4;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        /// <summary>
        /// ServiceDateEnd returns an empty when-rules list, so of the two only the start date
        /// carries BusinessRule.Accounting.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>{BusinessRule.Accounting};
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        /// <summary>
        /// ServiceDateEnd lists the same seven table line types and six document types; editing one
        /// file alone makes the two lists diverge.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>{TableLineType.InvoiceBlockHeadline, TableLineType.InvoiceData, TableLineType.InvoiceBlockSum, TableLineType.OrderConfirmationBlockHeadline, TableLineType.OrderConfirmationData, TableLineType.OrderConfirmationBlockSum, TableLineType.CommoditiesManagementDeliveredData};
        public override IList<string> Doctypes => new List<string>{"Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Auftragsbestätigung", "Lieferschein"};
    }
}

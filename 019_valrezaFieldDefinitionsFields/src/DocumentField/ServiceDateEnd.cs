/*
 * Declares the service end date as a head-data field in Referenzen that is trainable, completable
 * and mandatory-capable but not configurable. It mirrors ServiceDate in table line types and
 * document types, but has no business rules.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ServiceDateEnd : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Referenzen";
        public override string TaskCategory => "Global";
        public override string InternalName => "ServiceDateEnd";
        public override bool Configurable => false;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 5 directly follows ServiceDate (4) in the Referenzen category.
        /// </summary>
        public override int Order => 5;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        /// <summary>
        /// Empty, unlike ServiceDate, which lists BusinessRule.Accounting here.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>{TableLineType.InvoiceBlockHeadline, TableLineType.InvoiceData, TableLineType.InvoiceBlockSum, TableLineType.OrderConfirmationBlockHeadline, TableLineType.OrderConfirmationData, TableLineType.OrderConfirmationBlockSum, TableLineType.CommoditiesManagementDeliveredData};
        public override IList<string> Doctypes => new List<string>{"Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Auftragsbestätigung", "Lieferschein"};
    }
}

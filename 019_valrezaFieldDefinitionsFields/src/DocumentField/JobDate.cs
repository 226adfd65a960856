/*
 * Declares the JobDate reference field as head data that can be completed and made mandatory but
 * is neither configurable nor trainable. It may also occur on invoice and order confirmation table
 * lines.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class JobDate : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Referenzen";

        public override string TaskCategory => "Global";

        public override string InternalName => "JobDate";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 8 places it after JobNumber (7) and before MainJobNumber1 (9) among the Referenzen
        /// fields here.
        /// </summary>
        public override int Order => 8;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// Unlike JobNumber, this list has no delivery note types and no order confirmation block
        /// sum.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceBlockHeadline, TableLineType.InvoiceData, TableLineType.InvoiceBlockSum, TableLineType.OrderConfirmationBlockHeadline, TableLineType.OrderConfirmationData };

        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Auftragsbestätigung", "Lieferschein" };
    }
}

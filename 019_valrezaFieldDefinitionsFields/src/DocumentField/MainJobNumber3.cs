/*
 * Declares the third main job number field, identical to MainJobNumber1 and MainJobNumber2 apart
 * from its internal name and Order.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class MainJobNumber3 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Referenzen";

        public override string TaskCategory => "Sachlich freigeben oder ablehnen";

        public override string InternalName => "MainJobNumber3";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 11 is the last main job number, directly before JobReference1 at 12.
        /// </summary>
        public override int Order => 11;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// Lists the invoice headline, data and block sum lines, as for the other main job numbers.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceBlockHeadline, TableLineType.InvoiceData, TableLineType.InvoiceBlockSum };

        /// <summary>
        /// Uses the same six document types as MainJobNumber1 and MainJobNumber2.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Auftragsbestätigung", "Lieferschein" };
    }
}

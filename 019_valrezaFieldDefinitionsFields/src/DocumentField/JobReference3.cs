/*
 * Declares the third job reference field, identical to JobReference1 and JobReference2 in flags,
 * categories and lists. Only its internal name and Order differ.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class JobReference3 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Referenzen";

        public override string TaskCategory => "Sachlich freigeben oder ablehnen";

        public override string InternalName => "JobReference3";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 14 is the last of the three job references, leaving 15 unused before
        /// InvoiceNumber2 at 16.
        /// </summary>
        public override int Order => 14;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// Lists the invoice headline, data and block sum lines, as for the other job references.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceBlockHeadline, TableLineType.InvoiceData, TableLineType.InvoiceBlockSum };

        /// <summary>
        /// Uses the same six document types as the other job reference and main job number fields.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Auftragsbestätigung", "Lieferschein" };
    }
}

/*
 * Declares the first job reference field, a configurable, trainable, completable head-data field
 * in Referenzen under the Sachlich freigeben oder ablehnen task category. It carries no business
 * rules.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class JobReference1 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Referenzen";

        public override string TaskCategory => "Sachlich freigeben oder ablehnen";

        public override string InternalName => "JobReference1";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Orders 12, 13 and 14 run through JobReference1 to JobReference3, after MainJobNumber3 at
        /// 11.
        /// </summary>
        public override int Order => 12;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// Lists invoice headline, data and block sum lines only, the same three as the
        /// MainJobNumber fields.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceBlockHeadline, TableLineType.InvoiceData, TableLineType.InvoiceBlockSum };

        /// <summary>
        /// Uses the same six document types as JobNumber and JobDate.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Auftragsbestätigung", "Lieferschein" };
    }
}

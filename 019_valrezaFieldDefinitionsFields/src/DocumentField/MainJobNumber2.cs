/*
 * Declares the second main job number field with the same flags, categories and lists as
 * MainJobNumber1. Only its internal name and Order differ.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class MainJobNumber2 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Referenzen";

        public override string TaskCategory => "Sachlich freigeben oder ablehnen";

        public override string InternalName => "MainJobNumber2";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 10 sits between MainJobNumber1 at 9 and MainJobNumber3 at 11.
        /// </summary>
        public override int Order => 10;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// Lists invoice block lines only; no delivery note or order confirmation lines appear
        /// here.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.InvoiceBlockHeadline, TableLineType.InvoiceData, TableLineType.InvoiceBlockSum };

        /// <summary>
        /// Uses the six document types shared by all three main job number fields.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Auftragsbestätigung", "Lieferschein" };
    }
}

/*
 * Declares a second invoice number field in Referenzen that, unlike InvoiceNumber, is neither
 * configurable nor head data and is limited to four document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class InvoiceNumber2 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Referenzen";

        public override string TaskCategory => "Global";

        public override string InternalName => "InvoiceNumber2";

        public override bool Configurable => false;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 16 is the highest among the Referenzen fields in this group, coming after
        /// JobReference3 at 14.
        /// </summary>
        public override int Order => 16;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        /// <summary>
        /// These are only the first four entries of InvoiceNumber's document type list.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift" };
    }
}

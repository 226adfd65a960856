/*
 * A tax-relevant amount document field with the same flags and empty rule and line-type lists as
 * VAT1 to VAT3. Its Order of 8 follows their 2, 4 and 6. It applies to one more document type name
 * than they do. All members are constant overrides with no state.
 */
namespace valreza.FieldDefinitions.Fields.DocumentField
{
    using System.Collections.Generic;

    public class VatTotal : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        
        public override string FieldCategory => "Beträge (Steuerrelevant)";
        public override string TaskCategory => "Global";

        public override string InternalName => "VatTotal";

        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 8 is also UserDefined8's value.
        /// </summary>
        public override int Order => 8;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        /// <summary>
        /// The same six names as VAT1 to VAT3 in the same order, plus "Lieferschein", seven entries
        /// in all.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift",
            "Bestellung",
            "Auftragsbestätigung",
            "Lieferschein"
        };
    }
}

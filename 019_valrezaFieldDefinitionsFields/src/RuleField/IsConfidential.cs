/*
 * Declares IsConfidential as a configurable head-data rule field that can be made mandatory.
 * Distribution rules can set it but not test it, and it applies to the broadest list of document
 * types in this document. Every member returns a constant or a new list.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class IsConfidential : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Verteilen (Wenn-Dann-Regeln: Verteilung)";
        public override string TaskCategory => "Global";
        public override string InternalName => "IsConfidential";
        public override bool Configurable => true;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 18 is the highest explicit position among the fields here; fields at int.MaxValue
        /// still sort after it.
        /// </summary>
        public override int Order => 18;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        /// <summary>
        /// Distribution appears only on the then side, so distribution rules set this field but
        /// never use it as a condition.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() {
            BusinessRule.Distribution,
        };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };
        /// <summary>
        /// There are thirteen document type names. PaymentConditionDocument lists the same names
        /// except Sonstige, and PersonalAccount lists eleven.
        /// </summary>
        public override IList<string> Doctypes => new List<string>()
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift",
            "Bestellung",
            "Auftragsbestätigung",
            "Lieferschein",
            "Mahnung",
            "Zahlungsavis",
            "Lastschriftavis",
            "Kontoauszug",
            "Beleganhang",
            "Sonstige",
        };
    }
}

/*
 * Declares a rule field purely through constant overrides, with no fields or state. Unlike the
 * neighbouring definitions it returns true for IsClassificationField and false for
 * IsHeadDataField. Each list property is rebuilt on every read, so one caller's edits to a
 * returned list never reach what another caller sees.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class SubDoctype : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Dokumentenkategorisierung (Wenn-Dann-Regeln: Unterdokumenttyp)";

        public override string TaskCategory => "Global";

        public override string InternalName => "SubDoctype";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        public override int Order => 2;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => true;

        /// <summary>
        /// Seven business rules are listed for when-rules, while the then-rule list below holds
        /// only BusinessRule.DocumentCategorization.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>()
        {
            BusinessRule.LineCategorization,
            BusinessRule.FormalCheck,
            BusinessRule.FactualCheck,
            BusinessRule.Accounting,
            BusinessRule.Distribution,
            BusinessRule.UserAssignment,
            BusinessRule.Export,
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>()
        {
            BusinessRule.DocumentCategorization,
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };

        /// <summary>
        /// Eleven document type strings; unlike Servicedescription this list has neither
        /// "Beleganhang" nor "Sonstige". The entries are plain strings, so a misspelling compiles
        /// without error.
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
        };
    }
}

/*
 * Defines the classification rule field of document categorization. It is the only definition in
 * this set with IsClassificationField true. It is completable and can be mandatory but is not
 * configurable or trainable. Seven business rules list it as a when-condition, document
 * categorization lists it as a then-result, and it names thirteen doctypes but no table line type.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class DocumentInputType : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Dokumentenkategorisierung (Wenn-Dann-Regeln: Unterdokumenttyp)";

        public override string TaskCategory => "Global";

        public override string InternalName => "DocumentInputType";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 1 is the lowest value in these definitions, and
        /// FactualCheckArticleRowCheckRowmatchStatus also uses 1, so Order alone does not separate
        /// the two.
        /// </summary>
        public override int Order => 1;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => true;

        /// <summary>
        /// The seven entries cover every business rule that appears anywhere in this set except
        /// DocumentCategorization, which appears only in the then-list below.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>()
        {
            BusinessRule.LineCategorization,
            BusinessRule.FormalCheck,
            BusinessRule.FactualCheck,
            BusinessRule.Accounting,
            BusinessRule.Distribution,
            BusinessRule.UserAssignment,
            BusinessRule.Export
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>()
        {
            BusinessRule.DocumentCategorization
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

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
            "Sonstige"
        };
    }
}

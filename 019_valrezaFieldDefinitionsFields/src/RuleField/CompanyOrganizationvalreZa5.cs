/*
 * Defines CompanyOrganizationvalreZa5 as a classification field in the master-data lookup
 * category. Its rule lists, flags, table line types and document types are identical to Za4, Za6
 * and Za7. Only Receiver then-rules set it.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class CompanyOrganizationvalreZa5 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Stammdatenrecherche";

        public override string TaskCategory => "Global";

        public override string InternalName => "CompanyOrganizationvalreZa5";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 4 follows the sibling pattern of suffix minus one (5 gives 4).
        /// </summary>
        public override int Order => 4;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => true;

        /// <summary>
        /// Seven when-rule business rules; Sender, Receiver, FactualCheck, ControlledPrice and
        /// Export are not among them.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.DocumentCategorization,
            BusinessRule.LineCategorization,
            BusinessRule.FormalCheck,
            BusinessRule.Accounting,
            BusinessRule.Distribution,
            BusinessRule.UserAssignment,
            BusinessRule.BankData
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
            BusinessRule.Receiver
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.AccountingData
        };

        /// <summary>
        /// The property is expression-bodied, so each read builds a new eleven-entry list, and
        /// callers cannot change the definition through it.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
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
            "Kontoauszug",
            "Sonstige"
        };
    }
}

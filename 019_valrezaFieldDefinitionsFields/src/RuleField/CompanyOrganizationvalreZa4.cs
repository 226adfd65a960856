/*
 * Defines CompanyOrganizationvalreZa4 as a classification field for master-data lookup. Seven
 * kinds of when-rules can test it, and only Receiver then-rules set it. Za4 to Za7 differ from
 * each other only in InternalName and Order (3 to 6).
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class CompanyOrganizationvalreZa4 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Stammdatenrecherche";

        public override string TaskCategory => "Global";

        public override string InternalName => "CompanyOrganizationvalreZa4";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order is the name suffix minus one, as for every sibling: suffix 4 gives 3.
        /// </summary>
        public override int Order => 3;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => true;

        /// <summary>
        /// Seven entries: Za3's list without FactualCheck, ControlledPrice and Export.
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

        /// <summary>
        /// AccountingData is the only table line type, as for Za2 and Za4 to Za7.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.AccountingData
        };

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

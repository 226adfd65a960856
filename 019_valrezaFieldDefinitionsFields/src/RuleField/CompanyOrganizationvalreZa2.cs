/*
 * Defines CompanyOrganizationvalreZa2 as a classification field in the master-data lookup
 * category. When-rules of twelve business rules can test it, and only Receiver then-rules set it.
 * It is the first of six numbered siblings (2 to 7), whose Order runs 1 to 6 in step with the
 * suffix. All members are constant overrides, and each list property returns a freshly built list
 * on every read.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class CompanyOrganizationvalreZa2 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Stammdatenrecherche";

        public override string TaskCategory => "Global";

        public override string InternalName => "CompanyOrganizationvalreZa2";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        public override int Order => 1;

        public override bool IsHeadDataField => false;

        /// <summary>
        /// In this document, the classification flag is true only for the
        /// CompanyOrganizationvalreZa fields, and their head-data flag is false.
        /// </summary>
        public override bool IsClassificationField => true;

        /// <summary>
        /// Twelve entries, including Sender and Receiver. Za3 to Za7 omit both from their
        /// when-rules.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
            BusinessRule.Sender,
            BusinessRule.Receiver,
            BusinessRule.DocumentCategorization,
            BusinessRule.LineCategorization,
            BusinessRule.FormalCheck,
            BusinessRule.FactualCheck,
            BusinessRule.Accounting,
            BusinessRule.Distribution,
            BusinessRule.UserAssignment,
            BusinessRule.BankData,
            BusinessRule.ControlledPrice,
            BusinessRule.Export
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
        /// Eleven document types, the same list that Za3 to Za7 use.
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

/*
 * Defines CompanyOrganizationvalreZa3 as a classification field for master-data lookup. Unlike its
 * siblings, both Sender and Receiver then-rules can set it. Ten kinds of when-rules can test it.
 * Every member is a constant override, with a new list built on each read.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class CompanyOrganizationvalreZa3 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Stammdatenrecherche";

        public override string TaskCategory => "Global";

        public override string InternalName => "CompanyOrganizationvalreZa3";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 2 follows Za2's 1. Three fields outside this sibling group use the same value in
        /// this document.
        /// </summary>
        public override int Order => 2;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => true;

        /// <summary>
        /// Ten entries: Za2's list without Sender and Receiver, which appear here only as
        /// then-rules.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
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
            BusinessRule.Sender,
            BusinessRule.Receiver
        };

        /// <summary>
        /// Three table line types, whereas the other siblings list AccountingData alone.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceBlockHeadline,
            TableLineType.InvoiceData,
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

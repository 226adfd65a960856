/*
 * Declares a non-configurable head-data helper field definition with ten when-rule business rules
 * and thirteen document types. Every value except InternalName equals those of FullText and
 * FullTextPage1, so a change to the shared lists has to be made in each class.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class FullTextLastPage : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;
        public override string FieldCategory => "Wenn-Bedingung";
        public override string TaskCategory => "Global";
        public override string InternalName => "FullTextLastPage";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// The same ten when-rule entries as FullText, in the same order. Each read builds a new
        /// list, so a caller editing it affects only its own copy.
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
            BusinessRule.BankData
        };

        /// <summary>
        /// Then-rules are empty, so this field is listed for when-rules only.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// No table line types are listed, matching the other full-text helpers.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        /// <summary>
        /// The thirteen document types are identical to FullText's, and a new list is created on
        /// every read.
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
            "Lastschriftavis",
            "Kontoauszug",
            "Beleganhang",
            "Sonstige"
        };
    }
}

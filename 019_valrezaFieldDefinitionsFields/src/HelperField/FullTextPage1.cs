/*
 * Declares a non-configurable head-data helper field definition that lists ten business rules for
 * when-rules and thirteen document types. It differs from FullText and FullTextLastPage only in
 * InternalName.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class FullTextPage1 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;
        public override string FieldCategory => "Wenn-Bedingung";
        public override string TaskCategory => "Global";
        public override string InternalName => "FullTextPage1";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// The ten entries match FullText and FullTextLastPage entry for entry. A fresh list is
        /// created per read, so no caller can change what others receive.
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
        /// The then-rule list is empty; this field takes part only in when-rules.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// The table line type list is empty and reallocated on each read.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        /// <summary>
        /// The thirteen document types here also appear in the workflow step fields, while
        /// ExternalClientNumber omits two of them. A new list is returned per read.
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

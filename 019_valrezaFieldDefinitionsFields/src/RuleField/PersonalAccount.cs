/*
 * Declares PersonalAccount as a configurable classification field for master-data lookup. Rules of
 * ten kinds can test it, sender and receiver rules set it, and it is allowed on invoice headline,
 * invoice and accounting lines across eleven document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class PersonalAccount : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Stammdatenrecherche";
        public override string TaskCategory => "Global";
        public override string InternalName => "PersonalAccount";
        public override bool Configurable => true;
        public override bool Trainable => false;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 7 falls between OrderCheckStatus at 4 and PaymentConditionDocument at 11.
        /// </summary>
        public override int Order => 7;
        /// <summary>
        /// This is the only field here with IsClassificationField set to true, and it is a line
        /// field rather than head data.
        /// </summary>
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => true;
        /// <summary>
        /// These ten rule kinds make the longest when-list in this document. Any further rule kind
        /// that needs to test this account has to be added here.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() {
            BusinessRule.DocumentCategorization,
            BusinessRule.LineCategorization,
            BusinessRule.FormalCheck,
            BusinessRule.FactualCheck,
            BusinessRule.Accounting,
            BusinessRule.Distribution,
            BusinessRule.UserAssignment,
            BusinessRule.BankData,
            BusinessRule.ControlledPrice,
            BusinessRule.Export,
        };
        /// <summary>
        /// Sender and Receiver appear as then-rules only on this field among those shown.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() {
            BusinessRule.Sender,
            BusinessRule.Receiver,
        };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() {
            TableLineType.InvoiceBlockHeadline,
            TableLineType.InvoiceData,
            TableLineType.AccountingData,
        };
        /// <summary>
        /// Compared with IsConfidential's thirteen names, this list lacks Lastschriftavis and
        /// Beleganhang.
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
            "Kontoauszug",
            "Sonstige",
        };
    }
}

/*
 * Declares PaymentConditionDocument as a configurable and trainable head field for posting. Only
 * accounting rules set it, it is valid on order confirmation lines, and it applies to twelve
 * document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class PaymentConditionDocument : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Buchen (Wenn-Dann-Regeln: Kontierung)";
        public override string TaskCategory => "Buchen";
        public override string InternalName => "PaymentConditionDocument";
        public override bool Configurable => true;
        /// <summary>
        /// This is one of four trainable fields in this document, along with PostingAccount,
        /// PostingText and PostingText2.
        /// </summary>
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        public override int Order => 11;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        /// <summary>
        /// The when-list is empty, so unlike PayLock and PaymentType, this field is not a
        /// Distribution condition.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() {
            BusinessRule.Accounting
        };
        /// <summary>
        /// OrderConfirmationData is the only table line type, even though IsHeadDataField above is
        /// true.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() {
            TableLineType.OrderConfirmationData
        };
        /// <summary>
        /// This is IsConfidential's list without Sonstige.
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
        };
    }
}

/*
 * Declares the SenderOfGoods classification field as constant FieldDefinition overrides. It is
 * configurable and completable and may be mandatory, but it is neither trainable nor head data;
 * its Order is 8. It takes the same seven when-rule business rules and seven document types as
 * ReceiverOfGoods and ReceiverOfInvoice. Its then-rule is the sender rule instead of the receiver
 * rule.
 */
namespace valreza.FieldDefinitions.Fields.RuleField
{
    using System.Collections.Generic;

    public class SenderOfGoods : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Stammdatenrecherche";

        public override string TaskCategory => "Global";

        public override string InternalName => "SenderOfGoods";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// An ascending sort places Order 8 after Project at 6 and before ReceiverOfGoods at 9 and
        /// ReceiverOfInvoice at 10.
        /// </summary>
        public override int Order => 8;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => true;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>()
                                                                       { BusinessRule.DocumentCategorization,
                                                                         BusinessRule.LineCategorization,
                                                                         BusinessRule.FormalCheck,
                                                                         BusinessRule.Accounting,
                                                                         BusinessRule.Distribution,
                                                                         BusinessRule.UserAssignment,
                                                                         BusinessRule.BankData };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { BusinessRule.Sender };

        /// <summary>
        /// This is empty, as for ReceiverOfInvoice; each read still returns a new, empty list
        /// rather than null.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };

        public override IList<string> Doctypes => new List<string> { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein" };
    }
}

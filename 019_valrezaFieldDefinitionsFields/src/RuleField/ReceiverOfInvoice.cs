/*
 * Declares the ReceiverOfInvoice classification field as constant FieldDefinition overrides. It
 * mirrors ReceiverOfGoods in categories, business rules and document types. Unlike that field, it
 * is not trainable, sorts at Order 10 and is tied to no table line type.
 */
namespace valreza.FieldDefinitions.Fields.RuleField
{
    using System.Collections.Generic;

    public class ReceiverOfInvoice : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Stammdatenrecherche";

        public override string TaskCategory => "Global";

        public override string InternalName => "ReceiverOfInvoice";

        public override bool Configurable => true;

        /// <summary>
        /// This is false here, whereas the otherwise parallel ReceiverOfGoods returns true.
        /// </summary>
        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        public override int Order => 10;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => true;

        /// <summary>
        /// The same seven when-rule business rules appear in ReceiverOfGoods and SenderOfGoods;
        /// each read returns a new list instance.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>()
                                                                       { BusinessRule.DocumentCategorization,
                                                                         BusinessRule.LineCategorization,
                                                                         BusinessRule.FormalCheck,
                                                                         BusinessRule.Accounting,
                                                                         BusinessRule.Distribution,
                                                                         BusinessRule.UserAssignment,
                                                                         BusinessRule.BankData };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { BusinessRule.Receiver };

        /// <summary>
        /// The list is empty, so this field is tied to no table line type, unlike ReceiverOfGoods
        /// with its order-confirmation data lines; callers get an empty list, not null.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };

        public override IList<string> Doctypes => new List<string> { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein" };
    }
}

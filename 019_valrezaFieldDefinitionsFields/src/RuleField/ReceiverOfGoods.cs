/*
 * Declares the ReceiverOfGoods classification field as constant FieldDefinition overrides. It is
 * configurable, trainable and completable and may be mandatory, but it is not head data; its Order
 * is 9. It shares its categories, when-rules, then-rule and document types with ReceiverOfInvoice.
 * The two differ only in Trainable, Order, internal name and table line types.
 */
namespace valreza.FieldDefinitions.Fields.RuleField
{
    using System.Collections.Generic;

    public class ReceiverOfGoods : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Stammdatenrecherche";

        public override string TaskCategory => "Global";

        public override string InternalName => "ReceiverOfGoods";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        public override int Order => 9;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => true;

        /// <summary>
        /// Seven business rules may test this field in a when-part, while the then-part list below
        /// holds only the receiver rule.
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
        /// The only table line type is order-confirmation data lines; ReceiverOfInvoice lists none.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { TableLineType.OrderConfirmationData };

        public override IList<string> Doctypes => new List<string> { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein" };
    }
}

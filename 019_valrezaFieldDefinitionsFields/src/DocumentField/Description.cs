/*
 * Describes the Description line field as a set of constant overrides of FieldDefinition: a
 * configurable, trainable and completable field that can be mandatory, in the "Positionsdaten"
 * category with order 7. Each list property is an expression body that builds a new list on every
 * read. A caller that adds to or removes from a returned list changes only its own copy, and the
 * next read starts again from the literal.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class Description : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Positionsdaten";

        public override string TaskCategory => "Global";

        public override string InternalName => "Description";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        public override int Order => 7;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        /// <summary>
        /// Three when-rule entries sit beside an empty then-rule list. The two lists are separate
        /// properties, so adding a rule to one never adds it to the other.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
                BusinessRule.LineCategorization,
                BusinessRule.Accounting,
                BusinessRule.ControlledPrice
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
        };

        /// <summary>
        /// Thirteen line types covering headline and data lines for invoices, delivery notes,
        /// advice, payment requests, orders and order confirmations. InvoiceBlockSum is the only
        /// block sum type in the list.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            TableLineType.InvoiceBlockHeadline,
            TableLineType.InvoiceData,
            TableLineType.InvoiceBlockSum,
            TableLineType.DeliveryNoteBlockHeadline,
            TableLineType.DeliveryNoteData,
            TableLineType.AvisBlockHeadline,
            TableLineType.AvisData,
            TableLineType.RequestForPaymentBlockHeadline,
            TableLineType.RequestForPaymentData,
            TableLineType.OrderBlockHeadline,
            TableLineType.OrderData,
            TableLineType.OrderConfirmationBlockHeadline,
            TableLineType.OrderConfirmationData
        };

        public override IList<string> Doctypes => new List<string>
        {
                "Rechnung",
                "Teilrechnung",
                "Schlussrechnung",
                "Gutschrift",
                "Bestellung",
                "Auftragsbestätigung",
                "Lieferschein"
        };
    }
}

/*
 * Declares a rule field as constant overrides of FieldDefinition in main category RuleField,
 * sharing its German field and task categories with the attribute fields. Unlike those fields, it
 * has a concrete Order of 17 and lists BusinessRule.FactualCheck among its when-rules. It applies
 * to invoice, delivery-note and order-confirmation table lines and to the three matching German
 * document types.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckOrderRowCheckLockedStatus : FieldDefinition
    {
        public override MainCategory MainCategory
        {
            get { return MainCategory.RuleField; }
        }

        public override string FieldCategory
        {
            get { return "Sachliche Prüfregeln (Bestellpositionsabgleich)"; }
        }

        public override string TaskCategory
        {
            get { return "Sachlich freigeben oder ablehnen"; }
        }

        public override string InternalName
        {
            get { return "FactualCheckOrderRowCheckLockedStatus"; }
        }

        public override bool Configurable { get { return false; } }

        public override bool Trainable { get { return false; } }

        public override bool Completable { get { return false; } }

        public override bool CanBeMandatory { get { return false; } }

        /// <summary>
        /// 17 places this field directly before FactualCheckOrderRowCheckLockedText at 18 in an
        /// ascending sort on Order, and ahead of every attribute field at int.MaxValue.
        /// </summary>
        public override int Order { get { return 17; } }

        public override bool IsHeadDataField { get { return true; } }

        public override bool IsClassificationField { get { return false; } }

        public override IList<BusinessRule> BusinessRulesForWhenRules {
            get { return new List<BusinessRule> { BusinessRule.FactualCheck }; }
        }

        public override IList<BusinessRule> BusinessRulesForThenRules
        {
            // Empty: FactualCheck appears only among this field's when-rules, while the locked
            // text field also lists it among its then-rules.
            get { return new List<BusinessRule> { }; }
        }

        public override IList<TableLineType> TableLineTypes
        {
            get { return new List<TableLineType> { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderConfirmationData }; }
        }

                public override IList<string> Doctypes
        {
            // German names for invoice, order confirmation and delivery note; each read returns a
            // new three-element list.
            get { return new List<string> { "Rechnung","Auftragsbestätigung","Lieferschein" }; }
        }
    }
}

/*
 * Declares the text counterpart to FactualCheckOrderRowCheckLockedStatus as fixed FieldDefinition
 * overrides under RuleField. It shares that class's categories, flags, table line types and
 * doctypes. It sits at Order 18 and lists BusinessRule.FactualCheck as both a when-rule and a
 * then-rule.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckOrderRowCheckLockedText : FieldDefinition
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
            get { return "FactualCheckOrderRowCheckLockedText"; }
        }

        public override bool Configurable { get { return false; } }

        public override bool Trainable { get { return false; } }

        public override bool Completable { get { return false; } }

        public override bool CanBeMandatory { get { return false; } }

        /// <summary>
        /// 18 is one more than the locked status field's 17, so an ascending sort on Order puts
        /// this field right after it and before every attribute field at int.MaxValue.
        /// </summary>
        public override int Order { get { return 18; } }

        public override bool IsHeadDataField { get { return true; } }

        public override bool IsClassificationField { get { return false; } }

        public override IList<BusinessRule> BusinessRulesForWhenRules {
            get { return new List<BusinessRule> { BusinessRule.FactualCheck }; }
        }

        public override IList<BusinessRule> BusinessRulesForThenRules
        {
            // This then-rule entry is the only difference in rule lists from the locked status
            // field, whose then-rule list is empty.
            get { return new List<BusinessRule> { BusinessRule.FactualCheck }; }
        }

        public override IList<TableLineType> TableLineTypes
        {
            // A new three-element list is built on each read, so a caller that changes the result
            // does not affect the next read.
            get { return new List<TableLineType> { TableLineType.InvoiceData, TableLineType.DeliveryNoteData, TableLineType.OrderConfirmationData }; }
        }

                public override IList<string> Doctypes
        {
            // German names for invoice, order confirmation and delivery note; the order differs
            // from TableLineTypes, where delivery-note data comes second.
            get { return new List<string> { "Rechnung","Auftragsbestätigung","Lieferschein" }; }
        }
    }
}

/*
 * Declares a rule field built only from fixed overrides. It belongs to main category RuleField and
 * uses the German field category for order-line-matching factual rules and the factual
 * approve-or-reject task category. IsHeadDataField is true and every other flag is false. Its
 * rule, table-line-type and doctype lists are empty.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckOrderRowCheckAttribute7Text : FieldDefinition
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
            get { return "FactualCheckOrderRowCheckAttribute7Text"; }
        }

        public override bool Configurable { get { return false; } }

        public override bool Trainable { get { return false; } }

        public override bool Completable { get { return false; } }

        public override bool CanBeMandatory { get { return false; } }

        /// <summary>
        /// int.MaxValue is the largest int, so ascending sorts put this field behind the locked
        /// fields at 17 and 18.
        /// </summary>
        public override int Order { get { return int.MaxValue; } }

        public override bool IsHeadDataField { get { return true; } }

        public override bool IsClassificationField { get { return false; } }

        public override IList<BusinessRule> BusinessRulesForWhenRules {
            get { return new List<BusinessRule> {}; }
        }

        public override IList<BusinessRule> BusinessRulesForThenRules
        {
            get { return new List<BusinessRule> {}; }
        }

        public override IList<TableLineType> TableLineTypes
        {
            get { return new List<TableLineType> {}; }
        }

                public override IList<string> Doctypes
        {
            // Empty here; the locked fields list three German document type names instead.
            get { return new List<string> {}; }
        }
    }
}

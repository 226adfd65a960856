/*
 * Defines a rule field as a set of fixed overrides of FieldDefinition. It has main category
 * RuleField, the German field category for order-line-matching factual rules and the matching task
 * category. IsHeadDataField is the only flag set to true. It carries no business rules, table line
 * types or doctypes.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckOrderRowCheckAttribute4Status : FieldDefinition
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
            get { return "FactualCheckOrderRowCheckAttribute4Status"; }
        }

        public override bool Configurable { get { return false; } }

        public override bool Trainable { get { return false; } }

        public override bool Completable { get { return false; } }

        public override bool CanBeMandatory { get { return false; } }

        /// <summary>
        /// int.MaxValue is the largest int, so any ascending sort on Order puts this field after
        /// those with smaller values.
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
            // Each get builds a fresh empty list, so nothing a caller adds survives to the next
            // read.
            get { return new List<TableLineType> {}; }
        }

                public override IList<string> Doctypes
        {
            get { return new List<string> {}; }
        }
    }
}

/*
 * Supplies a rule-field definition as constant FieldDefinition overrides in main category
 * RuleField. It shares the German factual-check categories with the neighbouring classes. The
 * field is head data, and every other capability flag is false. Both rule lists, the table line
 * types and the doctypes come back empty.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckOrderRowCheckAttribute7Status : FieldDefinition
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
            get { return "FactualCheckOrderRowCheckAttribute7Status"; }
        }

        public override bool Configurable { get { return false; } }

        public override bool Trainable { get { return false; } }

        public override bool Completable { get { return false; } }

        public override bool CanBeMandatory { get { return false; } }

        /// <summary>
        /// The largest int, so in an ascending sort on Order this field follows any field with a
        /// smaller value.
        /// </summary>
        public override int Order { get { return int.MaxValue; } }

        public override bool IsHeadDataField { get { return true; } }

        public override bool IsClassificationField { get { return false; } }

        /// <summary>
        /// A new empty list on each read, so no when-rule is attached and a caller's additions are
        /// not kept.
        /// </summary>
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
            get { return new List<string> {}; }
        }
    }
}

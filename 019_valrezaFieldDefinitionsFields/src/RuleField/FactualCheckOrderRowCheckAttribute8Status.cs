/*
 * Defines a head-data rule field through constant overrides of FieldDefinition under RuleField,
 * with the same German field and task categories as the other classes. It is not configurable,
 * trainable, completable, mandatory-capable or a classification field. It names no business rule,
 * table line type or doctype.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckOrderRowCheckAttribute8Status : FieldDefinition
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
            get { return "FactualCheckOrderRowCheckAttribute8Status"; }
        }

        public override bool Configurable { get { return false; } }

        public override bool Trainable { get { return false; } }

        public override bool Completable { get { return false; } }

        public override bool CanBeMandatory { get { return false; } }

        /// <summary>
        /// The largest possible int, so this field sorts after any field with a smaller Order value
        /// in ascending order.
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
            // Each read builds a fresh empty list, so nothing a caller adds is kept for the next
            // read.
            get { return new List<TableLineType> {}; }
        }

                public override IList<string> Doctypes
        {
            get { return new List<string> {}; }
        }
    }
}

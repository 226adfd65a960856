/*
 * Defines a rule field using only fixed overrides. It has main category RuleField, the German
 * factual-check field and task categories, and IsHeadDataField true. It is not configurable,
 * trainable, completable, mandatory-capable or a classification field. All of its list properties
 * return new empty lists.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckOrderRowCheckAttribute6Status : FieldDefinition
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
            get { return "FactualCheckOrderRowCheckAttribute6Status"; }
        }

        public override bool Configurable { get { return false; } }

        public override bool Trainable { get { return false; } }

        public override bool Completable { get { return false; } }

        public override bool CanBeMandatory { get { return false; } }

        /// <summary>
        /// The largest int value, so ascending order by Order puts this field after any field with
        /// a smaller value.
        /// </summary>
        public override int Order { get { return int.MaxValue; } }

        public override bool IsHeadDataField { get { return true; } }

        public override bool IsClassificationField { get { return false; } }

        /// <summary>
        /// Builds a new empty list on each access, so mutations by a caller are not kept.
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

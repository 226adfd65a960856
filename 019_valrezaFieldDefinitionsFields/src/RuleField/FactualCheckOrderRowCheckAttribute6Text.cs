/*
 * Declares a rule field whose every member returns a constant. It uses main category RuleField and
 * the shared German field and task categories, and it is marked as head data. It is not
 * configurable, trainable, completable, mandatory-capable or used for classification. It lists no
 * business rule, table line type or doctype.
 */
using System.Collections.Generic;
using valreza.FieldDefinitions;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckOrderRowCheckAttribute6Text : FieldDefinition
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
            get { return "FactualCheckOrderRowCheckAttribute6Text"; }
        }

        public override bool Configurable { get { return false; } }

        public override bool Trainable { get { return false; } }

        public override bool Completable { get { return false; } }

        public override bool CanBeMandatory { get { return false; } }

        /// <summary>
        /// int.MaxValue cannot be exceeded, so this field sorts after every field with a smaller
        /// Order when sorting ascending.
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
            // Empty; only the locked fields here list table line types.
            get { return new List<TableLineType> {}; }
        }

                public override IList<string> Doctypes
        {
            get { return new List<string> {}; }
        }
    }
}

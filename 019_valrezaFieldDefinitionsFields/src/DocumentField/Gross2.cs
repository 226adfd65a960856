/*
 * Describes the second gross amount head field, identical to Gross1 except for its class name and
 * its internal name "Gross2". All capability flags are false and all lists are empty.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class Gross2 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Beträge (Steuerrelevant)";

        public override string TaskCategory => "Global";

        /// <summary>
        /// Must stay distinct from "Gross1", "Gross3" and GrossTotal's "Gross", because these four
        /// definitions have otherwise similar amount settings.
        /// </summary>
        public override string InternalName => "Gross2";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>
        {
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>
        {
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
        };

        /// <summary>
        /// An empty list, not null, like the three list properties above it.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
        };
    }
}

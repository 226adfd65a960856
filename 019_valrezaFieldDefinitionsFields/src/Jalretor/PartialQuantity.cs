/*
 * A fixed Jalretor field under the "Global" task with an empty FieldCategory string. Every
 * capability flag is false. Its properties return only literals and new empty lists, so it has no
 * state and no call order.
 */
namespace valreza.FieldDefinitions.Fields.Jalretor
{
    using System.Collections.Generic;

    /// <summary>
    /// Line-level quantity field for the Jalretor category. It is not a head-data field.
    /// </summary>
    public class PartialQuantity : FieldDefinition
    {   
        public override MainCategory MainCategory => MainCategory.Jalretor;

        public override string FieldCategory => "";
        public override string TaskCategory => "Global";

        public override string InternalName => "PartialQuantity";

        /// <summary>
        /// All four capability flags are false, as for the workflow-step fields, whereas
        /// AccountingBusinessKey has Configurable true.
        /// </summary>
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;

        /// <summary>
        /// Order int.MaxValue, the largest int, so no other Order value can exceed it.
        /// </summary>
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;

        /// <summary>
        /// All four lists are empty but non-null, and each read returns a new empty list.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        public override IList<string> Doctypes => new List<string>();
    }
}

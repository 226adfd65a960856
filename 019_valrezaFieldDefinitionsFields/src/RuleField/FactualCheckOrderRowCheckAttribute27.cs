/*
 * Supplies the field definitions for attribute 27 as a Status and a Text class with matching
 * constant overrides. Apart from InternalName, the classes return the same categories, flags,
 * Order and empty lists. None of the members reads input, so none can fail on empty or null data,
 * and each list getter returns a new empty list on every read.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    /// <summary>
    /// Getters run on each access; with no stored state, each read simply returns the literal
    /// again.
    /// </summary>
    public class FactualCheckOrderRowCheckAttribute27Status : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Bestellpositionsabgleich)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckOrderRowCheckAttribute27Status";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        /// <summary>
        /// Fresh empty list per access; callers get no table line types for this field.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        public override IList<string> Doctypes => new List<string>();
    }

    public class FactualCheckOrderRowCheckAttribute27Text : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Bestellpositionsabgleich)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        /// <summary>
        /// Equal to the class name as written; it is a plain literal, not derived via nameof.
        /// </summary>
        public override string InternalName => "FactualCheckOrderRowCheckAttribute27Text";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        public override IList<string> Doctypes => new List<string>();
    }
}

/*
 * Declares one fixed field definition whose every property returns a constant, so nothing about it
 * depends on input or state.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    /// <summary>
    /// Every override is expression-bodied and is evaluated on each access; there is no constructor
    /// or stored field.
    /// </summary>
    public class FactualCheckOrderRowCheckAttribute1Text : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Bestellpositionsabgleich)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        /// <summary>
        /// The internal name repeats the class name as a literal, so renaming the class leaves this
        /// string unchanged.
        /// </summary>
        public override string InternalName => "FactualCheckOrderRowCheckAttribute1Text";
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

/*
 * Provides two constant field definitions for attribute 22, one ending in Status and one in Text.
 * Both have the same rule-field main category, the same two category strings and the same flags,
 * with IsHeadDataField the only boolean override that is true. No override reads input or state,
 * so every instance of either class reports identical values.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    /// <summary>
    /// The literals here repeat the ones in the other attribute classes verbatim; a typo in one
    /// would set this field apart from the rest.
    /// </summary>
    public class FactualCheckOrderRowCheckAttribute22Status : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Bestellpositionsabgleich)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckOrderRowCheckAttribute22Status";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Shares int.MaxValue with every other field definition in this group, so Order gives no
        /// ranking among them.
        /// </summary>
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        public override IList<string> Doctypes => new List<string>();
    }

    public class FactualCheckOrderRowCheckAttribute22Text : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Bestellpositionsabgleich)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        /// <summary>
        /// Matches the class name exactly, including the Text suffix; renaming the class does not
        /// update it.
        /// </summary>
        public override string InternalName => "FactualCheckOrderRowCheckAttribute22Text";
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

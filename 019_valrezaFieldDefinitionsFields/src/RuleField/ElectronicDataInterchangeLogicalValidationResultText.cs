/*
 * Defines a head-data rule field for formal checks of electronic documents. FormalCheck rules list
 * it only as a when-condition, it has no then-rules or table line types, and it is limited to the
 * three invoice doctypes. Apart from InternalName, it returns the same values as the other three
 * electronic-document validation definitions here.
 */
using valreza.CaptureThis.Common.Recognition;
using System;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class ElectronicDataInterchangeLogicalValidationResultText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Formale Prüfregeln (Elektronische Dokumente)";

        public override string TaskCategory => "Formal freigeben oder ablehnen";

        /// <summary>
        /// InternalName is taken from the mapper rather than written here, so two definitions stay
        /// distinct only as long as the mapper members they read differ.
        /// </summary>
        public override string InternalName => InternalNameFieldMapper.ElectronicDataInterchangeLogicalValidationResultText;

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => Int32.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>()
        {
            BusinessRule.FormalCheck
        };

        /// <summary>
        /// The then-rule list is empty, so FactualCheck or any other rule names this field only in
        /// its when-part, never as a result to set.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        public override IList<string> Doctypes => new List<string>()
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
        };
    }
}

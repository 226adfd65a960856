/*
 * Defines a head-data rule field of the formal check rules for electronic documents. FormalCheck
 * rules list it as a when-condition only; it has no then-rules and no table line types. Its
 * doctypes are the three invoice forms.
 */
using valreza.CaptureThis.Common.Recognition;
using System;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class ElectronicDataInterchangeLogicalValidationResultStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Formale Prüfregeln (Elektronische Dokumente)";

        public override string TaskCategory => "Formal freigeben oder ablehnen";

        /// <summary>
        /// The name is read from an InternalNameFieldMapper member rather than a string literal, so
        /// its value is whatever that member holds, and changing that member changes this field's
        /// InternalName as well.
        /// </summary>
        public override string InternalName => InternalNameFieldMapper.ElectronicDataInterchangeLogicalValidationResultStatus;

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

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        /// <summary>
        /// The trailing comma after "Schlussrechnung" adds no element, so the list holds three
        /// doctypes.
        /// </summary>
        public override IList<string> Doctypes => new List<string>()
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
        };
    }
}

/*
 * Defines a head-data rule field in the formal check rules for electronic documents. Only
 * FormalCheck when-rules list it, and it has no then-rules or table line types. Configurable,
 * Trainable, Completable and CanBeMandatory are all false, and Order is Int32.MaxValue.
 */
using valreza.CaptureThis.Common.Recognition;
using System;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class ElectronicDataInterchangeSchemaValidationResultStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Formale Prüfregeln (Elektronische Dokumente)";

        public override string TaskCategory => "Formal freigeben oder ablehnen";

        /// <summary>
        /// The value comes from InternalNameFieldMapper, which the using of
        /// valreza.CaptureThis.Common.Recognition brings into scope, so this file alone does not
        /// show the resulting string.
        /// </summary>
        public override string InternalName => InternalNameFieldMapper.ElectronicDataInterchangeSchemaValidationResultStatus;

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
        /// The doctype list matches the sibling electronic-document definitions entry for entry,
        /// "Rechnung", "Teilrechnung" and "Schlussrechnung", and its trailing comma adds no
        /// element.
        /// </summary>
        public override IList<string> Doctypes => new List<string>()
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
        };
    }
}

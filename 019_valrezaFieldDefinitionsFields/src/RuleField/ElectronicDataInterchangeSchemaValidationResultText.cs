/*
 * Defines a head-data rule field for the formal check of electronic documents. It is usable only
 * as a FormalCheck when-condition, with no then-rules and no table line types, and it is
 * restricted to three invoice doctypes. It is the fourth definition with this exact set of values,
 * differing from the others only in its mapped InternalName.
 */
using valreza.CaptureThis.Common.Recognition;
using System;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class ElectronicDataInterchangeSchemaValidationResultText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Formale Prüfregeln (Elektronische Dokumente)";

        public override string TaskCategory => "Formal freigeben oder ablehnen";

        public override string InternalName => InternalNameFieldMapper.ElectronicDataInterchangeSchemaValidationResultText;

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        /// <summary>
        /// With Order at Int32.MaxValue, like the other three electronic-document fields, an
        /// ascending sort by Order cannot put these four in any particular order among themselves.
        /// </summary>
        public override int Order => Int32.MaxValue;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>()
        {
            BusinessRule.FormalCheck
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// An empty table line type list, like the other formal-check fields here, means no table
        /// line type is named for this field.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        public override IList<string> Doctypes => new List<string>()
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
        };
    }
}

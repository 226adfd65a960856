/*
 * Defines a rule field in the factual approve-or-reject category that names no business rule for
 * either when- or then-rules and has all four capability flags false. Only its table line types,
 * invoice and accounting data, carry any entries.
 */
using valreza.CaptureThis.Common.Recognition;
using System;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class DeliveryCheckPositionId : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Sachlich freigeben oder ablehnen (Wenn-Dann-Regeln: Sachliche Prüfung)";

        public override string TaskCategory => "Sachlich freigeben oder ablehnen";

        public override string InternalName => "DeliveryCheckPositionId";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        /// <summary>
        /// Int32.MaxValue is the largest int, so in an ascending sort by Order this field comes
        /// after every field with a lower value, and it ties with the other definitions here that
        /// use the same value.
        /// </summary>
        public override int Order => Int32.MaxValue;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>()
        {
            TableLineType.InvoiceData,
            TableLineType.AccountingData
        };

        public override IList<string> Doctypes => new List<string>();
    }
}

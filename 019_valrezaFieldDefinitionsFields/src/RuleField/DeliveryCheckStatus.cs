/*
 * Defines the configurable head-data rule field of the factual approve-or-reject group.
 * Distribution rules can use it as a condition, and factual-check rules can use it as a result.
 * Unlike the other two definitions in its category, it can be completed and made mandatory, and it
 * is limited to the "Rechnung" doctype.
 */
using valreza.CaptureThis.Common.Recognition;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class DeliveryCheckStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;

        public override string FieldCategory => "Sachlich freigeben oder ablehnen (Wenn-Dann-Regeln: Sachliche Prüfung)";

        public override string TaskCategory => "Sachlich freigeben oder ablehnen";

        public override string InternalName => "DeliveryCheckStatus";

        public override bool Configurable => true;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order is a fixed 5, while DeliveryCheckPositionId and DeliveryCheckText in the same
        /// category use Int32.MaxValue, so this is the only one of the three with an explicit
        /// position.
        /// </summary>
        public override int Order => 5;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>()
        {
            BusinessRule.Distribution
        };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>()
        {
            BusinessRule.FactualCheck
        };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>()
        {
            TableLineType.InvoiceData,
            TableLineType.AccountingData
        };

        /// <summary>
        /// The trailing comma after "Rechnung" is allowed in a C# collection initializer and adds
        /// no element, so the list holds exactly one doctype.
        /// </summary>
        public override IList<string> Doctypes => new List<string>()
        {
            "Rechnung",
        };        
    }
}

/*
 * Defines the status field for the row-level check on whether the job number is unique in the
 * reference system. All values are constant overrides of FieldDefinition. The class exposes them
 * without state, scoped to FactualCheck and to invoices and order confirmations.
 */
using valreza.CaptureThis.Common.Enums;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckJobNumberRowCheckNumberInReferenceSystemUniqueStatus : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Auftragspositionsabgleich) ";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckJobNumberRowCheckNumberInReferenceSystemUniqueStatus";
        /// <summary>
        /// All four capability flags are false, so the field cannot be configured, trained,
        /// completed or made mandatory.
        /// </summary>
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// 3 follows the number-on-document pair at 1 and 2, and the Unique text field takes 4.
        /// </summary>
        public override int Order => 3;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        /// <summary>
        /// The empty list leaves this field usable only as a FactualCheck when-condition.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData, TableLineType.OrderConfirmationData };
        public override IList<string> Doctypes => new List<string> {"Rechnung", "Auftragsbestätigung"};
    }
}

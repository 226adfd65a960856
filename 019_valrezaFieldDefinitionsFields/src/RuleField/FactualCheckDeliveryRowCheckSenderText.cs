/*
 * Supplies constant metadata for a DeliveryRowCheck text field on invoice data. FactualCheck is
 * listed for both when and then rules, and all four capability flags are false.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.RuleField
{
    public class FactualCheckDeliveryRowCheckSenderText : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.RuleField;
        public override string FieldCategory => "Sachliche Prüfregeln (Lieferpositionsabgleich)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "FactualCheckDeliveryRowCheckSenderText";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Order 8 follows the sender status field at 7 and precedes the quantity text field at 10.
        /// </summary>
        public override int Order => 8;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        /// <summary>
        /// Apart from name and order, this non-empty then list is the only difference from the
        /// sender status field.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { BusinessRule.FactualCheck };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { TableLineType.InvoiceData };
        public override IList<string> Doctypes => new List<string> { "Rechnung" };
    }
}

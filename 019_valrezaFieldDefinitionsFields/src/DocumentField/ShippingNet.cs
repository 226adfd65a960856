/*
 * Declares shipping charges as a head-data field in the surcharge category that is configurable,
 * trainable, completable and mandatory-capable, with no business rules or table line types and six
 * document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class ShippingNet : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Zu- und Abschläge";
        public override string TaskCategory => "Global";
        /// <summary>
        /// InternalName is "Shipping", not the class name ShippingNet, so anything matching on this
        /// string must use "Shipping".
        /// </summary>
        public override string InternalName => "Shipping";
        /// <summary>
        /// The only definition among these files with Configurable set to true.
        /// </summary>
        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        public override int Order => 5;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        public override IList<string> Doctypes => new List<string>{"Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung"};
    }
}

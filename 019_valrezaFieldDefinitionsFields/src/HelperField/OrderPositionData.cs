/*
 * Declares a configurable helper field definition that is not head data and lists no business
 * rules, table line types or document types. Apart from InternalName and FieldCategory, its values
 * match DeliveryPositionData and JobPositionData.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class OrderPositionData : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;
        public override string FieldCategory => "Sachliche Prüfregeln (Bestellpositionsabgleich)";
        public override string TaskCategory => "Sachlich freigeben oder ablehnen";
        public override string InternalName => "OrderPositionData";
        public override bool Configurable => true;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        public override int Order => int.MaxValue;
        /// <summary>
        /// IsHeadDataField is false, as for the other position-data helpers. EUErwerb, the email
        /// helpers and the full-text helpers set it to true.
        /// </summary>
        public override bool IsHeadDataField => false;
        public override bool IsClassificationField => false;

        /// <summary>
        /// No business rule lists this field for when-rules or then-rules. Every read yields a
        /// fresh empty list.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        public override IList<string> Doctypes => new List<string>();
    }
}

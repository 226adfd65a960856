/*
 * Supplies fixed metadata for the CustomerNumber head data field, filed under "Referenzen",
 * through stateless FieldDefinition overrides. It names no business rules and no table line types.
 */
using valreza.FieldDefinitions;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class CustomerNumber : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Referenzen";
        public override string TaskCategory => "Global";
        public override string InternalName => "CustomerNumber";
        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 15 is the highest numeric Order among the DocumentField definitions here that do
        /// not use int.MaxValue.
        /// </summary>
        public override int Order => 15;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };
        /// <summary>
        /// Declares no table line types. DeliveryNoteNumber, also under "Referenzen", lists twelve.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };
        /// <summary>
        /// Lists the same seven document type strings as AdditionalCharge1.
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein" };
    }
}

/*
 * Supplies fixed metadata for the AdditionalChargeTotal field, a head data field with no table
 * line types, through stateless FieldDefinition overrides. Its category, Configurable value and
 * document type list differ from those of the per-line charge fields.
 */
using valreza.FieldDefinitions;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class AdditionalChargeTotal : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        /// <summary>
        /// Uses its own category string, while AdditionalCharge1 to 4 and AdditionalChargeRate all
        /// return "Positionsdaten".
        /// </summary>
        public override string FieldCategory => "Zu- und Abschläge";
        public override string TaskCategory => "Global";
        public override string InternalName => "AdditionalChargeTotal";
        /// <summary>
        /// Returns true, unlike AdditionalCharge1 to 4 and AdditionalChargeRate, which all return
        /// false.
        /// </summary>
        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        public override int Order => 7;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>() { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>() { };
        /// <summary>
        /// Declares no table line types, in contrast to the per-line charge fields.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>() { };
        /// <summary>
        /// Lists six strings: AdditionalCharge1's seven without "Lieferschein".
        /// </summary>
        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung" };
    }
}

/*
 * Declares a completable classification field in "Stammdatenrecherche" that covers all thirteen
 * document types and has no business rules. Unlike SenderNumber2, it is not configurable and is a
 * classification field.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class SenderNumber : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;

        public override string FieldCategory => "Stammdatenrecherche";

        public override string TaskCategory => "Global";

        /// <summary>
        /// The internal name is "SupplierRefId", not the class name, so code keyed on InternalName
        /// sees that string. SenderNumber2, by contrast, keeps its class name.
        /// </summary>
        public override string InternalName => "SupplierRefId";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => true;

        public override bool CanBeMandatory => false;

        /// <summary>
        /// int.MaxValue leaves it behind any field with an explicit smaller Order.
        /// </summary>
        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => true;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            
        };

        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein", "Mahnung", "Zahlungsavis", "Lastschriftavis", "Kontoauszug", "Beleganhang", "Sonstige",
        };
    }
}

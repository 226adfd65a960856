/*
 * Declares "SenderGroup", a classification field in "Wenn-Bedingung" that is listed in eleven
 * when-rule business rules, from Sender through Export. It covers all thirteen document types used
 * in these definitions, and it is not configurable, completable or head data.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.HelperField
{
    public class SenderGroup : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.HelperField;

        public override string FieldCategory => "Wenn-Bedingung";

        public override string TaskCategory => "Global";

        public override string InternalName => "SenderGroup";

        public override bool Configurable => false;

        public override bool Trainable => false;

        public override bool Completable => false;

        public override bool CanBeMandatory => false;

        public override int Order => int.MaxValue;

        public override bool IsHeadDataField => false;

        public override bool IsClassificationField => true;

        /// <summary>
        /// Eleven entries is the most of any definition here. The then-rule list stays empty, so
        /// this field is named only on the when side.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.Sender, BusinessRule.DocumentCategorization, BusinessRule.LineCategorization, BusinessRule.FormalCheck, BusinessRule.FactualCheck, BusinessRule.Accounting, BusinessRule.Distribution, BusinessRule.UserAssignment, BusinessRule.BankData, BusinessRule.ControlledPrice, BusinessRule.Export };

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>
        {
            
        };

        /// <summary>
        /// These thirteen document types are the same list as SenderNumber's and include the seven
        /// used by the address fields.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung", "Lieferschein", "Mahnung", "Zahlungsavis", "Lastschriftavis", "Kontoauszug", "Beleganhang", "Sonstige",
        };
    }
}

/*
 * Declares the third numbered tax rate as a head-data field in the tax-relevant amounts category;
 * apart from its names it matches TaxRate1 and TaxRate2, with every capability flag off and no
 * business rules.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class TaxRate3 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Beträge (Steuerrelevant)";
        public override string TaskCategory => "Global";
        public override string InternalName => "TaxRate3";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// Shares int.MaxValue with TaxRate1 and TaxRate2, the largest possible Order value.
        /// </summary>
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        /// <summary>
        /// Same six document types as TaxRate1 and TaxRate2; Lieferschein is not among them.
        /// </summary>
        public override IList<string> Doctypes => new List<string>{"Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung"};
    }
}

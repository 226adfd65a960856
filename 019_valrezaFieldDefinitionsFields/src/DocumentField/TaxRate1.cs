/*
 * Declares the first numbered tax rate as a head-data field in the tax-relevant amounts category,
 * with every capability flag false, no business rules or table line types and six document types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class TaxRate1 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        /// <summary>
        /// Category differs from TaxRate, which is a line-level field under Positionsdaten.
        /// </summary>
        public override string FieldCategory => "Beträge (Steuerrelevant)";
        public override string TaskCategory => "Global";
        public override string InternalName => "TaxRate1";
        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;
        /// <summary>
        /// int.MaxValue is shared with TaxRate2 and TaxRate3, so Order alone does not rank the
        /// three.
        /// </summary>
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        public override IList<string> Doctypes => new List<string>{"Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung"};
    }
}

/*
 * Declares a configurable, trainable, completable head-data field in the Zu- und Abschläge
 * category. It is valid for six document types and carries no business rules or table line types.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class InvoiceValueOfGoodsNet : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Zu- und Abschläge";

        public override string TaskCategory => "Global";

        /// <summary>
        /// The internal name drops the Net suffix of the class name, so code matching on it must
        /// use InvoiceValueOfGoods.
        /// </summary>
        public override string InternalName => "InvoiceValueOfGoods";

        public override bool Configurable => true;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        public override int Order => 1;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();

        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// Each get builds a fresh empty list, so a caller adding to it changes nothing in the
        /// definition.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        public override IList<string> Doctypes => new List<string>() { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift", "Bestellung", "Auftragsbestätigung" };
    }
}

/*
 * Defines the packaging surcharge field on document heads through constant property overrides. It
 * is configurable, trainable, completable and may be mandatory, and it has no business rules or
 * table line types. Each list property returns a newly built list.
 */
using System.Collections.Generic;
using valreza.Translation;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class PackagingNet : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Zu- und Abschläge";
        public override string TaskCategory => "Global";
        /// <summary>
        /// "Packaging" drops the Net suffix of the class name. Code matching on InternalName sees
        /// only this string.
        /// </summary>
        public override string InternalName => "Packaging";
        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 4 sits before PackagingAndShippingNet's 6 within the same FieldCategory.
        /// </summary>
        public override int Order => 4;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { };
        /// <summary>
        /// Bestellung and Auftragsbestätigung are included alongside the invoice and credit-note
        /// types.
        /// </summary>
        public override IList<string> Doctypes => new List<string> {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift",
            "Bestellung",
            "Auftragsbestätigung"
        };
    }
}

/*
 * Defines the packaging-and-shipping surcharge field as a head-data field. It is configurable,
 * trainable, completable and may be mandatory, and it applies to six document types. All values
 * are constants, and each list getter allocates a new list.
 */
using System.Collections.Generic;
using valreza.Translation;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class PackagingAndShippingNet : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        public override string FieldCategory => "Zu- und Abschläge";
        public override string TaskCategory => "Global";
        /// <summary>
        /// The internal name is "PackagingAndShipping", not the class name. Any lookup by
        /// InternalName must use this string.
        /// </summary>
        public override string InternalName => "PackagingAndShipping";
        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;
        /// <summary>
        /// Order 6 in the Zu- und Abschläge category, after PackagingNet's 4.
        /// </summary>
        public override int Order => 6;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule> { };
        public override IList<TableLineType> TableLineTypes => new List<TableLineType> { };
        /// <summary>
        /// This is the same six-entry doc-type list as PackagingNet. Editing one does not change
        /// the other.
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

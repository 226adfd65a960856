/*
 * Three tax-relevant amount document fields whose overrides differ only in InternalName and Order.
 * All three can be configured, trained, completed and made mandatory. None lists any business
 * rules or table line types, and all apply to the same six document type names. Every property is
 * a constant expression, so the classes keep no state and need no call order.
 */
namespace valreza.FieldDefinitions.Fields.DocumentField
{
    using System.Collections.Generic;

    /// <summary>
    /// The class is named VAT1, but its InternalName is "VAT" with no digit, unlike VAT2 and VAT3.
    /// The string "VAT" is the internal name this definition reports.
    /// </summary>
    public class VAT1 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        
        public override string FieldCategory => "Beträge (Steuerrelevant)";
        public override string TaskCategory => "Global";

        public override string InternalName => "VAT";

        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;

        /// <summary>
        /// VAT1 to VAT3 use Orders 2, 4 and 6, and VatTotal in the same FieldCategory uses 8, so
        /// the odd values 3, 5 and 7 are unused among these four.
        /// </summary>
        public override int Order => 2;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// Both rule lists are empty, non-null lists, rebuilt on each read.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        /// <summary>
        /// No table line types, in contrast with the 24 listed by the user-defined fields.
        /// </summary>
        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        /// <summary>
        /// Six document type names, held as strings and built anew per read.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift",
            "Bestellung",
            "Auftragsbestätigung"
        };
    }

    /// <summary>
    /// Same as VAT1 except InternalName "VAT2" and Order 4.
    /// </summary>
    public class VAT2 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        
        public override string FieldCategory => "Beträge (Steuerrelevant)";
        public override string TaskCategory => "Global";

        public override string InternalName => "VAT2";

        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 4 falls between VAT1's 2 and VAT3's 6.
        /// </summary>
        public override int Order => 4;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift",
            "Bestellung",
            "Auftragsbestätigung"
        };
    }

    /// <summary>
    /// Same as VAT1 except InternalName "VAT3" and Order 6.
    /// </summary>
    public class VAT3 : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;
        
        public override string FieldCategory => "Beträge (Steuerrelevant)";
        public override string TaskCategory => "Global";

        public override string InternalName => "VAT3";

        public override bool Configurable => true;
        public override bool Trainable => true;
        public override bool Completable => true;
        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 6 is also returned by UserDefined6 in the same MainCategory.
        /// </summary>
        public override int Order => 6;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        /// <summary>
        /// Each class writes its own literal list, so changing the six names here does not change
        /// VAT1 or VAT2.
        /// </summary>
        public override IList<string> Doctypes => new List<string>
        {
            "Rechnung",
            "Teilrechnung",
            "Schlussrechnung",
            "Gutschrift",
            "Bestellung",
            "Auftragsbestätigung"
        };
    }
}

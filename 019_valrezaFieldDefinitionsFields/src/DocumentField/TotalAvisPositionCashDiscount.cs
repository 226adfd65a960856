/*
 * Declares a fixed field definition by overriding each FieldDefinition property with a constant,
 * so nothing is stored or computed beyond building the lists. The Doktyp alias shortens the one
 * doctype reference, Zahlungsavis, which alone makes up Doctypes.
 */
using Doktyp = valreza.CaptureThis.Common.Recognition.InternalNameDoctypeMapper;
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class TotalAvisPositionCashDiscount : FieldDefinition
    {
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Avisbeträge";

        public override string TaskCategory => "Global";

        public override string InternalName => "TotalAvisPositionCashDiscount";

        /// <summary>
        /// Configurable is false while Trainable, Completable and CanBeMandatory stay true, so
        /// these flags are set independently of each other.
        /// </summary>
        public override bool Configurable => false;

        public override bool Trainable => true;

        public override bool Completable => true;

        public override bool CanBeMandatory => true;

        /// <summary>
        /// Order 3 is also returned by TotalDiscountRate, and nothing in this class breaks that
        /// tie.
        /// </summary>
        public override int Order => 3;

        public override bool IsHeadDataField => true;

        public override bool IsClassificationField => false;

        /// <summary>
        /// Each get builds a new empty list, so a caller that adds to it changes nothing for the
        /// next caller.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule>();
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();

        public override IList<string> Doctypes => new List<string>() { Doktyp.Zahlungsavis.ToString() };
    }
}

/*
 * A fixed document field for the formal check. Configuration, training, completion and mandatory
 * marking are all switched off, and Order is int.MaxValue. Its only listed business rule is
 * FormalCheck in the when-rules list. It lists no table line types or document types.
 */
namespace valreza.FieldDefinitions.Fields.DocumentField
{
    using System.Collections.Generic;

    public class VatIdOfSender : FieldDefinition
    {   
        public override MainCategory MainCategory => MainCategory.DocumentField;

        public override string FieldCategory => "Formale Prüfregeln (Detailprüfungen)";
        public override string TaskCategory => "Formal freigeben oder ablehnen";

        public override string InternalName => "VatIdOfSender";

        public override bool Configurable => false;
        public override bool Trainable => false;
        public override bool Completable => false;
        public override bool CanBeMandatory => false;

        /// <summary>
        /// int.MaxValue is the largest int, so adding anything to this Order would overflow.
        /// </summary>
        public override int Order => int.MaxValue;
        public override bool IsHeadDataField => true;
        public override bool IsClassificationField => false;

        /// <summary>
        /// A one-entry list, rebuilt on each read; the then-rule list below stays empty.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules => new List<BusinessRule> { BusinessRule.FormalCheck };
        public override IList<BusinessRule> BusinessRulesForThenRules => new List<BusinessRule>();

        public override IList<TableLineType> TableLineTypes => new List<TableLineType>();
        /// <summary>
        /// Both lists are empty but not null.
        /// </summary>
        public override IList<string> Doctypes => new List<string>();
    }
}

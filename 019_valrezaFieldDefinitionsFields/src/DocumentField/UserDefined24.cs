/*
 * Declares UserDefined24 as a configurable, trainable, completable head-data document field in
 * "Zusatzfelder" that can be mandatory and is not a classification field. Each list getter yields
 * a fresh empty list, so the field is assigned to no business rule, table line type or doctype.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class UserDefined24 : FieldDefinition
    {
        #region IDataField
        public override MainCategory MainCategory { get => MainCategory.DocumentField; }
        public override string FieldCategory { get => "Zusatzfelder"; }
        public override string TaskCategory { get => "Global"; }
        public override string InternalName { get => "UserDefined24"; }
        public override bool Configurable { get => true; }
        public override bool Trainable { get => true; }
        public override bool Completable { get => true; }
        public override bool CanBeMandatory { get => true; }
        /// <summary>
        /// Same int.MaxValue as UserDefined11 through UserDefined25, so Order does not separate
        /// these fields and they follow those ordered 2, 3, 4 and 10.
        /// </summary>
        public override int Order { get => int.MaxValue; }
        #endregion IDataField

        #region IHeadDataField
        public override bool IsHeadDataField { get => true; }
        #endregion IHeadDataField

        #region IClassificationField
        public override bool IsClassificationField { get => false; }
        #endregion IClassificationField

        #region IBusinessRuleValueProvider
        /// <summary>
        /// Empty and rebuilt per access, so adding entries to it has no lasting effect.
        /// </summary>
        public override IList<BusinessRule> BusinessRulesForWhenRules { get => new List<BusinessRule>(); }
        public override IList<BusinessRule> BusinessRulesForThenRules { get => new List<BusinessRule>(); }
        #endregion IBusinessRuleValueProvider

        #region ITableLineTypeContainer
        public override IList<TableLineType> TableLineTypes { get => new List<TableLineType>(); }
        #endregion ITableLineTypeContainer

        #region IDoctypeContainer
        public override IList<string> Doctypes { get => new List<string>(); }
        #endregion IDoctypeContainer
    }
}

/*
 * Declares UserDefined23 as a head-data document field in "Zusatzfelder" that is configurable,
 * trainable, completable and can be mandatory, and is not a classification field. All four list
 * getters return new empty lists, so no business rule, table line type or doctype is linked to it.
 */
using System.Collections.Generic;

namespace valreza.FieldDefinitions.Fields.DocumentField
{
    public class UserDefined23 : FieldDefinition
    {
        #region IDataField
        public override MainCategory MainCategory { get => MainCategory.DocumentField; }
        public override string FieldCategory { get => "Zusatzfelder"; }
        public override string TaskCategory { get => "Global"; }
        public override string InternalName { get => "UserDefined23"; }
        public override bool Configurable { get => true; }
        public override bool Trainable { get => true; }
        public override bool Completable { get => true; }
        public override bool CanBeMandatory { get => true; }
        /// <summary>
        /// int.MaxValue, shared with UserDefined11 through UserDefined25, leaves Order tied among
        /// these fields, all after lower values.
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
        /// A new empty list every read, so one caller's edits are not visible to another.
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

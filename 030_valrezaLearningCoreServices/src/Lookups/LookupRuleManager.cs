/*
 * Holds the per-row inputs and the per-check-type grouping used when lookup rule conditions are
 * checked. CheckContainer keeps a list of ConditionToCheckInput and reports the row index, row id
 * and line item table id of the first input that has each one set. ConditionContainerBase groups
 * conditions by CheckType, creating one CheckTypeContainer per type with an algorithm chosen by a
 * subclass. ConditionContainerForCustomCheck supplies a CustomCheck for its type name and accepts
 * no other check type.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.Learning.Core.Services.Lookups
{
    /// <summary>
    /// holds all information for the check-service to simply check every row.
    /// if all conditions are checked for row, an entry is found
    /// </summary>
    public class CheckContainer
    {
        /// <summary>
        /// Starts empty, so the getters return their defaults until inputs are added; if the setter
        /// stores null, those getters throw NullReferenceException.
        /// </summary>
        private List<ConditionToCheckInput> _conditionToCheckInputs = new List<ConditionToCheckInput>();

        public int LookupTableId { get; set; }

        /// <summary>
        /// Scans on every read and returns the first index above -1 in list order, or -1 when no
        /// input has one, which includes an empty list.
        /// </summary>
        public int RowIndexInLineItemDataTable
        {
            get
            {
                foreach (ConditionToCheckInput conditionToCheckInput in _conditionToCheckInputs)
                {
                    if (conditionToCheckInput.RowIndexInLineItemDataTable > -1)
                    {
                        return conditionToCheckInput.RowIndexInLineItemDataTable;
                    }
                }
                return -1;
            }
        }

        /// <summary>
        /// Same scan for the first non-empty Guid, falling back to Guid.Empty.
        /// </summary>
        public System.Guid RowIdInLineItemDataTable
        {
            get
            {
                foreach (ConditionToCheckInput conditionToCheckInput in _conditionToCheckInputs)
                {
                    if (conditionToCheckInput.RowIdInLineItemDataTable != System.Guid.Empty)
                    {
                        return conditionToCheckInput.RowIdInLineItemDataTable;
                    }
                }
                return System.Guid.Empty;
            }
        }

        /// <summary>
        /// Returns -1 when no input has a table id above -1.
        /// </summary>
        public int LineItemTableId
        {
            get
            {
                foreach (ConditionToCheckInput conditionToCheckInput in _conditionToCheckInputs)
                {
                    if (conditionToCheckInput.LineItemTableId > -1)
                    {
                        return conditionToCheckInput.LineItemTableId;
                    }
                }
                return -1;
            }
        }
        
        public List<ConditionToCheckInput> ConditionToCheckInputs
        {
            get { return _conditionToCheckInputs; }
            set { _conditionToCheckInputs = value; }
        }
    }

    public class ConditionContainerForCustomCheck : ConditionContainerBase
    {
        public string TypeName { get; private set; }

        /// <summary>
        /// TypeName is fixed here and passed to the CustomCheck this container creates.
        /// </summary>
        public ConditionContainerForCustomCheck(string typeName)
        {
            TypeName = typeName;
        }

        protected override valreza.Learning.Core.Services.Lookups.Checks.ICheckTypeAlgorithmBase GetCheckTypeAlgorithm(RuleCondition condition, CheckType checkType)
        {
            // The base class calls this only when the first condition of a check type arrives, so
            // a non-Custom condition throws NotSupportedException at that point and no container
            // is added for it.
            switch (checkType)
            {
                case CheckType.Custom:
                    return new Checks.CustomCheck(TypeName);
                default:
                    throw new System.NotSupportedException(checkType.ToString());
            }
        }
    }

    public abstract class ConditionContainerBase
    {
        protected abstract valreza.Learning.Core.Services.Lookups.Checks.ICheckTypeAlgorithmBase GetCheckTypeAlgorithm(RuleCondition condition, CheckType checkType);
        
        private readonly Dictionary<CheckType, Checks.CheckTypeContainer> _checkTypeContainers = new Dictionary<CheckType, Checks.CheckTypeContainer>();
        public Dictionary<CheckType, Checks.CheckTypeContainer> CheckTypeContainers
        {
            get { return _checkTypeContainers; }
        }

        public void AddCondition(RuleCondition condition, LookupRule rule)
        {
            if (condition == null) throw new System.ArgumentNullException("condition");
            if (rule == null) throw new System.ArgumentNullException("rule");

            // The first condition of a check type sets that container's FieldId and algorithm;
            // later conditions of the same type go into the existing container, whatever their
            // FieldId.
            if (!_checkTypeContainers.ContainsKey(condition.CheckType))
            {
                Checks.CheckTypeContainer checkTypeContainer = new Checks.CheckTypeContainer()
                {
                    CheckType = condition.CheckType,
                    FieldId = condition.FieldId,
                    CheckTypeAlgorithm = GetCheckTypeAlgorithm(condition, condition.CheckType)
                };
                _checkTypeContainers.Add(condition.CheckType, checkTypeContainer);
            }
            // Every condition, including the first one, is forwarded with its rule to the
            // container for its check type.
            _checkTypeContainers[condition.CheckType].AddCondition(condition, rule);
        }
    }
}

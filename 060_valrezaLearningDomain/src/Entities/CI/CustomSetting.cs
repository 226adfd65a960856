/*
 * Represents a prioritised rule made of ordered conditions and actions, plus a description,
 * configuration strings, a processing step, an event name and a validity container. Clone creates
 * a blank instance and fills it through WriteDataTo, which deep-copies actions, conditions and the
 * validity container by cloning each element. CompareTo checks the same scalar fields and walks
 * both collections pairwise. The validity container is excluded from serialization, while
 * CiDbContentContainerForWeb carries it in the web-service format; SetContainer moves that
 * transport copy into ValidityContainer for saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Lookup;
using Environment = System.Environment;

namespace valreza.Learning.Domain.Entities.CI
{
    /// <summary>
    /// Summary for CustomSetting
    /// </summary>
    [Serializable]
    public class CustomSetting : EntityBase, ICloneable, IPriorizationObject
    {

        #region Private Fields
        private string description;
        private string actionTypeName;
        private string conditionTypeName;
        private string actionConfig;
        private string conditionConfig;
        private int processingStepId;
        private string eventName;
        /// <summary>
        /// NonSerialized, so binary serialization skips this field; an instance rebuilt that way
        /// has no validity container until SetContainer or the setter assigns one.
        /// </summary>
        [NonSerialized]
        private CiDbContentContainer validityContainer = new CiDbContentContainer();
        private List<CustomSettingAction> _actions = new List<CustomSettingAction>();
        private List<CustomSettingCondition> _conditions = new List<CustomSettingCondition>();
        #endregion

        #region Constructor

        /// <summary>
        /// CustomSetting constructor
        /// </summary>
        public CustomSetting()
        {
        }
        #endregion

        #region Property

        /// <summary>
        /// For web-service transport format
        /// </summary>
        public CiDbContentContainer CiDbContentContainerForWeb { get; set; }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        #region Obsolete Property

        [Obsolete("Use Actions instead", false)]
        public string ActionTypeName
        {
            get
            {
                return actionTypeName;
            }
            set
            {
                actionTypeName = value;
            }
        }

        [Obsolete("Use Condition instead", false)]
        public string ConditionTypeName
        {
            get
            {
                return conditionTypeName;
            }
            set
            {
                conditionTypeName = value;
            }
        }

        #endregion Obsolete Property

        public string ActionConfig
        {
            get
            {
                return actionConfig;
            }
            set
            {
                actionConfig = value;
            }
        }

        public string ConditionConfig
        {
            get
            {
                return conditionConfig;
            }
            set
            {
                conditionConfig = value;
            }
        }

        public int ProcessingStepId
        {
            get
            {
                return processingStepId;
            }
            set
            {
                processingStepId = value;
            }
        }

        public string EventName
        {
            get
            {
                return eventName;
            }
            set
            {
                eventName = value;
            }
        }

        public CiDbContentContainer ValidityContainer
        {
            get
            {
                return validityContainer;
            }
            set
            {
                validityContainer = value;
            }
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // A non-empty description is returned as is; otherwise a summary is built from the Id
            // and the texts of the elements.
            if (!string.IsNullOrEmpty(description))
                return description;
            // For Id 7 with one condition rendering as "AND [x] T" and no actions, the result is
            // "CustomSettingId: #7 Conditions: ", a newline, "AND [x] T" and a trailing space.
            var tmp = "CustomSettingId: #" + Id.ToString() + " ";

            if (Conditions.Count > 0)
            {
                tmp += "Conditions: ";
                // Puts each condition on its own line; the fallback text is used only when every
                // condition renders blank.
                var food = string.Join(Environment.NewLine, Conditions.Select(x => x.ToString()));
                if (!string.IsNullOrWhiteSpace(food))
                    tmp = tmp + Environment.NewLine + food;
                else
                    tmp += "(No conditions definied)";
                tmp += " ";
            }

            if (Actions.Count > 0)
            {
                tmp += "Actions: ";
                var drink = string.Join(Environment.NewLine, Actions.Select(x => x.ToString()));
                if (!string.IsNullOrWhiteSpace(drink))
                    tmp = tmp + Environment.NewLine + drink;
                else
                    tmp += "(No actions definied)";
                tmp += " ";
            }
            if (string.IsNullOrWhiteSpace(tmp))
            {
                tmp = "Undefined!";
            }
            return tmp;
        }

        public object Clone()
        {
            var setting = new CustomSetting();
            WriteDataTo(setting);
            return setting;
        }

        /// <summary>
        /// Copies every field except CiDbContentContainerForWeb and FullNameForSearch. The other
        /// instance must not be null, because it is dereferenced immediately.
        /// </summary>
        public void WriteDataTo(CustomSetting other)
        {
            other.description = description;
            other.Id = Id;
            other.LastChangeOn = LastChangeOn;
            other.actionTypeName = actionTypeName;
            other.actionConfig = actionConfig;
            other.conditionTypeName = conditionTypeName;
            other.conditionConfig = conditionConfig;
            other.processingStepId = processingStepId;
            other.eventName = eventName;
            other.Prio = Prio;
            other.IsActive = IsActive;
            if (Actions != null)
            {
                // Gets a new list of cloned elements, so the copy shares no action objects with
                // the source.
                other.Actions = new List<CustomSettingAction>();
                foreach (CustomSettingAction action in Actions)
                {
                    other.Actions.Add((CustomSettingAction)action.Clone());
                }
            }
            if (Conditions != null)
            {
                // Conditions has no setter, so the target's existing list is cleared and refilled
                // with clones instead of being replaced.
                other.Conditions.Clear();
                foreach (CustomSettingCondition condition in Conditions)
                {
                    other.Conditions.Add((CustomSettingCondition)condition.Clone());
                }
            }
            // When the source container is null, the target keeps whatever container it already
            // had, such as the empty one from its initializer.
            if (validityContainer != null)
                other.validityContainer = (CiDbContentContainer)validityContainer.Clone();
        }

        /// <summary>
        /// Returns false at the first difference. It compares the fields that WriteDataTo copies,
        /// checks the validity container through that container's own CompareTo, and ignores the
        /// web container and FullNameForSearch.
        /// </summary>
        public bool CompareTo(CustomSetting other)
        {
            if (other == null)
                return false;
            if (other.actionTypeName != actionTypeName)
                return false;
            if (other.conditionTypeName != conditionTypeName)
                return false;
            if (other.actionConfig != actionConfig)
                return false;
            if (other.conditionConfig != conditionConfig)
                return false;
            if (other.processingStepId != processingStepId)
                return false;
            if (other.eventName != eventName)
                return false;
            if (other.description != description)
                return false;
            if (other.Id != Id)
                return false;
            if (other.LastChangeOn != LastChangeOn)
                return false;
            // A null container equals only another null container; otherwise the non-null one
            // decides through its CompareTo.
            if (other.validityContainer == null && validityContainer != null)
                return false;
            if (other.validityContainer != null && validityContainer == null)
                return false;
            if (validityContainer != null)
            {
                if (!validityContainer.CompareTo(other.validityContainer))
                {
                    return false;
                }
            }
            if (Actions == null && other.Actions != null)
                return false;
            if (Actions != null && other.Actions == null)
                return false;
            if (Actions != null)
            {
                if (Actions.Count != other.Actions.Count)
                    return false;
                int i = 0;
                foreach (var action in Actions)
                {
                    // Elements are matched by position, so the same actions in a different order
                    // make the settings unequal.
                    if (!other.Actions[i].CompareTo(action))
                        return false;
                    i++;
                }
            }
            if (Conditions == null && other.Conditions != null)
                return false;
            if (Conditions != null && other.Conditions == null)
                return false;
            if (Conditions != null)
            {
                if (Conditions.Count != other.Conditions.Count)
                    return false;
                int i = 0;
                foreach (var condition in Conditions)
                {
                    // Conditions are matched by position too, so the operator sequence must line
                    // up element by element.
                    if (!other.Conditions[i].CompareTo(condition))
                        return false;
                    i++;
                }
            }
            if (Prio != other.Prio)
                return false;
            if (IsActive != other.IsActive)
                return false;
            return true;
        }

        public List<CustomSettingAction> Actions
        {
            get { return _actions; }
            set { _actions = value; }
        }

        public IList<CustomSettingCondition> Conditions
        {
            get
            {
                // Created on first access when the field is null, so this getter never returns
                // null.
                if (_conditions == null)
                    _conditions = new List<CustomSettingCondition>();
                return _conditions;
            }
        }

        public virtual decimal Prio { get; set; }

        public virtual bool IsActive { get; set; }

        public virtual RuleStatus Status
        {
            get { return IsActive ? RuleStatus.Active : RuleStatus.Inactive; }
            // Any value other than Active, not only Inactive, sets IsActive to false; reading
            // yields only Active or Inactive.
            set { IsActive = value == RuleStatus.Active; }
        }

        public string FullNameForSearch { get; set; }

        #endregion

        /// <summary>
        /// Brings the ValidityContainer to the entity for saving
        /// </summary>
        public void SetContainer()
        {
            // Assigns the container by reference rather than as a copy; if the web container is
            // null, ValidityContainer becomes null too.
            ValidityContainer = CiDbContentContainerForWeb;
        }
    }
}

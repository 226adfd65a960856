using System;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition.CI;

namespace valreza.Learning.Domain.Entities.CI
{
    /// <summary>
    /// Summary for CustomSettingCondition
    /// </summary>
    [Serializable]
    public class CustomSettingCondition : ICloneable
    {
        /// <summary>
        /// A new condition is combined with AND unless the operator is set explicitly.
        /// </summary>
        private LogicalOperator _operator = LogicalOperator.AND;

        #region Constructor
        /// <summary>
        /// CustomSettingCondition constructor
        /// </summary>
        public CustomSettingCondition()
        {
        }
        #endregion Constructor

        #region public Properties

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // Generic rules with a check type show the check value. Other rules show their type
            // name instead.
            if (!string.IsNullOrWhiteSpace(RuleName))
            {
                return string.Format("{0} [{1}] {2} {3}", Operator, Settings, RuleName, CheckValue);
            }
            return string.Format("{0} [{1}] {2}", Operator, Settings, TypeName);
        }

        public LogicalOperator Operator
        {
            get
            {
                return _operator;
            }
            set
            {
                _operator = value;
            }
        }

        public string TypeName { get; set; }

        public string Settings { get; set; }

        /// <summary>
        /// For generic rule: CondtionType
        /// </summary>
        [Obsolete("Use CheckType", false)]
        public string RuleName { get; set; }

        /// <summary>
        /// For generic rule: CondtionType
        /// </summary>
        public string CheckType
        {
            get { return RuleName; }
            set { RuleName = value; }
        }

        /// <summary>
        /// For generic rule: CondtionValue
        /// </summary>
        public string CheckValue { get; set; }
        #endregion public Properties

        #region public Helpers
        /// <summary>
        /// Copies the data from one CusomSettingCondition object to the other one
        /// </summary>
        /// <param name="other"></param>
        public void WriteDataTo(CustomSettingCondition other)
        {
            other.TypeName = TypeName;
            other.Settings = Settings;
            other.Operator = Operator;
            other.RuleName = RuleName;
            other.CheckValue = CheckValue;
        }

        public object Clone()
        {
            CustomSettingCondition csc = new CustomSettingCondition();
            WriteDataTo(csc);
            return csc;
        }

        /// <summary>
        /// Order-independent field equality. String comparisons are ordinal and case-sensitive, and
        /// null equals only null.
        /// </summary>
        public bool CompareTo(CustomSettingCondition other)
        {
            if (other == null)
                return false;
            if (other.Operator != Operator)
                return false;
            if (other.Settings != Settings)
                return false;
            if (other.TypeName != TypeName)
                return false;
            if (other.RuleName != RuleName)
                return false;
            if (other.CheckValue != CheckValue)
                return false;
            return true;
        }

        #endregion public Helpers
    }
}

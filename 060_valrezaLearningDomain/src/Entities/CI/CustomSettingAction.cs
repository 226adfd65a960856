using System;

namespace valreza.Learning.Domain.Entities.CI
{
    /// <summary>
    /// Summary for CustomSettingAction
    /// </summary>
    [Serializable]
    public class CustomSettingAction : ICloneable
    {
        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // An empty or whitespace RuleName falls back to the type, settings and check value,
            // for example "Type> cfg:5".
            var tmp = string.Format("{0}", RuleName);

            if (string.IsNullOrWhiteSpace(tmp))
            {
                tmp = string.Format("{0}> {1}:{2}", TypeName, Settings, CheckValue);
            }

            return tmp;
        }

        #region public Properties
        public string TypeName { get; set; }

        public string Settings { get; set; }

        public string RuleName { get; set; }

        public string CheckValue { get; set; }
        #endregion public Properties


        #region public Helpers
        /// <summary>
        /// Copies the data from one CusomSettingAction object to the other one
        /// </summary>
        /// <param name="other"></param>
        public void WriteDataTo(CustomSettingAction other)
        {
            other.TypeName = TypeName;
            other.Settings = Settings;
            other.RuleName = RuleName;
            other.CheckValue = CheckValue;
        }

        public object Clone()
        {
            CustomSettingAction csa = new CustomSettingAction();
            WriteDataTo(csa);
            return csa;
        }

        /// <summary>
        /// All four properties must match exactly. Null equals only null.
        /// </summary>
        public bool CompareTo(CustomSettingAction other)
        {
            if (other == null)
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

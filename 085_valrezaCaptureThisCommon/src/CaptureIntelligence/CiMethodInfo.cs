using System;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    /// <summary>
    /// Beschreibung einer CI-Methode (Formel), gelesen aus den Ci-Attributen der Methode.
    /// </summary>
    [Serializable()]
    public class CiMethodInfo : IEquatable<CiMethodRequestSetting>
    {
        private string shortFormulaName;
        private string formulaName;
        private string description;
        private string controlName;
        private Type returnType;
        private Type classType;
        private CiType ciType;
        private CiMethodValidity[] validity = new CiMethodValidity[0];
        private List<CiArgumentInfo> argumentInfos = new List<CiArgumentInfo>();

        public string ShortFormulaName
        {
            get { return shortFormulaName; }
            set { shortFormulaName = value; }
        }

        public string FormulaName
        {
            get { return formulaName; }
            set { formulaName = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Der AssemblyQualifiedName des Controls zur Eingabe der Argumente.
        /// </summary>
        public string ControlName
        {
            get { return controlName; }
            set { controlName = value; }
        }

        public Type ReturnType
        {
            get { return returnType; }
            set { returnType = value; }
        }

        public Type ClassType
        {
            get { return classType; }
            set { classType = value; }
        }

        public CiType CiType
        {
            get { return ciType; }
            set { ciType = value; }
        }

        /// <summary>
        /// Where the method may be used (CiMethodValidityAttribute); a method may be valid in several places.
        /// </summary>
        public CiMethodValidity[] Validity
        {
            get { return validity; }
            set { validity = value; }
        }

        public List<CiArgumentInfo> ArgumentInfos
        {
            get { return argumentInfos; }
            set { argumentInfos = value; }
        }

        public int ArgumentCount
        {
            get { return argumentInfos.Count; }
        }

        /// <summary>
        /// Eine Anforderung passt, wenn der Typ übereinstimmt und die Methode für ihre Gültigkeit zugelassen ist.
        /// </summary>
        public bool Equals(CiMethodRequestSetting other)
        {
            return other != null && other.CiType == ciType && validity != null && Array.IndexOf(validity, other.MethodValidity) >= 0;
        }
    }
}

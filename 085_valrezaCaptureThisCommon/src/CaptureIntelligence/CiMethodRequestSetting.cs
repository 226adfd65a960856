/*
 * Holds a CiType and a CiMethodValidity that together describe which CiMethodInfo objects are
 * wanted.
 */
using System;

namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    /// <summary>
    /// Encapsulate which CiMethodInfos are requested.
    /// </summary>
    /// <remarks>Comparator</remarks>
    public class CiMethodRequestSetting : IEquatable<CiMethodInfo>
    {
        private CiType _ciType;
        private CiMethodValidity _methodValidity;

        public CiType CiType
        {
            get { return _ciType; }
            set { _ciType = value; }
        }

        public CiMethodValidity MethodValidity
        {
            get { return _methodValidity; }
            set { _methodValidity = value; }
        }

        /// <summary>
        /// The comparison is left to CiMethodInfo.Equals with this setting as its argument; a null
        /// other throws NullReferenceException.
        /// </summary>
        public bool Equals(CiMethodInfo other)
        {
            return other.Equals(this);
        }
    }

}

/*
 * Holds an integer mileage with an optional unit, and accepts as the unit only a missing value or
 * "km". Equality, hashing and ToString all read the same two readonly fields. So two instances
 * built from equal arguments compare equal and hash alike.
 */
namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    #region Using Directives

    using System;

    #endregion

    [Serializable]
    public class MileageInternalFormatBase: IEquatable<MileageInternalFormatBase>
    {
        private readonly int _mileageValue;
        private readonly string _mileageUnit;
     
        public int MileageValue
        {
            get { return _mileageValue; }
        }

        public string MileageUnit
        {
            get { return _mileageUnit; }
        }

        /// <summary>
        /// The fields are set first and then checked. The unit check is an exact, case-sensitive
        /// comparison, so "KM" throws FormatException, while null and empty both pass.
        /// </summary>
        public MileageInternalFormatBase(int value, string unit)
        {
            _mileageUnit = unit;
            _mileageValue = value;
            if (!string.IsNullOrEmpty(_mileageUnit) && !_mileageUnit.Equals("km"))
                    throw new FormatException("Unit not allowed");
            
        }

        public MileageInternalFormatBase(int value): this(value, null)
        {
            
        }

        public bool Equals(MileageInternalFormatBase other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // The static object.Equals treats a null unit on both sides as equal.
            return Equals(other._mileageUnit, _mileageUnit) && Equals(other._mileageValue, _mileageValue);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // The type must match exactly, so an instance of a derived class never equals a base
            // instance.
            if (obj.GetType() != typeof (MileageInternalFormatBase))
                return false;

            return Equals((MileageInternalFormatBase) obj);
        }

        public override int GetHashCode()
        {
            var hashCode = (_mileageUnit != null ? _mileageUnit.GetHashCode() : 0);
            // For example, a null unit and a value of 1200 give 0 * 397 ^ 1200 = 1200.
            hashCode = (hashCode * 397) ^ _mileageValue;
            return hashCode;
        }

        public override string ToString()
        {
            var result = _mileageValue.ToString();
            if (!string.IsNullOrEmpty(_mileageUnit))
            {
                // A value of 1200 with unit "km" yields "1200;km"; with no unit the result is just
                // "1200".
                result += ";" + _mileageUnit;
            }
            return result;
        }

    }
}

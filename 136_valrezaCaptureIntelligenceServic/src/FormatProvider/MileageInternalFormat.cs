/*
 * Holds an immutable mileage value with an optional unit that must be null, empty or exactly "km".
 * Otherwise the constructor throws FormatException. Equality and hashing use both value and unit.
 * ToString writes the value in the invariant culture followed by ";unit".
 */
using valreza.CaptureThis.Common.CaptureIntelligence;
using System;
using System.Globalization;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
  [Serializable]
  public class MileageInternalFormat : IEquatable<MileageInternalFormat>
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

    public MileageInternalFormat(int value, string unit)
    {
      _mileageUnit = unit;
      _mileageValue = value;

      // The check is case-sensitive, so "KM" throws. The fields are already assigned when it runs.
      if (!string.IsNullOrEmpty(_mileageUnit) && !_mileageUnit.Equals("km"))
        throw new FormatException("Unit not allowed");
    }

    public MileageInternalFormat(int value)
      : this(value, null)
    {
    }

    public bool Equals(MileageInternalFormat other)
    {
      if (other == null) return false;
      if (ReferenceEquals(this, other)) return true;

      return Equals(other._mileageUnit, _mileageUnit) && Equals(other._mileageValue, _mileageValue);
    }

    public override bool Equals(object obj)
    {
      if (obj == null) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != typeof(MileageInternalFormat)) return false;

      return Equals((MileageInternalFormat)obj);
    }

    public override int GetHashCode()
    {
      int result = (_mileageUnit != null ? _mileageUnit.GetHashCode() : 0);
      // Mixes the unit hash, 0 for null, with the value using the multiplier 397.
      result = (result * 397) ^ _mileageValue;

      return result;
    }

    /// <summary>
    /// Example: (123456, "km") gives "123456;km" and (123456, null) gives "123456".
    /// </summary>
    public override string ToString()
    {
      var result = _mileageValue.ToString(CultureInfo.InvariantCulture);

      if (!string.IsNullOrEmpty(_mileageUnit))
      {
        result = result + ";" + _mileageUnit;
      }
      return result;
    }
  }
}

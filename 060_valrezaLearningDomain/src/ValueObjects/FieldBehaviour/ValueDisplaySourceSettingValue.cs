/*
 * Names a per-source display choice: an enum value plus a fixed display name. GetSourceSettings
 * builds a new two-entry list, Display and DoNotDisplay. Default caches the Display entry from
 * that list in a static field on first access, so later reads return that same instance. Equality
 * and hashing combine the enum value with the display name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.FieldBehaviour
{
	[Serializable]
	public class ValueDisplaySourceSettingValue : IEquatable<ValueDisplaySourceSettingValue>, ICloneable
	{
		private readonly Value _sourceSettingValue;
		private readonly string _displayName;
		private static ValueDisplaySourceSettingValue _default;

		/// <summary>
		/// Leaves the value at Unknown and the name null, so such an instance equals none of the
		/// listed choices.
		/// </summary>
		public ValueDisplaySourceSettingValue()
		{
		}

		private ValueDisplaySourceSettingValue(string displayName, Value sourceSettingValue)
		{
			_displayName = displayName;
			_sourceSettingValue = sourceSettingValue;
		}
		
		public bool Equals(ValueDisplaySourceSettingValue other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			return SourceSettingValue == other.SourceSettingValue && string.Equals(DisplayName, other.DisplayName);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((ValueDisplaySourceSettingValue)obj);
		}

		public override int GetHashCode()
		{
			unchecked {
				// Example: Display (1) gives 397 XOR the name's hash; unchecked lets the product
				// wrap instead of throwing.
				return ((int) SourceSettingValue * 397) ^ (DisplayName != null ? DisplayName.GetHashCode() : 0);
			}
		}

		public object Clone()
		{
			return new ValueDisplaySourceSettingValue(DisplayName, SourceSettingValue);
		}

		public Value SourceSettingValue
		{
			get
			{
				return _sourceSettingValue;
			}
		}

		public string DisplayName
		{
			get
			{
				return _displayName;
			}
		}

		public static ValueDisplaySourceSettingValue Default
		{
			get
			{
				_default = _default ?? GetSourceSettings().FirstOrDefault(x => x.SourceSettingValue == Value.Display);
				return _default;
			}
		}

		public static List<ValueDisplaySourceSettingValue> GetSourceSettings()
		{
			// Unknown and AlwaysShowValue have no entry here, so they cannot be chosen from this
			// list.
			return new List<ValueDisplaySourceSettingValue>
			{
				new ValueDisplaySourceSettingValue("Anzeigen", Value.Display),
				new ValueDisplaySourceSettingValue("Nicht anzeigen", Value.DoNotDisplay)
			};
		}

		public override string ToString()
		{
			return string.Format("DisplayName: {0}, SourceSettingValue: {1}", DisplayName, SourceSettingValue);
		}

		public enum Value
		{
			Unknown       = 0,
			Display       = 1,
			DoNotDisplay  = 2,
			// used by the completion screens (130)
			AlwaysShowValue = 3
		}
	}
}

/*
 * Names a per-state display choice: an enum value plus a fixed display name, both settable only
 * inside the class. GetStateSettings builds a new list of five choices on every call. Default
 * caches the ShowWithColor entry from that list in a static field on first access. Equality and
 * hashing combine the enum value with the display name, so a clone equals its source.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.FieldBehaviour
{
	[Serializable]
	public class ValueDisplayStateSettingValue : IEquatable<ValueDisplayStateSettingValue>, ICloneable
	{
		private Value  _stateSetting;
		private string _displayName;

		private static ValueDisplayStateSettingValue _default;

		public bool Equals(ValueDisplayStateSettingValue other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			return StateSetting == other.StateSetting && string.Equals(DisplayName, other.DisplayName);
		}

		public override bool Equals(object obj) {
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((ValueDisplayStateSettingValue)obj);
		}

		public override int GetHashCode()
		{
			unchecked {
				// Example: ShowWithColor (2) gives 794 XOR the name's hash; unchecked lets
				// overflow wrap.
				return ((int) StateSetting * 397) ^ (DisplayName != null ? DisplayName.GetHashCode() : 0);
			}
		}

		public object Clone()
		{
			return new ValueDisplayStateSettingValue
			{
				DisplayName  = DisplayName,
				StateSetting = StateSetting
			};
		}

		public Value StateSetting
		{
			get
			{
				return _stateSetting;
			}
			private set
			{
				_stateSetting = value;
			}
		}

		public string DisplayName
		{
			get
			{
				return _displayName;
			}
			private set
			{
				_displayName = value;
			}
		}

		public static ValueDisplayStateSettingValue Default
		{
			get
			{
				// The search runs only while the cache is still null.
				_default = _default ?? GetStateSettings().FirstOrDefault(x => x.StateSetting == Value.ShowWithColor);
				return _default;
			}
		}

		public static List<ValueDisplayStateSettingValue> GetStateSettings()
		{
			// The list order differs from the enum numbers: HighlightOnly (5) comes before
			// CorrectCompletion (4). Unknown, AlwaysShowValue and HideValue are not offered.
			return new List<ValueDisplayStateSettingValue>
			{
				new ValueDisplayStateSettingValue{ DisplayName = "Nicht anzeigen", StateSetting = Value.DoNotShow},
				new ValueDisplayStateSettingValue{ DisplayName = "Farblich markieren", StateSetting = Value.ShowWithColor},
				new ValueDisplayStateSettingValue{ DisplayName = "Dunkel anzeigen", StateSetting = Value.ShowDark},
				new ValueDisplayStateSettingValue{ DisplayName = "Nur highlighten", StateSetting = Value.HighlightOnly},
				new ValueDisplayStateSettingValue{ DisplayName = "Erfassungskorrektur", StateSetting = Value.CorrectCompletion}
			};
		}

		public enum Value
		{
			/// <summary>
			/// Unknown is 0, the value held by a fresh instance made with the parameterless
			/// constructor.
			/// </summary>
			Unknown = 0,
			DoNotShow = 1, 
			ShowWithColor = 2,
			ShowDark = 3,
			CorrectCompletion = 4,
			HighlightOnly = 5,
			// used by the completion screens (130)
			AlwaysShowValue = 6,
			HideValue = 7
		}
	}
}

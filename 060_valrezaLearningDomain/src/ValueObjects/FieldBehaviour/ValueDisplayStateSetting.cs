/*
 * Links a ValidityState to a ValueDisplayStateSettingValue and maps the state to a background
 * colour. The constructor sets the state to its enum default and the setting to
 * ValueDisplayStateSettingValue.Default. WriteDataTo copies both onto another instance, and Clone
 * uses it to make its copy. If SettingValue is later set to null, the getter fills Default back
 * in.
 */
using System;
using System.Drawing;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.ValueObjects.FieldBehaviour
{
	[Serializable]
	public class ValueDisplayStateSetting : ICloneable, IEquatable<ValueDisplayStateSetting>
	{
		private ValueDisplayStateSettingValue _settingValue;
		
		private ValidityState _state;
		
		public bool Equals(ValueDisplayStateSetting other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			// Uses the SettingValue getter, so a null value compares as Default.
			return _state == other._state && SettingValue.Equals(other.SettingValue);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as ValueDisplayStateSetting);
		}

		public override int GetHashCode()
		{
			unchecked {
				var hashCode = (int)_state;
				hashCode = (hashCode * 397) ^ (SettingValue != null ? SettingValue.GetHashCode() : 0);
				return hashCode;
			}
		}

		public ValueDisplayStateSettingValue SettingValue
		{
			get
			{
				if (_settingValue == null) 
					_settingValue = ValueDisplayStateSettingValue.Default;
				return _settingValue;
			}
			set { _settingValue = value; }
		}

		public Color Color
		{
			get
			{
				// Safe, Unsafe and Wrong get light green, yellow and light coral; any other state
				// gets white.
				switch (_state)
				{
					case ValidityState.Safe: return Color.LightGreen;
					case ValidityState.Unsafe: return Color.Yellow;
					case ValidityState.Wrong: return Color.LightCoral;
					default: return Color.White;
				}
			}
		}

		public ValidityState State
		{
			get { return _state;  }
			set { _state = value; }
		}

		public object Clone()
		{
			var b = new ValueDisplayStateSetting();
			WriteDataTo(b);
			return b;
		}

		public void WriteDataTo(ValueDisplayStateSetting target)
		{
			target.State        = State;
			// Copies the reference, so source and target share one setting value object.
			target.SettingValue = SettingValue;
		}

		public ValueDisplayStateSetting()
		{
			State        = default(ValidityState);
			SettingValue = ValueDisplayStateSettingValue.Default;
		}

		public override string ToString()
		{
			return string.Format("State: {0}, SettingValue: {1}", _state, SettingValue);
		}
	}
}

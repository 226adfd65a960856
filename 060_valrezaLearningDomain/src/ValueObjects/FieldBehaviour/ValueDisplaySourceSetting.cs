/*
 * Links a RecognitionSource to a ValueDisplaySourceSettingValue. When no setting value has been
 * set, the SettingValue getter fills it lazily with ValueDisplaySourceSettingValue.Default, so
 * reads through it do not see an unset value.
 */
using System;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.ValueObjects.FieldBehaviour
{
	[Serializable]
	public class ValueDisplaySourceSetting : IEquatable<ValueDisplaySourceSetting>, ICloneable
	{
		private RecognitionSource             _recognitionSource;
		private ValueDisplaySourceSettingValue _settingValue;

		public bool Equals(ValueDisplaySourceSetting other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			// Compares through the SettingValue getter, so an unset value counts as equal to the
			// Default instance.
			return RecognitionSource == other.RecognitionSource && SettingValue.Equals(other.SettingValue);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as ValueDisplaySourceSetting);
		}

		public override int GetHashCode()
		{
			var hashCode = (int)RecognitionSource;
			hashCode = (hashCode * 397) ^ (SettingValue != null ? SettingValue.GetHashCode() : 0);
			return hashCode;
		}

		public object Clone()
		{
			// The clone shares the same SettingValue instance; reading it here also fills in
			// Default if none was set.
			return new ValueDisplaySourceSetting
			{
				SettingValue      = SettingValue,
				RecognitionSource = RecognitionSource
			};
		}

		public RecognitionSource RecognitionSource
		{
			get { return _recognitionSource; }
			set { _recognitionSource = value; }
		}

		public ValueDisplaySourceSettingValue SettingValue
		{
			get
			{
				if (_settingValue == null)
					_settingValue = ValueDisplaySourceSettingValue.Default;
				return _settingValue;
			}
			set { _settingValue = value; }
		}

		public override string ToString()
		{
			return string.Format("RecognitionSource: {0}, SettingValue: {1}", _recognitionSource, _settingValue);
		}
	}
}

/*
 * Keeps one ValueDisplaySourceSetting per RecognitionSource, starting with entries for Hst, Ocr
 * and Verify, each tagged with its own source. The indexer returns the stored object, so callers
 * change settings in place through it. DisplaySettings returns a new list that holds those same
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.ValueObjects.FieldBehaviour
{
	[Serializable]
	public class ValueDisplaySettingSourceContainer : ICloneable
	{
		private readonly Dictionary<RecognitionSource, ValueDisplaySourceSetting> _sourceDisplaySettings;

		public ValueDisplaySourceSetting this[RecognitionSource source]
		{
			get
			{
				// A source that is not yet stored gets a fresh setting added on first read. Its
				// RecognitionSource is left at the enum default instead of being set to the key.
				if (!_sourceDisplaySettings.ContainsKey(source))
					_sourceDisplaySettings.Add(source, new ValueDisplaySourceSetting());
				return _sourceDisplaySettings[source];
			}
		}

		public List<ValueDisplaySourceSetting> DisplaySettings
		{
			get { return _sourceDisplaySettings.Values.ToList(); }
		}

		public ValueDisplaySettingSourceContainer()
		{
			_sourceDisplaySettings = new Dictionary<RecognitionSource, ValueDisplaySourceSetting>
			{
				{RecognitionSource.Hst,    new ValueDisplaySourceSetting{ RecognitionSource = RecognitionSource.Hst}},
				{RecognitionSource.Ocr,    new ValueDisplaySourceSetting{ RecognitionSource = RecognitionSource.Ocr}},
				{RecognitionSource.Verify, new ValueDisplaySourceSetting{ RecognitionSource = RecognitionSource.Verify}},
			};
		}

		public object Clone()
		{
			var b = new ValueDisplaySettingSourceContainer();
			// Overwrites the new container's three defaults and adds any extra keys, with each
			// setting cloned.
			foreach (var kvp in _sourceDisplaySettings) {
				b._sourceDisplaySettings[kvp.Key] = (ValueDisplaySourceSetting)kvp.Value.Clone();
			}
			return b;
		}

		public override string ToString()
		{
			return string.Format("SourceDisplaySettings: {0}", _sourceDisplaySettings);
		}
	}
}

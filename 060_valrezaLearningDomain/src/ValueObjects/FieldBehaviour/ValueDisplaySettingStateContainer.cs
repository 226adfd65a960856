/*
 * Keeps one ValueDisplayStateSetting per ValidityState, starting with Safe, Unsafe and Wrong, each
 * tagged with its state. The indexer returns the stored object for in-place changes.
 * DisplaySettings returns a new list that holds the same objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.ValueObjects.FieldBehaviour
{
	[Serializable]
	public class ValueDisplaySettingStateContainer : ICloneable
	{
		private readonly Dictionary<ValidityState, ValueDisplayStateSetting> _displaySettings;

		public List<ValueDisplayStateSetting> DisplaySettings
		{
			get
			{
				return _displaySettings.Values.ToList();
			}
		}

		public ValueDisplayStateSetting this[ValidityState state]
		{
			get
			{
				// Unlike the source container, an unknown state is not added; the indexer returns
				// null, so callers must check the result.
				if (!_displaySettings.ContainsKey(state))
					return null;
				return _displaySettings[state];
			}
		}

		public ValueDisplaySettingStateContainer()
		{
			_displaySettings = new Dictionary<ValidityState, ValueDisplayStateSetting>
			{
				{ValidityState.Safe,    new ValueDisplayStateSetting { State = ValidityState.Safe }},
				{ValidityState.Unsafe,    new ValueDisplayStateSetting { State = ValidityState.Unsafe }},
				{ValidityState.Wrong, new ValueDisplayStateSetting { State = ValidityState.Wrong }},
			};
		}

		public object Clone()
		{
			var b = new ValueDisplaySettingStateContainer();
			// Replaces the defaults of the fresh container with clones of each stored setting.
			foreach (var kvp in _displaySettings) {
				b._displaySettings[kvp.Key] = (ValueDisplayStateSetting)kvp.Value.Clone();
			}
			return b;
		}

		public override string ToString()
		{
			return string.Format("DisplaySettings: {0}", _displaySettings);
		}
	}
}

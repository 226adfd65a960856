/*
 * Pairs a display-type enum value (search mask, dropdown or radio buttons) with a display name.
 * Default and GetDisplayTypes build new instances on each call. Equality and hashing depend on the
 * enum value alone, and ToString returns the name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using valreza.AF.Common.IoC_Kernel;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Learning.Domain.ValueObjects.FieldBehaviour
{
	[Serializable]
	public class FieldDisplayType : ICloneable
	{
		private readonly          Value  _displayType;
		private readonly          string _displayName;

		public Value DisplayType
		{
			get { return _displayType; }
		}

		public FieldDisplayType Self
		{
			get { return this; }
		}

		public string DisplayName
		{
			get { return _displayName; }
		}

		/// <summary>
		/// Leaves the name null and the type at SearchMask (0).
		/// </summary>
		private FieldDisplayType()
		{
		}

		private FieldDisplayType(string displayName, Value displayType, bool translate = false)
		{
			_displayName = translate ? Kernel.Instance.Get<ITranslationService>().Translate(displayName, displayName) : displayName;
			_displayType = displayType;
		}

		public static FieldDisplayType Default
		{
			get
			{
				// Only this entry passes translate as true; the two other list entries keep their
				// translation key as the display name.
				var b = new FieldDisplayType(TranslationKeys.Textfeld_mit_Suchmaske, Value.SearchMask, true);
				return b;
			}
		}

		public static List<FieldDisplayType> GetDisplayTypes()
		{
			return new List<FieldDisplayType>
			{
				Default,
				new FieldDisplayType(TranslationKeys.RadioButtons, Value.RadioButtons),
				new FieldDisplayType(TranslationKeys.Dropdown, Value.Dropdown)
			};
		}

		public override string ToString()
		{
			return DisplayName;
		}

		public object Clone()
		{
			// Copies the stored name without translating it again.
			return new FieldDisplayType(DisplayName, DisplayType);
		}

		public bool Equals(FieldDisplayType other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			return Equals(other._displayType, _displayType);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != typeof (FieldDisplayType)) return false;
			return Equals((FieldDisplayType)obj);
		}

		public override int GetHashCode()
		{
			// The hash is the enum's hash, which matches Equals because Equals also ignores the
			// display name.
			return _displayType.GetHashCode();
		}

		public enum Value
		{
			SearchMask   = 0,
			Dropdown     = 1,
			RadioButtons = 2
		}
	}
}

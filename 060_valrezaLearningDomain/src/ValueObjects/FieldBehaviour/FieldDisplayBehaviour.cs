/*
 * Describes how a completion field is treated, pairing a CompletionFieldBehavior value with a
 * display name that may be run through the translation service taken from the Kernel. The static
 * factories build new objects on every call: DefaultBehaviour gives the OptionalField entry,
 * GetFieldBehaviours gives five entries and GetFieldBehavioursReduced gives two. GetFieldBehaviour
 * looks up an entry by enum value in the full list. Equality and hashing use only the behaviour
 * value, so two instances with different names but the same value are equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Learning.Domain.ValueObjects.FieldBehaviour
{
	[Serializable]
	public class FieldDisplayBehaviour : ICloneable
	{
		private readonly string                  _displayName;
		private readonly CompletionFieldBehavior _displayBehaviour;

		public string DisplayName
		{
			get { return _displayName; }
		}

		public CompletionFieldBehavior DisplayBehaviour
		{
			get { return _displayBehaviour; }
		}

		public FieldDisplayBehaviour Self
		{
			get { return this; }
		}

		public override string ToString()
		{
			return DisplayName;
		}

		private FieldDisplayBehaviour()
		{
		}

		private FieldDisplayBehaviour(string displayName, CompletionFieldBehavior displayBehaviour, bool translate = false)
		{
			// When translate is true, the key is passed to ITranslationService.Translate as both
			// the text and the fallback. The service is resolved from Kernel.Instance on each
			// construction.
			_displayName     = translate ? Kernel.Instance.Get<ITranslationService>().Translate(displayName, displayName) : displayName;
			_displayBehaviour = displayBehaviour;
		}

		public static FieldDisplayBehaviour DefaultBehaviour
		{
			get
			{
				var b = new FieldDisplayBehaviour(TranslationKeys.Optional, CompletionFieldBehavior.OptionalField, true);
				return b;
			}
		}

		public static List<FieldDisplayBehaviour> GetFieldBehaviours()
		{
			return new List<FieldDisplayBehaviour>
			{
				DefaultBehaviour,
				new FieldDisplayBehaviour(TranslationKeys.Pflichtfeld,    CompletionFieldBehavior.MandatoryField,     true),
				new FieldDisplayBehaviour(TranslationKeys.Anzeigefeld,    CompletionFieldBehavior.DisplayField,       true),
				new FieldDisplayBehaviour(TranslationKeys.Prüffeld,       CompletionFieldBehavior.CheckField,         true),
				new FieldDisplayBehaviour(TranslationKeys.Unsichtbar,     CompletionFieldBehavior.HiddenField,        true)
			};
		}

		public static List<FieldDisplayBehaviour> GetFieldBehavioursReduced()
		{
			return new List<FieldDisplayBehaviour>
			{
				new FieldDisplayBehaviour(TranslationKeys.Anzeigefeld,    CompletionFieldBehavior.DisplayField,       true),
				new FieldDisplayBehaviour(TranslationKeys.Unsichtbar,     CompletionFieldBehavior.HiddenField,        true)
			};
		}

		public static FieldDisplayBehaviour GetFieldBehaviour(CompletionFieldBehavior displayBehaviourEnum)
		{
			// Builds and translates the full list again on every call, and returns null when the
			// value is not one of the five listed.
			return GetFieldBehaviours().FirstOrDefault(v => v.DisplayBehaviour == displayBehaviourEnum);
		}

		public object Clone()
		{
			// Translate stays false, so the name, which may already be translated, is copied
			// unchanged instead of being translated a second time.
			var b = new FieldDisplayBehaviour(DisplayName, DisplayBehaviour);
			return b;
		}

		public bool Equals(FieldDisplayBehaviour other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			return Equals(other._displayBehaviour, _displayBehaviour);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != typeof (FieldDisplayBehaviour)) return false;
			return Equals((FieldDisplayBehaviour)obj);
		}

		public override int GetHashCode()
		{
			return _displayBehaviour.GetHashCode();
		}
	}
}

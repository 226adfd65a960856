/*
 * Builds the text shown for a field's value. If the field has value lists, it looks up the
 * internal value and each alternative key in a search cache and joins the display values of the
 * rows it finds, one per line. If it finds nothing, it uses a translated notice instead. Without
 * value lists, it formats the internal value with the display format set for the field and
 * doctype, or with the default format. Services come from the shared IoC kernel on each call, and
 * lookups use the current training session's client id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Core.IServices.Completion;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.Logging;

namespace valreza.LearningTool.UI
{
	/// <summary>
	/// Stateless helper; its only member is static.
	/// </summary>
	public class AlternativeTextHelper
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(AlternativeTextHelper));
		/// <summary>
		/// Debug logging switch, fixed at false. When set to true, each formatting branch logs
		/// which path produced the text.
		/// </summary>
		private static readonly bool _writeLine4Debug = false;
 
		#region SetAlternativeText(Profile profile, Doctype doctype, List<string> alternatives, object internalValue, Field field, bool withStart = false)

		/// <summary>
		/// Setzt aufgrund von Alternativen (und ggf. Profil und Feld) einen AlternativeText
		/// </summary> 
		public static string SetAlternativeText(Profile profile, Doctype doctype, List<string> alternatives, object internalValue, Field field, bool withStart = false)
		{			
			// A field is required, so a null field throws before any service is resolved.
			if (field == null) throw new ArgumentNullException("field");
			string AlternativeText = "";

			// A null or empty value list collection sends the call to the formatting branch below.
			if (field.ValueLists != null && field.ValueLists.Any())
			{
				var valueListService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IValueListService>();
				IDatabaseSearchCacheList databaseSearchCache = valueListService.CreateDatabaseSearchCache(field.ValueLists, true);
			
				List<IValueRow> VerwendeteWerte = new List<IValueRow>();

				// A ValueRow is used as it is and a string is treated as a lookup key. Any other
				// type adds no row here.
				if (internalValue != null && internalValue is ValueRow)
				{
					VerwendeteWerte.Add((IValueRow)internalValue);
				}
				else if (internalValue is string)
				{
					// The key is looked up for the current client; an unknown key adds nothing.
					ValueRow rowInternalValue = databaseSearchCache.GetEntryByKey(((string)internalValue), TrainingSession.Instance.ClientId, null);
					if (rowInternalValue != null)
					{
						VerwendeteWerte.Add(rowInternalValue);
					}
				}

				// A null alternatives list is skipped; each key that does not resolve is also
				// skipped.
				if (alternatives != null)
				{
					foreach (string alt in alternatives)
					{
						var alternativeValue = databaseSearchCache.GetEntryByKey(alt, TrainingSession.Instance.ClientId, null);
						if (alternativeValue != null)
						{
							VerwendeteWerte.Add(alternativeValue);
						}
					}
				}
			
				// Distinct uses the rows' own equality, so a row found both as the internal value
				// and as an alternative appears once only if the two compare equal. Rows A and B
				// give "A", a newline, then "B".
				foreach (IValueRow wert in VerwendeteWerte.Distinct())
				{
					if (!string.IsNullOrEmpty(AlternativeText))
					{
						AlternativeText += Environment.NewLine;
					}
					if (wert != null)
					{
						AlternativeText += wert.DisplayValue;
					}
				}
			
				// When no row was found, the translated notice replaces the text and withStart is
				// ignored.
				if (string.IsNullOrEmpty(AlternativeText))
				{
					valreza.Translation.Service.ITranslationService translation = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Translation.Service.ITranslationService>();
					AlternativeText = translation.Translate(valreza.Translation.TranslationKeys.Werteliste_nicht_ermittelt, "Für dieses Feld konnten keine Werte aus der Werteliste ermittelt werden.");
				}
				else
				{
					// The heading is prepended only when at least one value was found.
					if (withStart)
					{
						valreza.Translation.Service.ITranslationService translation = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Translation.Service.ITranslationService>();
						AlternativeText = translation.Translate(valreza.Translation.TranslationKeys.Ermittelte_Werte, "Ermittelte Werte:") + Environment.NewLine + AlternativeText;
					}
				}
			}
			else
			{
				// Annahme der Werte über die Formatierung (Zahlen mit 2 Nachkommastellen, Datum etc.)
				if (internalValue != null)
				{
					// Any failure in resolving the service or formatting falls back to the default
					// format and is always logged, even with debug logging off.
					try
					{
						ICompletionFieldBehaviorService fieldBehaviorService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
						var settings = fieldBehaviorService.GetSettingContainer(field.Id);

						if (settings != null && doctype != null)
						{
							// Settings are looked up per doctype, so the same field can format
							// differently for each doctype.
							var setting = settings[doctype.Id];
							if (setting != null && setting.DisplayFormat != null && setting.DisplayFormat.FormatProvider != null)
							{
								AlternativeText = setting.DisplayFormat.FormatProvider.ToString(internalValue);
								if (_writeLine4Debug) _log.InfoFormatOrConsole("Set AlternativeText to '"+ AlternativeText.RemoveLineBreaks() +"' for "+ field.DisplayName +" ("+ field.InternalName +") by Format: "+ setting.DisplayFormat.DisplayName);
								// For the user that CurrentUserHelper.IsCurrentUserValreza
								// reports, the format's display name is appended to the text.
								if ((CurrentUserHelper.IsCurrentUserValreza))
								{
									AlternativeText += " (Format: "+ setting.DisplayFormat.DisplayName  +")";
								}
							}
							else
							{
								AlternativeText = internalValue.ToStringByDefaultFormat(true); //Default-Format
								if (_writeLine4Debug) _log.WarnFormatOrConsole("Set AlternativeText to '"+ AlternativeText.RemoveLineBreaks() +"' for "+ field.DisplayName +" ("+ field.InternalName +") by Default-Format (No-Format for: "+ doctype.DisplayName +")");
							}
						
						}
						else
						{
							AlternativeText = internalValue.ToStringByDefaultFormat(true); //Default-Format
							if (_writeLine4Debug) _log.WarnFormatOrConsole("Set AlternativeText to '"+ AlternativeText.RemoveLineBreaks() +"' for "+ field.DisplayName +" ("+ field.InternalName +") by Default-Format (No DoctypeDisplaySettingContainer)");
						}
					}
					catch (Exception exception)
					{
						AlternativeText = internalValue.ToStringByDefaultFormat(true); //Default-Format
						if (_writeLine4Debug) _log.ErrorFormatOrConsole("Set AlternativeText to '"+ AlternativeText.RemoveLineBreaks() +"' for "+ field.DisplayName +" ("+ field.InternalName +") by Default-Format ("+ exception.Message +")");
						_log.Error(exception);
					}
				}
			}

			// Without value lists and with a null internal value, the result stays an empty
			// string.
			return AlternativeText;
		}
		#endregion
	}
}

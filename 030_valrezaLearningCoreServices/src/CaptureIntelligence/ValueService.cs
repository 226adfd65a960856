/*
 * Turns raw field input into internal values, checks field values against conditions, and formats
 * internal values for display. GetInternalValue passes non-string input through unchanged and
 * normalizes strings. For value-list fields it then searches each list in order; for other fields
 * it tries the field's format and special-format types in order. Each call opens and commits its
 * own unit of work. The two CheckCheckType methods translate their inputs through GetInternalValue
 * and hand them to the private Check, which compares them as decimals, dates or collated strings.
 */
namespace valreza.Learning.Core.Services.CaptureIntelligence
{
	#region

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text.RegularExpressions;

	using valreza.AF.Common;
	using valreza.AF.Common.Logging;
	using valreza.AF.Core.Services;
	using valreza.AF.Data.UnitOfWork;
	using valreza.CaptureThis.Common;
	using valreza.CaptureThis.Common.Extensions;
	using valreza.CaptureThis.Common.Lookup;
	using valreza.CaptureThis.Common.Recognition;
	using valreza.CaptureThis.Common.Recognition.ValueLists;
	using valreza.CaptureThis.Common.Tools;
	using valreza.CaptureThis.FormatProvider;
	using valreza.Learning.Core.IServices;
	using valreza.Learning.Core.IServices.Completion;
	using valreza.Learning.Core.IServices.RegexLists;
	using valreza.Learning.Core.IServices.ValueLists;
	using valreza.Learning.Core.Services.LineItems.Recognition;
	using valreza.Learning.Core.ServiceBase;
	using valreza.Learning.Domain.Entities;
	using valreza.Learning.Domain.Entities.Addresses.Clients;
	using valreza.Learning.Domain.Entities.CI;
	using valreza.Learning.Domain.Entities.Recognition;
	using valreza.Learning.Domain.Entities.Recognition.ValueLists;
	using valreza.Learning.Domain.ValueObjects.Addresses;
	using valreza.Learning.Domain.ValueObjects.ValueLists;

	using Ninject;

	#endregion

	public class ValueService : valreza.Learning.Core.ServiceBase.ServiceBase, IValueService
	{
		#region Constants and Fields

		private static readonly ILog _log = LogManager.GetLogger(typeof(ValueService));

		#endregion

		#region Public Methods and Operators

		/// <summary>
		/// Returns the input unchanged when it is not a string. Returns null for blank text, for
		/// text that normalization blanks, or when field is null. Otherwise a value-list field
		/// yields a found row, a dummy row or null, and any other field yields the first format or
		/// special-format result, else null.
		/// </summary>
		public object GetInternalValue(Field field, object obj, int clientId)
		{
			if (!(obj is string))
			{
				return obj;
			}

			// The un-normalized string is kept so that later steps can tell whether normalization
			// changed the text (text != objString) and can fall back to the raw input.
			var objString = ((object)obj).ToStringByDefaultFormat();
			var text = objString;

			if (string.IsNullOrWhiteSpace(text))
			{
				return null;
			}

			object result = null;
			using (IUnitOfWork unitOfWork = CreateUnitOfWork())
			{
				if (field != null)
				{
					var isValueList = field.IsValueList;

					var normalizationService = ServiceFactory.Get<INormalizationService>(unitOfWork);
					var normalHelper = new NormalizationHelperForTraining(normalizationService);
					text = normalHelper.ApplyNormalization(field, text);
					if (string.IsNullOrWhiteSpace(text))
					{
						unitOfWork.Commit();
						return null;
					}

					var regexListRecognitionService = ServiceFactory.Get<IRegexListRecognitionService>(unitOfWork);

					if (isValueList)
					{
						var valueLists = field.ValueLists;
						// Despite the name, this is true only when ValueLists is non-null and no
						// entry allows non-list values; an empty list collection also gives true,
						// and a null collection gives false.
						var allowsNonListValues = valueLists?.All(x => x == null || !x.AllowNonListValues) ?? false;

						// For value-list fields a special-format mismatch only logs a warning, and
						// the lookup below still runs. It returns null early only when
						// normalization left the text unchanged, the field has no normalization
						// container (id <= 0), and the flag above is true.
						foreach (var fieldType in field.FieldTypes)
						{
							if (fieldType is SpecialFormatFieldType specialFormatFieldType)
							{
								object val;
								var isMatch = GetBySpecialFormat(text, regexListRecognitionService, specialFormatFieldType, out val);

								if (!isMatch)
								{
									unitOfWork.Commit();
									_log.WarnFormat(
										"{0} passt nicht zum Sonderformat von {1}",
										text,
										fieldType.DisplayName);

									if (text == objString && field.NormalizationContainerId <= 0 && allowsNonListValues)
									{
										return null;
									}
								}
							}
						}

						if (field.ValueLists != null)
						{
							var valueListService = ServiceFactory.Get<IValueListService>(unitOfWork);
							var valueListRecognitionService = IoC_Kernel.Kernel.Instance.Get<IValueListRecognitionService>();

							// Lists are tried in the order of field.ValueLists, and the first list
							// that yields a row wins, so reordering the lists can change the
							// result.
							foreach (ValueList valueList in field.ValueLists)
							{
								var valueListId = valueList.Id;
								var databaseSearchCache = valueListService.CreateDatabaseSearchCache(valueListId, true);
								// Grouped lists load rows distinct by value during recognition or
								// statistics, and bound by group otherwise.
								if (valueList.IsGroupedValueList)
								{
									if (valreza.Learning.Core.ServiceBase.ServiceBase.IsRecognitionOrStatistic)
									{
										databaseSearchCache.ValueListRowGroupLoadType =
											ValueListRow.ValueListRowGroupLoadType.DistinctByValue;
									}
									else
									{
										databaseSearchCache.ValueListRowGroupLoadType =
											ValueListRow.ValueListRowGroupLoadType.BoundByGroup;
									}
								}

								// The client filter is skipped when the field asks for it or when
								// the caller's client is Client.ValbeNorlientId.
								var ignoreClientFilter = field.IgnoreClientFilter
														  || clientId == Client.ValbeNorlientId;
								// The first lookup is an exact key match on the normalized text.
								IValueRow valueRow = databaseSearchCache.GetEntryByKey(text, clientId, null, ignoreClientFilter);

								// Zusatzelement beim Aktivitätsnummer-Feld ergänzen
								if (valueRow == null && text != objString && objString.Contains(";"))
								{
									// Fallback: Komplett von AF übergebenes Zusatzelement suchen
									valueRow = databaseSearchCache.GetEntryByKey(objString, clientId);
								}

								// This fallback is given the raw input objString, not the
								// normalized text, so key fragments that normalization removed can
								// still be used.
								if (valueRow == null && field.InternalName == "ActivityNumber")
								{
									// Erweiterungsvariante suchen
									valueRow = this.FindActivityByNumber(field, databaseSearchCache, objString, clientId, valueRow);
								}

								if (valueRow == null)
								{
									// Without a search cache entry for this list, the
									// contains-search is not attempted, and the loop moves to the
									// next list.
									if (!base.EntityCache.ValueListSearchCache.ContainsKey(valueListId))
									{
										_log.ErrorFormat("Cache enthält nicht die ValueListId: {0}", valueListId);
										continue;
									}

									if (!field.IsVirtual)
									{
										// wir versuchen noch einmal, ob wir den Wert irgendwo innerhalb vom Text erkennen können
										List<ValueListRowMatch> valueListRowMatches;
										// The contains-search runs only for non-virtual fields. A
										// single match is taken directly.
										valueListRecognitionService.RecognizeValuesInTextByContains(field, text, valueListId, true, clientId, out valueListRowMatches);
										if (valueListRowMatches.Count == 1)
										{
											// 1. wir haben einen genauen bzw. eindeutigen Treffer
											var valueListRowMatch = valueListRowMatches.FirstOrDefault();
											if (valueListRowMatch != null)
											{
												valueRow = valueListRowMatch.ValueRow;
											}
										}
										else if (valueListRowMatches.Count > 1)
										{
											// 2. wir haben mehrere gleiche bzw. eindeutige Treffer, da letzlich der Instructure nicht bekannt ist.
											var valueListRowMatch = valueListRowMatches.FirstOrDefault();

											if (valueListRowMatch != null)
											{
												// The log message lists at most the first 10
												// matches; for example, 25 matches produce a message
												// saying 25 with ten entries joined by '|'.
												var firstValues = string.Join("|", valueListRowMatches.Select(x => x.ToString()).Take(10));
												DebugCTTools.WriteLine4Debug(
													string.Format(
														"{0} kann nicht eindeutig als Wertelisteneintrag für {1} erkannt werden ({2} Treffer vorhanden z.B. {3})",
														text,
														field.DisplayName,
														valueListRowMatches.Count,
														firstValues),
													true);
												var error = $"Es sind {valueListRowMatches.Count} {field.DisplayName}-Ergebnisse für bei {text} vorhanden: {firstValues}";
												_log.Warn(error);

												// With several matches, the first one is accepted on
												// a station or in any mode other than
												// completion/training. In completion/training off a
												// station, valueRow stays null and the next list is
												// tried.
												if (ApplicationExecutableHelper.IsStation)
												{
                                                    valueRow = valueListRowMatch.ValueRow;
                                                }
                                                else if (!ApplicationExecutableHelper.IsCompletionOrTraining)
                                                {
                                                    valueRow = valueListRowMatch.ValueRow;
                                                }
											}
										}
									}
								}

								if (valueRow != null)
								{
									unitOfWork.Commit();
									return valueRow;
								}
							}

							// If no list produced a row, a dummy row is built from the normalized
							// text under the first list that allows non-list values, and it is
							// marked IsDummy so callers can tell it from a real list entry.
							var allowNonListValues = field.ValueLists.Any(x => x.AllowNonListValues);
							if (allowNonListValues)
							{
								var valueList = field.ValueLists.First(x => x.AllowNonListValues);
								var valueRow2 = new ValueRow(valueList.InternalName, text, clientId);
								valueRow2.IsDummy = true;
								return valueRow2;
							}

							_log.WarnFormat("Der Wert '{0}' existiert nicht in den Wertelisten für Feld {1}", text, field.Name);
						}
						else
						{
							_log.WarnFormat("Werteliste für {0} nicht geladen!", field.Name);
						}

						// Value-list fields never fall through to the format handling below, even
						// when they also have format field types.
						return null;
					}

					// following: wenn das Feld keine ValueListe hat
					var ciService = ServiceFactory.Get<ICIService>(unitOfWork);
					// For fields without value lists, field types are tried in order and the first
					// success returns. A format type counts only when CheckTrainingItem reports no
					// format conflict and at least one result, and the first result's internal
					// value is used.
					foreach (var fieldType in field.FieldTypes)
					{
						if (fieldType is FormatFieldType)
						{
							var formatFieldType = fieldType as FormatFieldType;
							var formats = formatFieldType.AssignedFormats;
                            var answer = ciService.CheckTrainingItem(
								text,
								null,
								field,
								formats,
								clientId);

							if (answer != null && !answer.HasFormatConflict && answer.FormatResults != null && answer.FormatResults.Count > 0)
							{
								// Internalvalue-------------------------------
								unitOfWork.Commit();
								return answer.FormatResults[0].InternalResult;
							}
						}
						else if (fieldType is SpecialFormatFieldType)
						{
							var specialFormatFieldType = fieldType as SpecialFormatFieldType;
							object internalValue;
							// A special-format match returns the text itself, not a converted
							// value.
							var isMatch = GetBySpecialFormat(text, regexListRecognitionService, specialFormatFieldType, out internalValue);

							if (isMatch)
							{
								unitOfWork.Commit();
								return internalValue;
							}
						}
					}
				}

				// Reached when field is null or no field type matched, so the result is null.
				unitOfWork.Commit();
				return null;
			}
		}

	    /// <summary>
	    /// Acts only when valueRow is null, the field's internal name is "ActivityNumber" and text
	    /// is non-blank; otherwise valueRow comes back unchanged. Searches the "Nummer" column for
	    /// the caller's client first, then for Client.ValbeNorlientId. Any exception is logged and
	    /// swallowed, and the row found so far is returned.
	    /// </summary>
	    public IValueRow FindActivityByNumber(Field field, IDatabaseSearchCache databaseSearchCache, string text, int clientId, IValueRow valueRow = null)
	    {
	        if (valueRow == null 
	            && field.InternalName == "ActivityNumber"
	            && !string.IsNullOrWhiteSpace(text))
	        {
	            try
	            {
	                // Text containing '=' is read as a MultipleKey and only its "Nummer" entry is
	                // used; other text is taken as the number itself.
	                var aktivitaetNummer = text.Contains("=")
	                    ? new MultipleKey().ReadFromString(text).GetKeyValue("Nummer")
	                    : text;

	                if (!string.IsNullOrWhiteSpace(aktivitaetNummer))
	                {
	                    var databaseCacheResult = databaseSearchCache.GetByColumnValue(
	                        "Nummer",
	                        aktivitaetNummer,
	                        new List<int> {clientId},
	                        null);

	                    if (databaseCacheResult != null && databaseCacheResult.Any())
	                    {
	                        // With several hits, the first returned row is taken, and the match is
	                        // logged as a warning.
	                        valueRow = databaseCacheResult.FirstOrDefault();
	                        _log.Warn($"Aktivität {aktivitaetNummer} wurde über {text} ermittelt");
	                    }


	                    if (valueRow == null)
	                    {
	                        // Workaround am zweites Mal ohne Benutzerfilter
	                        var ignoreClientFilter = databaseSearchCache.IgnoreClientFilter;
	                        // The cache's own IgnoreClientFilter setting is switched on only for
	                        // this second lookup and set back to the saved value afterwards,
	                        // because the cache object is shared with the caller's later lookups.
	                        databaseSearchCache.IgnoreClientFilter = true;
	                        databaseCacheResult = databaseSearchCache.GetByColumnValue(
	                            "Nummer",
	                            aktivitaetNummer,
	                            new List<int> { Client.ValbeNorlientId },
	                            null);

	                        if (databaseCacheResult != null && databaseCacheResult.Any())
	                        {
	                            valueRow = databaseCacheResult.FirstOrDefault();
	                            _log.Warn($"Aktivität {aktivitaetNummer} wurde über {text} (ohne Mandant) ermittelt");
	                        }
	                        databaseSearchCache.IgnoreClientFilter = ignoreClientFilter;
	                    }
	                }
	            }
	            catch (Exception e)
	            {
	                _log.Error(e);
	            }
	        }

	        return valueRow;
	    }




	    /// <summary>
	    /// Tries the assigned special formats in order and returns true on the first one that
	    /// accepts the text, with internalValue set to the unchanged text. A format is skipped when
	    /// the text contains any of its forbidden characters. A format without a regex list
	    /// (RegexListId &lt;= 0) accepts any text. Otherwise the loaded RegexList is used, or the
	    /// list is recognized by id when RegexList is not loaded. With no accepting format the
	    /// result is false and internalValue is null.
	    /// </summary>
	    private static bool GetBySpecialFormat(string text, IRegexListRecognitionService regexListRecognitionService, SpecialFormatFieldType specialFormatFieldType, out object internalValue)
		{
			foreach (var specialFormat in specialFormatFieldType.AssignedSpecialFormats)
			{
				if (specialFormat.ForbiddenCharacters != null && specialFormat.ForbiddenCharacters.Any())
				{
					var isForbiddenChar = false;

					foreach (var forbiddenChar in specialFormat.ForbiddenCharacters)
					{
						if (text.Contains(forbiddenChar))
						{
							isForbiddenChar = true;
							break;
						}
					}

					if (isForbiddenChar)
					{
						continue;
					}
				}

				if (specialFormat.RegexListId > 0)
				{
					if (specialFormat.RegexList != null)
					{
						if (regexListRecognitionService.Recognize(text, specialFormat.RegexList))
						{
							internalValue = text;
							return true;
						}
					}
					else
					{
						if (regexListRecognitionService.Recognize(text, specialFormat.RegexListId))
						{
							internalValue = text;
							return true;
						}
					}
				}
				else
				{
					internalValue = text;
					return true;
				}
			}

			internalValue = null;
			return false;
		}

		/// <summary>
		/// Both sides go through GetInternalValue before Check. Because Check throws for
		/// InSelection and NotInSelection, those check types must go through
		/// CheckCheckTypeTranslateCheckValue.
		/// </summary>
		public bool CheckCheckTypeTranslateBoth(object fieldValue, string checkValue, CheckType checkType, Field field, int clientId)
		{
			var fieldValue2 = this.GetInternalValue(field, fieldValue, clientId);
			var checkValue2 = this.GetInternalValue(field, checkValue, clientId);
			return this.Check(checkType, fieldValue2, checkValue2);
		}

		/// <summary>
		/// A string field value is translated, a ValueRow is reduced to its Key, and any other
		/// value is used as is. The check value is translated too, except for CheckType.Regex,
		/// where it stays the raw pattern; CheckType.RegularExpression is still translated.
		/// </summary>
		public bool CheckCheckTypeTranslateCheckValue(object fieldValue, string checkValue, CheckType checkType, Field field, int clientId)
		{
			var result = false;

			object fieldValue2;

			if (fieldValue is string)
			{
				fieldValue2 = this.GetInternalValue(field, fieldValue, clientId);
			}
			else
			{
				if (fieldValue is ValueRow vr)
				{
					fieldValue2 = vr.Key;
				}
				else
				{
					fieldValue2 = fieldValue;
				}
			}

			// Signals through the debug helper when a non-null input produced no internal value.
			if (fieldValue != null && fieldValue != string.Empty && fieldValue2 == null)
			{
				DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Interner Wert konnte nicht gesetzt werden!");
			}

			if (checkType.Equals(CheckType.InSelection) || checkType.Equals(CheckType.NotInSelection))
			{
				// Builds the selection list by splitting on commas and line breaks. For example,
				// "A\r\nB,C" becomes "A\r,B,C" after the replace and then splits into A, B and C,
				// with the empty pieces dropped.
				var checkValues = checkValue.Trim('\r', '\n').Replace("\n", ",").Split(new[] { ',', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (var checkValueOriginal in checkValues)
				{
					if (string.IsNullOrWhiteSpace(checkValueOriginal))
					{
						continue;
					}

					// Each selection entry is translated on its own, so entries in a value list
					// are compared by their row keys.
					var checkValue2 = this.GetInternalValue(field, checkValueOriginal, clientId);
					// Each entry is compared with Equal; the first hit returns true for
					// InSelection and false for NotInSelection, and no hit returns the opposite.
					result = this.Check(CheckType.Equal, fieldValue2, checkValue2);

					if (result)
					{
						return checkType.Equals(CheckType.InSelection);
					}
				}

				return checkType.Equals(CheckType.NotInSelection);
			}
			else 
			{
				object checkValue2;
				if (!checkType.Equals(CheckType.Regex))
				{
					checkValue2 = this.GetInternalValue(field, checkValue, clientId);
				}
				else
				{
					checkValue2 = checkValue;
				}

				result = this.Check(checkType, fieldValue2, checkValue2);
			}

			return result;
		}

		/// <summary>
		/// Returns an empty string for a null value and plain ToString when there is no field.
		/// Otherwise it uses the first DisplayFormat found in the field's doctype settings. Without
		/// a format, decimals use "##.00", so 0.5m gives ".50" and 5m gives "5.00" under a culture
		/// with a '.' separator, and dates use the short date. Exceptions fall back to ToString.
		/// </summary>
		public string GetCompletionFormatText(Field field, object internalValue)
		{
			string completionFormatText;
			if (internalValue == null)
			{
				completionFormatText = string.Empty;
			}
			else
			{
				if (field == null)
				{
					completionFormatText = internalValue?.ToString() ?? string.Empty;
				}
				else
				{
					try
					{
						var completionFieldBehaviorService = ServiceFactory.Get<ICompletionFieldBehaviorService>();
						var settingContainer = completionFieldBehaviorService.GetSettingContainer(field.Id);
						// A missing setting container leaves formats null, which leads to the
						// fallback branch below.
						var formats = settingContainer?.DoctypeSettings.Where(v => v.DisplayFormat != null).Select(v => v.DisplayFormat).ToList();

						var format = formats?.FirstOrDefault();
						if (format != null && format.FormatProvider != null)
						{
							completionFormatText = ((IFormatProviderBase)format.FormatProvider).ToString(internalValue);
						}
						else
						{
							_log.WarnFormat("No Formats for {0}", field.InternalName);
							if (internalValue is decimal)
							{
								var internalValueDecimal = (decimal)internalValue;
								completionFormatText = internalValueDecimal.ToString("##.00");
							}
							else if (internalValue is DateTime)
							{
								var internalValueDateTime = (DateTime)internalValue;
								completionFormatText = internalValueDateTime.ToShortDateString();
							}
							else
							{
								completionFormatText = internalValue?.ToString() ?? string.Empty;
							}
						}
					}
					catch (Exception exception)
					{
						_log.Error(exception);
						completionFormatText = internalValue?.ToString() ?? string.Empty;
					}
				}
			}

			return completionFormatText;
		}

		/// <summary>
		/// Returns true when the text matches any assigned special format through its RegexList or
		/// any assigned format through CheckFormat. Unlike GetBySpecialFormat, this method does not
		/// check forbidden characters or RegexListId.
		/// </summary>
		public bool IsFormatMatch(string text, FieldType fieldType)
		{
			if (string.IsNullOrEmpty(text))
				return false;

			if (fieldType is SpecialFormatFieldType)
			{
				IRegexListRecognitionService regexListRecognitionService = ServiceFactory.Get<IRegexListRecognitionService>();
				var sft = fieldType as SpecialFormatFieldType;
				foreach (var specialFormat in sft.AssignedSpecialFormats)
				{
					if (regexListRecognitionService.Recognize(text, specialFormat.RegexList))
						return true;
				}
			}

			if (fieldType is FormatFieldType)
			{
				var sft = fieldType as FormatFieldType;
				foreach (var format in sft.AssignedFormats)
				{
					var isMatch = text.CheckFormat(format);
					if (isMatch)
						return true;
				}
			}

			return false;
		}

	    /// <summary>
	    /// Looks up the field type by id and delegates to the overload above; id 0 is looked up,
	    /// while negative ids return false.
	    /// </summary>
	    public bool IsFormatMatch(string text, int fieldtypeId)
	    {
	        if(string.IsNullOrEmpty(text))
	            return false;

            if (fieldtypeId > -1)
	        {
	            var fieldTypeService = ServiceFactory.Get<IFieldTypeService>();
	            var fieldType = fieldTypeService.GetFieldtype(fieldtypeId);
	            return this.IsFormatMatch(text,fieldType);
	        }

	        return false;
	    }

		#endregion

		#region Methods

		/// <summary>
		/// Reduces both values to collated strings: null becomes empty, a ValueRow becomes its Key,
		/// and anything else goes through ToStringByDefaultFormat. The ordering checks compare only
		/// when both sides are boxed decimals or both are DateTimes, and otherwise return false.
		/// </summary>
		private bool Check(CheckType checkType, object fieldValue, object checkValue)
		{
			string collatedFieldValue;
			if (fieldValue == null)
			{
				fieldValue = string.Empty;
				collatedFieldValue = string.Empty;
			}
			else if (fieldValue is ValueRow fieldValueRow)
			{
				collatedFieldValue = fieldValueRow.Key;
			}
			else
			{
				collatedFieldValue = fieldValue.ToStringByDefaultFormat();
			}

			string collatedCheckValue = null;
			if (checkValue == null)
			{
				checkValue = string.Empty;
				collatedCheckValue = string.Empty;
			}
			else if (checkValue is ValueRow checkValueRow)
			{
				collatedCheckValue = checkValueRow.Key;
			}
			else
			{
				collatedCheckValue = checkValue.ToStringByDefaultFormat();
			}

			if (collatedCheckValue == null)
			{
				collatedCheckValue = string.Empty;
			}

			// The 'as' casts succeed only for boxed decimal and DateTime values; a boxed int or a
			// numeric string gives null here, so the decimal and date branches are skipped.
			var fieldValueDecimal = fieldValue as decimal?;
			var checkValueDecimal = checkValue as decimal?;
			var fieldValueDateTime = fieldValue as DateTime?;
			var checkValueDateTime = checkValue as DateTime?;

			switch (checkType)
			{
				case CheckType.Greater:
					if (fieldValueDecimal.HasValue && checkValueDecimal.HasValue)
					{
						if (fieldValueDecimal > checkValueDecimal)
							return true;
					}

					if (fieldValueDateTime.HasValue && checkValueDateTime.HasValue)
					{
						if (fieldValueDateTime > checkValueDateTime)
							return true;
					}

					break;
				case CheckType.GreaterEqual:
					if (fieldValueDecimal.HasValue && checkValueDecimal.HasValue)
					{
						if (fieldValueDecimal >= checkValueDecimal)
							return true;
					}

					if (fieldValueDateTime.HasValue && checkValueDateTime.HasValue)
					{
						if (fieldValueDateTime >= checkValueDateTime)
							return true;
					}

					break;
				case CheckType.Equal:
					if (fieldValueDecimal.HasValue && checkValueDecimal.HasValue)
					{
						if (fieldValueDecimal == checkValueDecimal)
							return true;
					}

					if (fieldValueDateTime.HasValue && checkValueDateTime.HasValue)
					{
						if (fieldValueDateTime == checkValueDateTime)
							return true;
					}

					// Equal falls back to a culture-invariant, case-insensitive string comparison
					// when the typed comparisons do not match.
					if (string.Equals(collatedFieldValue, collatedCheckValue, StringComparison.InvariantCultureIgnoreCase))
					{
						return true;
					}

					break;
				case CheckType.InSelection:
					throw new NotSupportedException("Use CheckCheckTypeTranslateCheckValue for CheckType.InSelection");
				case CheckType.NotInSelection:
					throw new NotSupportedException("Use CheckCheckTypeTranslateCheckValue for CheckType.NotInSelection");
				case CheckType.Less:
					if (fieldValueDecimal.HasValue && checkValueDecimal.HasValue)
					{
						if (fieldValueDecimal < checkValueDecimal)
							return true;
					}

					if (fieldValueDateTime.HasValue && checkValueDateTime.HasValue)
					{
						if (fieldValueDateTime < checkValueDateTime)
							return true;
					}

					break;
				case CheckType.LessOrEqual:
					if (fieldValueDecimal.HasValue && checkValueDecimal.HasValue)
					{
						if (fieldValueDecimal <= checkValueDecimal)
							return true;
					}

					if (fieldValueDateTime.HasValue && checkValueDateTime.HasValue)
					{
						if (fieldValueDateTime <= checkValueDateTime)
							return true;
					}

					break;
				// Contains and ContainsNot use String.Contains, which compares ordinally and is
				// case-sensitive, unlike StartsWith, EndsWith and Equal. An empty field value
				// makes both return false.
				case CheckType.Contains:
					{
						if (!string.IsNullOrEmpty(collatedFieldValue))
						{
							if (collatedFieldValue.Contains(collatedCheckValue))
								return true;
						}

						break;
					}

				case CheckType.ContainsNot:
					{
						if (!string.IsNullOrEmpty(collatedFieldValue))
						{
							if (!collatedFieldValue.Contains(collatedCheckValue))
								return true;
						}

						break;
					}

				case CheckType.StartsWith:
					{
						if (!string.IsNullOrEmpty(collatedFieldValue))
						{
							if (collatedFieldValue.StartsWith(collatedCheckValue, StringComparison.InvariantCultureIgnoreCase))
								return true;
						}

						break;
					}

				case CheckType.EndsWith:
					{
						if (!string.IsNullOrEmpty(collatedFieldValue))
						{
							if (collatedFieldValue.EndsWith(collatedCheckValue, StringComparison.InvariantCultureIgnoreCase))
								return true;
						}

						break;
					}

				case CheckType.NotEquals:
					{
						// An empty field value makes NotEquals false even when the check value is
						// non-empty.
						if (!string.IsNullOrEmpty(collatedFieldValue))
						{
							if (fieldValueDecimal.HasValue && checkValueDecimal.HasValue)
							{
								if (fieldValueDecimal != checkValueDecimal)
									return true;
							}

							if (fieldValueDateTime.HasValue && checkValueDateTime.HasValue)
							{
								if (fieldValueDateTime != checkValueDateTime)
									return true;
							}

							if (!string.Equals(collatedFieldValue, collatedCheckValue, StringComparison.InvariantCultureIgnoreCase))
							{
								return true;
							}
						}

						break;
					}

				case CheckType.RegularExpression:
				case CheckType.Regex:
					{
						if (!string.IsNullOrEmpty(collatedFieldValue) && !string.IsNullOrWhiteSpace(collatedCheckValue))
						{
							// The check value is used as the regex pattern; a blank pattern or an
							// empty field value gives false.
							return Regex.IsMatch(collatedFieldValue, collatedCheckValue);
						}

						break;
					}
				// IsEmpty and IsNotEmpty look only at the field value, and a null field value
				// counts as empty.
				case CheckType.IsEmpty:
					return string.IsNullOrWhiteSpace(collatedFieldValue);
				case CheckType.IsNotEmpty:
					return !string.IsNullOrWhiteSpace(collatedFieldValue);
				// Any check type not handled above throws, so a new CheckType value needs its own
				// case here.
				default:
					throw new NotSupportedException(checkType.ToString());
			}

			return false;
		}

		#endregion
	}
}

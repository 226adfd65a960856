/*
 * Turns document fields, line-item cells and document properties into export values according to a
 * CSVImportExportField setting. Each public GetFormattedValue overload chooses its source value
 * and passes it to a private core overload. The core either returns a typed value when
 * createValuesByType allows it, or builds a string: semicolons removed, line breaks replaced by
 * LineBreak, decimals and dates formatted, then cut to Length, signed, padded, and remaining
 * semicolons turned into commas. SetCurrentDoctype should run before formatting, because export
 * formats are looked up for the current doctype.
 */
using System;
using System.Globalization;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.AF.Common.Tools;
using valreza.AF.Common.CSVImportExport;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Ninject;
using Environment = System.Environment;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
	public class ImportExportFieldFormatterService
	{
		#region Declaration

		readonly ILog _log;
		readonly IDoctypeService _doctypeService;
		readonly IFieldService _fieldService;
		readonly IValueListService _valueListService;
		readonly IFieldFormatParser _fieldFormatParser;
		private readonly ICompletionFieldBehaviorService _completionFieldBehaviorService;

		#endregion

		#region properties

		/// <summary>
		/// Zero until SetCurrentDoctype is called; it is the key into the completion setting
		/// container when an export format is looked up.
		/// </summary>
		int CurrentDoctypeId { get; set; }

		/// <summary>
		/// Verbatim default, so line breaks become the two characters backslash and n unless the
		/// owner sets another value.
		/// </summary>
		public string LineBreak { get; set; } = @"\n";


		#endregion


		public ImportExportFieldFormatterService( )
		{
			this._log = LogManager.GetLogger(typeof (ImportExportFieldFormatterService));
			this._doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
			this._fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
			this._valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
			this._fieldFormatParser = IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();
			this._completionFieldBehaviorService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();

		}

		/// <summary>
		/// Logs a warning only when the id changes away from a non-zero id, or when it is set to
		/// zero; the new id is stored in every case.
		/// </summary>
		public void SetCurrentDoctype(int doctypeId)
		{
			if (doctypeId != CurrentDoctypeId)
			{
				if (CurrentDoctypeId != 0)
				{
					_log.WarnFormat("Switching doctypes during export processing (old: {0}, new: {1})", CurrentDoctypeId, doctypeId);
				}

				if (doctypeId == 0)
				{
					_log.WarnFormat("Set Doctype to {0} in Export", doctypeId);
				}
			}

			CurrentDoctypeId = doctypeId;
		}


		/// <summary>
		/// Formats the field's InternalValue. If that gives a blank result and the caller wants a
		/// string or untyped value, the recognised Text is formatted instead and a warning is
		/// logged. Doctype fields are then replaced by the doctype's ExportValue when it has one.
		/// </summary>
		public object GetFormattedValue(Workflow.Core.DocumentField documentField, CSVImportExportField fieldSetting, bool createValuesByType, bool isString)
		{
			if (documentField == null) throw new ArgumentNullException("documentField");
			if (fieldSetting == null) throw new ArgumentNullException("fieldSetting");

			object retValue = GetFormattedValue(documentField.InternalValue, fieldSetting, createValuesByType);

			// Captured before the Text fallback, so the doctype lookup below uses the formatted
			// internal value, not the text.
			string formattedInternalValue = retValue?.ToString() ?? "";

			if ((isString || !createValuesByType) && !string.IsNullOrWhiteSpace(documentField.Text) && string.IsNullOrWhiteSpace(formattedInternalValue))
			{
				retValue = GetFormattedValue(documentField.Text, fieldSetting, createValuesByType);

				if (!string.IsNullOrWhiteSpace(formattedInternalValue))
				{
					var msg = string.Format("Internalvalue für {0} war nicht gesetzt! Neuer Wert: {1}", documentField.FieldName, retValue);
					this._log.WarnFormat(msg);
					DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(msg);
				}
				else
				{
					var msg = string.Format("Internalvalue für {0} ist nicht gesetzt!", documentField.FieldName);
					this._log.WarnFormat(msg);
					DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(msg);
				}
			}

			if (documentField.IsDoctype || documentField.FieldName == "Dokumenttyp")
			{
				try
				{
					Doctype doctype = null;

					int doctypeId;

					// A numeric value is treated as a doctype id and anything else as a doctype
					// name; a blank value goes through the name lookup.
					if (int.TryParse(formattedInternalValue, out doctypeId))
					{
						doctype = this._doctypeService.GetDoctype(doctypeId);
					} else
					{
						doctype = this._doctypeService.GetDoctypeByName(formattedInternalValue);
					}

					if (doctype == null)
					{
						DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Dokumenttyp wurde nicht gefunden!");
					} else
					{
						if (!String.IsNullOrWhiteSpace(doctype.ExportValue))
						{
							retValue = doctype.ExportValue;
						}
					}
				} catch (Exception ex)
				{
					_log.Error(ex);
					// A failed doctype lookup exports as an empty string rather than the unmapped
					// value.
					retValue = "";
				}
			}

			return retValue;
		}


		/// <summary>
		/// When a non-string column has text but no internal value, the text is re-parsed with the
		/// cell's field format and the parsed value and text are written back into the cell,
		/// changing it as a side effect. Text is used for string columns only when formatting the
		/// internal value produced null, such as when that value is missing.
		/// </summary>
		public object GetFormattedValue(LineItemDataCell cell, CSVImportExportField csvConfigForField, bool createValuesByType, bool isString)
		{
			object retValue = null;

			if (cell != null)
			{
				if (!isString && cell.InternalValue == null && !string.IsNullOrWhiteSpace(cell.Text))
				{
					_log.ErrorFormat("Interner Wert für '" + cell.Text + "' ist nicht gesetzt!");

					// Without a field id the format is unknown, so the cell stays unparsed and a
					// non-string column returns null.
					if (cell.FieldId > 0)
					{
						var field = this._fieldService.GetField(cell.FieldId);

						var parseResult = this._fieldFormatParser.Parse(field, cell.Text);

						if (parseResult.Matched)
						{
							this._log.WarnFormat(string.Format("Parsed '{0}' to '{1}' in Export!", cell.Text, parseResult.ParsedValue));

							cell.InternalValue = parseResult.ParsedValue;
							cell.Text = parseResult.ParsedText;
						}
					}
				}

				if (cell.InternalValue != null)
				{
					retValue = GetFormattedValue(cell.InternalValue, csvConfigForField, createValuesByType);
				}

				if (isString && retValue == null && !string.IsNullOrWhiteSpace(cell.Text))
				{
					retValue = GetFormattedValue(cell.Text, csvConfigForField, createValuesByType);
				}
			}

			return retValue;
		}


		/// <summary>
		/// Properties have no text fallback; their Value goes straight to the core formatter.
		/// </summary>
		public object GetFormattedValue(Workflow.Core.DocumentProperty documentField, CSVImportExportField fieldSetting, bool createValuesByType, bool isString)
		{
			if (documentField == null) throw new ArgumentNullException("documentField");
			if (fieldSetting == null) throw new ArgumentNullException("fieldSetting");

			object retValue = GetFormattedValue(documentField.Value, fieldSetting, createValuesByType);

			return retValue;
		}

		
		/// <summary>
		/// Core conversion. With createValuesByType, ValueRows become their ExportValue and strings
		/// and enums are truncated to Length. The value is returned as is when it is null, of the
		/// configured FieldType, or when FieldType is object; otherwise the string path follows.
		/// Exceptions are logged and give null, except on a developer machine, where a
		/// FormatException is thrown.
		/// </summary>
		private object GetFormattedValue(object value, CSVImportExportField fieldSetting, bool createValuesByType)
		{
			try
			{
				if (createValuesByType)
				{
					var valueRow = value as ValueRow;

					object rawValue = (valueRow != null ? valueRow.ExportValue : value);

					if ((rawValue is string) || (rawValue is Enum))
					{
						var rawStr = rawValue?.ToString() ?? "";
						rawValue = rawStr.Truncate4Datebase(fieldSetting.Length, this._log);
					}

					// Example: FieldType decimal with the value 12.5m returns the decimal itself
					// and skips all string formatting; a decimal value with FieldType string falls
					// through to the string path.
					if (rawValue == null || fieldSetting.FieldType == rawValue.GetType()
						|| fieldSetting.FieldType == typeof (object)) //Works for numeric fields (Tax value)
						return rawValue;
				}

				string stringValue = value != null ? value.ToString() : "";


				var tt = value as ValueRow;

				if (tt != null)
				{
					// ValueRows are refreshed through the value-list service and exported by their
					// ExportValue instead of ToString.
					this._valueListService.Refresh(tt);
					stringValue = tt.ExportValue;
				}

				// The platform newline is replaced before the single characters, so a CRLF pair
				// yields one LineBreak instead of two.
				stringValue = stringValue.Replace(";", "");
				stringValue = stringValue.Replace(Environment.NewLine, this.LineBreak);
				stringValue = stringValue.Replace("\n", this.LineBreak);
				stringValue = stringValue.Replace("\r", this.LineBreak);

				var field = this._fieldService.GetFieldByInternalName(fieldSetting.SourceFieldname);

				// The doctype-specific export format is used only when Format is "Exportformat",
				// the value is not a ValueRow and the field is a format field. Its output replaces
				// the string and gets the same cleanup; if any link in the lookup chain is null,
				// the string built above stays.
				if (UseExportFormat(fieldSetting) && tt == null && field.IsFormatField())
				{
					var settingContainer = this._completionFieldBehaviorService.GetSettingContainer(field.Id, null);
					var apiString = settingContainer?[CurrentDoctypeId]?.ExportFormat?.FormatProvider?.ToString(value);

					if (apiString != null)
					{
						stringValue = apiString;
						stringValue = stringValue.Replace(";", "");
						stringValue = stringValue.Replace(Environment.NewLine, this.LineBreak);
						stringValue = stringValue.Replace("\n", this.LineBreak);
						stringValue = stringValue.Replace("\r", this.LineBreak);
					}
				} else
				{
					// String values are parsed with InternalValueParser; values that do not parse
					// keep their default-format text with dots removed.
					if (fieldSetting.FieldType == typeof (decimal))
					{
						if (value != null && value != string.Empty)
						{
							decimal? number = value as decimal?;

							if (value is string)
							{
								this._log.WarnFormat("{0} is no decimal",value);

								number = value.InternalValueParser<decimal?>();
							}


							if (number != null)
							{
								// Formats the absolute value with DecimalDigits places (2 when
								// zero or less), a comma as decimal separator and no grouping.
								// Example: -1234.567 with DecimalDigits 0 gives "1234,57"; any
								// minus sign comes only from the sign step further down.
								NumberFormatInfo formatinfo = new NumberFormatInfo();

								if (fieldSetting.DecimalDigits > 0)
									formatinfo.NumberDecimalDigits = fieldSetting.DecimalDigits;
								else
									formatinfo.NumberDecimalDigits = 2;

								formatinfo.CurrencyGroupSeparator = "";
								formatinfo.NumberGroupSeparator = "";

								formatinfo.CurrencySymbol = "";
								formatinfo.CurrencyDecimalSeparator = ",";
								formatinfo.NumberDecimalSeparator = ",";

								decimal temp = Math.Abs(number.Value);

								//Fangen wir die Rundungsdifferenzen ab
								temp = temp.Round(formatinfo.NumberDecimalDigits);

								stringValue = temp.ToString("N", formatinfo);
							}
                            else
                            {
	                            stringValue = value.ToStringByDefaultFormat().Replace(".", "");
                            }
						}
					}
					else if (fieldSetting.FieldType == typeof (DateTime))
					{
						if (value != null && value != string.Empty)
						{
							DateTime? date = value as DateTime?;

							if (value is string)
							{
								date = value.InternalValueParser<DateTime?>();

								this._log.WarnFormat("'{0}' is no DateTime -> Parsed to '{1}'", value,date.ToStringByDefaultFormat());
							}


							if (date != null)
							{
								// Dates with a year outside 1900 to 2100 export as empty. The
								// format is day.month.four-digit year unless the setting has its
								// own Format that is not "Exportformat".
								if (date.Value.Year < 1900 || date.Value.Year > 2100)
								{
									stringValue = "";
								}
								else
								{
									string format = string.IsNullOrWhiteSpace(fieldSetting.Format) || UseExportFormat(fieldSetting) ? "dd.MM.yyyy" : fieldSetting.Format;
									stringValue = date.Value.ToString(format);
								}
							} else
							{
								stringValue = value.ToStringByDefaultFormat();
							}
						}
					}
				}


				// Truncation happens before the sign and padding steps, so an added sign comes on
				// top of Length.
				if (stringValue != null &&
				    stringValue.Length > fieldSetting.Length && fieldSetting.Length > 0)
				{
					var temp = stringValue.Substring(0, fieldSetting.Length);

					var diff = stringValue.Length - fieldSetting.Length;

					this._log.WarnFormat("Wert '{0}' wird gekürzt um {1} Zeichen auf maximal {2} Zeichen. Ergebnis: '{3}'", stringValue, diff, fieldSetting.Length, temp);

					stringValue = temp;
				}

				//Um Einzugsermächtigungen als (sz) zu exportieren

				if (fieldSetting.DestinationFieldname.Contains("(sz)") || fieldSetting.WriteSignForNumbers)
				{
					// The sign is written for destination names containing "(sz)" or when
					// WriteSignForNumbers is set, in front or at the end depending on
					// WriteSignForNumbersAtStart. Only a negative parsed value gives "-"; a null
					// number compares false, so unparseable values get no sign.
					if (value != null && value != string.Empty)
					{
						// The sign is taken from the original value: a decimal, a number or a parsed string.
						decimal? number = value.InternalValueParser<decimal?>();

						string sign = (number < 0) ? "-" : "";

						if (fieldSetting.WriteSignForNumbersAtStart)
						{
							stringValue = sign + stringValue;
						} else
							stringValue += sign;
					}
				}

				if (stringValue != null)
				{
					// Padding needs a positive Length and uses the first character of the fill
					// setting. Left padding runs first, so when both fills are set the right
					// padding has nothing left to add.
					if (fieldSetting.Length > 0)
					{
						if (!string.IsNullOrEmpty(fieldSetting.FillLeftValue))
						{
							stringValue = stringValue.PadLeft(fieldSetting.Length, fieldSetting.FillLeftValue[0]);
						}

						if (!string.IsNullOrEmpty(fieldSetting.FillRightValue))
						{
							stringValue = stringValue.PadRight(fieldSetting.Length, fieldSetting.FillRightValue[0]);
						}
					}

					// Remaining semicolons, for example from a fill character, become commas.
					stringValue = stringValue.Replace(';', ',');
				}

				return stringValue;
			}
			catch (Exception ex)
			{
				var msg = string.Format("Can not GetFormatString for:{0} from {1} with {2}, ERR: {3}",
				                        fieldSetting.DestinationFieldname,
				                        fieldSetting.SourceFieldname,
				                        value, ex.Message);
				this._log.Error(ex);
				if (DebugTools.IsDeveloperPC())
				{
					throw new FormatException(msg);
				}
			}

			return null;
		}

		/// <summary>
		/// True only for the exact, case-sensitive Format "Exportformat", which also forces the
		/// fixed date format.
		/// </summary>
		public static bool UseExportFormat(CSVImportExportField fieldSetting)
		{
			return fieldSetting.Format == "Exportformat";
		}
	}
}

/*
 * Turns document fields, line-item cells and document properties into export column values
 * according to a CSV import/export field setting. Each public overload picks a source value and
 * hands it to the object-based GetFormattedValue. That method returns the value unchanged when
 * typed output is requested and the type fits. Otherwise it builds a string: it cleans line
 * breaks, formats decimals and dates, truncates, adds a sign and pads. The static LineBreak
 * setting is shared by every call.
 */
using System;
using System.Globalization;
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    public class ImportExportFieldFormatter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ImportExportFieldFormatter));

        /// <summary>
        /// Linebreak
        /// </summary>
        private static string _lineBreak = "\\n";

        /// <summary>
        /// Linebreak
        /// </summary>
        public static string LineBreak { get { return _lineBreak ?? (_lineBreak = "\\n"); } set { _lineBreak = value; } }

        /// <summary>
        /// Wert für Spalte (Docfield) anhand Setting/Datentyp formatieren
        /// </summary>
        /// <param name="documentField"></param>
        /// <param name="fieldSetting"></param>
        /// <param name="createValuesByType"></param>
        /// <param name="isString"></param>
        /// <returns></returns>
        public static object GetFormattedValue(DocumentField documentField, CSVImportExportField fieldSetting, bool createValuesByType, bool isString)
        {
            if (documentField == null) throw new ArgumentNullException("documentField");
            if (fieldSetting == null) throw new ArgumentNullException("fieldSetting");

            // sValue is computed here from the internal value only. The doctype lookup further
            // down uses it, even when the Text fallback has replaced value.
            var value = GetFormattedValue(documentField.InternalValue, fieldSetting, createValuesByType);
            var sValue = value?.ToString() ?? "";
            if (!string.IsNullOrWhiteSpace(documentField.Text))
            {
                if (string.IsNullOrWhiteSpace(sValue))
                {
                    // Text is used only when Text is not blank, the internal value formats to
                    // blank, and the column is a string or output is not typed. Both branches log
                    // a warning and break into an attached debugger once.
                    if (isString || !createValuesByType)
                    {
                        value = GetFormattedValue(documentField.Text, fieldSetting, createValuesByType);
                        if (!string.IsNullOrWhiteSpace(value?.ToString()))
                        {
                            var warn = $"Internalvalue für {documentField.FieldName} war nicht gesetzt! Neuer Wert: {value}";
                            _log.WarnFormat(warn);
                            warn.BreakIfDebuggerIsAttachedOnlyOnce();
                        }
                        else
                        {
                            var warn = $"Internalvalue für {documentField.FieldName} ist nicht gesetzt!";
                            _log.WarnFormat(warn);
                            warn.BreakIfDebuggerIsAttachedOnlyOnce();
                        }
                    }
                }
            }

            // The doctype is found either by the field's flag or by the field name "Dokumenttyp".
            if (documentField.IsDoctype || documentField.FieldName == "Dokumenttyp")
            {
                try
                {
                    valreza.Learning.Domain.Entities.Doctypes.Doctype doctype = null;
                    IDoctypeService doctypeService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IDoctypeService>();
                    // A numeric value such as "12" is looked up by id. Any other text, including
                    // an empty string, is looked up by name.
                    if (int.TryParse(sValue, out int doctypeId))
                    {
                        doctype = doctypeService.GetDoctype(doctypeId);
                    }
                    else
                    {
                        doctype = doctypeService.GetDoctypeByName(sValue);
                    }

                    if (doctype == null)
                    {
                        "Dokumenttyp wurde nicht gefunden!".BreakIfDebuggerIsAttachedOnlyOnce();
                    }
                    else
                    {
                        // A found doctype replaces the value only when its ExportValue is not
                        // blank. A doctype that is not found leaves the value as it was.
                        if (!string.IsNullOrWhiteSpace(doctype.ExportValue))
                        {
                            value = doctype.ExportValue;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    // Any failure in the service lookup exports an empty string for this field.
                    value = "";
                }
            }

            return value;
        }

        /// <summary>
        /// Wert für Spalte (LineItemCell) anhand Setting/Datentyp formatieren
        /// </summary>
        /// <param name="value"></param>
        /// <param name="fieldSetting"></param>
        /// <param name="createValuesByType"></param>
        /// <returns></returns>
        public static object GetFormattedValue(object value, CSVImportExportField fieldSetting, bool createValuesByType)
        {
            try
            {
                var valueRow = value as ValueRow;

                string s;
                // For typed output, a ValueRow contributes its ExportValue. Strings and enums are
                // cut to the configured length before the type check.
                if (createValuesByType)
                {
                    object valueToCheck;
                    if (valueRow != null)
                    {
                        valueToCheck = valueRow.ExportValue;
                    }
                    else
                    {
                        valueToCheck = value;
                    }

                    if (valueToCheck is string || valueToCheck is Enum)
                    {
                        string tmpString = valueToCheck?.ToString() ?? "";
                        valueToCheck = tmpString.Truncate4Datebase(fieldSetting.Length, _log);
                    }

                    // A match returns the raw object. For example, FieldType decimal with value
                    // 12.5m returns 12.5m unformatted. A mismatch, such as a string for a decimal
                    // column, falls through to string formatting of the original value.
                    if ((valueToCheck == null || fieldSetting.FieldType == valueToCheck.GetType()) || fieldSetting.FieldType == typeof(object))
                        return valueToCheck;
                }

                s = (value != null) ? value.ToString() : "";
                if (valueRow != null)
                {
                    // The ValueRow is refreshed through the value list service before its
                    // ExportValue is read.
                    valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IValueListService>().Refresh(valueRow);
                    s = valueRow.ExportValue;
                }

                s = s.Replace(";", "");
                // Environment.NewLine is replaced first, so that where it is "\r\n" the pair
                // becomes one LineBreak rather than two.
                s = s.Replace(Environment.NewLine, LineBreak);
                s = s.Replace("\n", LineBreak);
                s = s.Replace("\r", LineBreak);

                if (fieldSetting.FieldType == typeof(decimal))
                {
                    if (value != null && value != string.Empty)
                    {
                        // A string in a decimal column is parsed. If parsing yields null, s
                        // becomes null, which skips the truncation and padding steps below.
                        if (value is string)
                        {
                            _log.WarnFormat("{0} is no decimal", value);
                            value = value.InternalValueParser<decimal?>();
                        }

                        if (value != null)
                        {
                            var decimalFormatInfo = new NumberFormatInfo();
                            // A DecimalDigits of zero or less falls back to 2, so zero decimal
                            // places cannot be configured here.
                            if (fieldSetting.DecimalDigits > 0)
                            {
                                decimalFormatInfo.NumberDecimalDigits = fieldSetting.DecimalDigits;
                            }
                            else
                            {
                                decimalFormatInfo.NumberDecimalDigits = 2;
                            }

                            decimalFormatInfo.CurrencyGroupSeparator = "";
                            decimalFormatInfo.NumberGroupSeparator = "";
                            decimalFormatInfo.CurrencySymbol = "";
                            decimalFormatInfo.CurrencyDecimalSeparator = ",";
                            decimalFormatInfo.NumberDecimalSeparator = ",";
                            // The sign is dropped here and added back only by the sign step below.
                            // Any value that is neither decimal nor string makes this cast throw,
                            // which the catch turns into null. Example with 2 digits: -1234.5678
                            // becomes 1234.5678, rounds to 1234.57 and formats as "1234,57" with
                            // no group separator.
                            var dValue = Math.Abs((decimal)value);
                            dValue = dValue.Round(decimalFormatInfo.NumberDecimalDigits, RoundingMode.Mercantile);
                            s = dValue.ToString("N", decimalFormatInfo);
                        }
                        else
                        {
                            s = null;
                        }
                    }
                }
                else if (fieldSetting.FieldType == typeof(DateTime))
                {
                    if (value != null && value != string.Empty)
                    {
                        if (value is string)
                        {
                            var newDate = value.InternalValueParser<DateTime?>();
                            _log.WarnFormat("'{0}' is no DateTime -> Parsed to '{1}'", value, newDate.ToStringByDefaultFormat());
                            value = newDate;
                        }

                        if (value != null)
                        {
                            // The same cast rule applies as for decimals: a value that is neither
                            // DateTime nor a parsable string ends in the catch.
                            var dateValue = (DateTime)value;

                            //"regular" dates have to be in this range, otherwise SQL will fail
                            if (dateValue.Year < 1900 || dateValue.Year > 2100)
                            {
                                s = "";
                            }
                            else
                            {
                                // With no Format set, 5 March 2021 becomes "05.03.2021".
                                var format = (string.IsNullOrWhiteSpace(fieldSetting.Format) ? "dd.MM.yyyy" : fieldSetting.Format);
                                s = dateValue.ToString(format);
                            }
                        }
                        else
                        {
                            s = null;
                        }
                    }
                }

                // This runs only when a Length is configured. For example, "ABCDEFGH" with Length
                // 5 becomes "ABCDE", and 3 is logged as the difference.
                if (s != null && (s.Length > fieldSetting.Length && fieldSetting.Length > 0))
                {
                    var newValue = s.Substring(0, fieldSetting.Length);
                    var diff = s.Length - fieldSetting.Length;
                    _log.WarnFormat("Wert '{0}' wird gekürzt um {1} Zeichen auf maximal {2} Zeichen. Ergebnis: '{3}'", s, diff, fieldSetting.Length, newValue);
                    s = newValue;
                }

                // This step runs after truncation, so the added sign can push the result one
                // character past Length.
                if (fieldSetting.DestinationFieldname.Contains("(sz)") || fieldSetting.WriteSignForNumbers)
                {
                    if (value != null && value != string.Empty)
                    {
                        // The sign comes from parsing the original value, not s. With -1234.5678
                        // and s "1234,57", the result is "-1234,57" at the start or "1234,57-" at
                        // the end. A non-numeric value parses to null, which adds no sign. A null
                        // s becomes a string by the concatenation.
                        decimal? number = value.InternalValueParser<decimal?>();
                        var vorzeichen = number < 0 ? "-" : "";
                        if (fieldSetting.WriteSignForNumbersAtStart)
                        {
                            s = vorzeichen + s;
                        }
                        else
                        {
                            s = s + vorzeichen;
                        }
                    }
                }

                if (s != null)
                {
                    {
                        // Only the first character of each fill value is used. Left padding runs
                        // first, so right padding does nothing once the left fill has reached
                        // Length. For example, "42" with Length 5 and fill "0" gives "00042".
                        if (fieldSetting.Length > 0)
                        {
                            if (!string.IsNullOrEmpty(fieldSetting.FillLeftValue))
                            {
                                s = s.PadLeft(fieldSetting.Length, fieldSetting.FillLeftValue[0]);
                            }

                            if (!string.IsNullOrEmpty(fieldSetting.FillRightValue))
                            {
                                s = s.PadRight(fieldSetting.Length, fieldSetting.FillRightValue[0]);
                            }
                        }
                    }
                    // Semicolons were already removed earlier, so this only affects semicolons
                    // added by later steps, such as a date format, the sign or a fill character.
                    s = s.Replace(';', ',');
                }

                return s;
            }
            catch (Exception ex)
            {
                // The message includes only ex.Message. It is thrown as a FormatException on a
                // developer PC; everywhere else the column value is null.
                string logStr = string.Format("Can not GetFormatString for:{0} from {1} with {2}, ERR: {3}", fieldSetting.DestinationFieldname, fieldSetting.SourceFieldname, value, ex.Message);
                _log.Error(ex);
                if (valreza.AF.Common.Tools.DebugTools.IsDeveloperPC())
                {
                    throw new FormatException(logStr);
                }

                return null;
            }
        }

        public static object GetFormattedValue(LineItemDataCell cell, CSVImportExportField csvConfigForField, bool createValuesByType, bool isString)
        {
            // A null cell yields null.
            object returnValue = null;
            if (cell != null)
            {
                // For a non-string column, Text is parsed with the field's format parser only when
                // the cell has text but no internal value and a positive FieldId.
                if (!isString && cell.InternalValue == null && !string.IsNullOrWhiteSpace(cell.Text))
                {
                    _log.ErrorFormat("Interner Wert für '" + cell.Text + "' ist nicht gesetzt!");
                    if (cell.FieldId > 0)
                    {
                        valreza.Learning.Core.IServices.IFieldService fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                        Field field = fieldService.GetField(cell.FieldId);
                        IFieldFormatParser fieldFormatParser = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();
                        ParseResult parseResult = fieldFormatParser.Parse(field, cell.Text);
                        if (parseResult.Matched)
                        {
                            _log.WarnFormat($"Parsed '{cell.Text}' to '{parseResult.ParsedValue}' in Export!");
                            // A successful parse writes the parsed value and text back into the
                            // caller's cell, so later reads of that cell see them.
                            cell.InternalValue = parseResult.ParsedValue;
                            cell.Text = parseResult.ParsedText;
                        }
                    }
                }

                if (cell.InternalValue != null)
                {
                    returnValue = GetFormattedValue(cell.InternalValue, csvConfigForField, createValuesByType);
                }

                // A string column falls back to the cell text when the internal value is missing
                // or formats to null. Non-string columns with no internal value return null.
                if (isString && returnValue == null && !string.IsNullOrWhiteSpace(cell.Text))
                {
                    returnValue = GetFormattedValue(cell.Text, csvConfigForField, createValuesByType);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Wert für Spalte (Docfield) anhand Setting/Datentyp formatieren
        /// </summary>
        /// <param name="documentField"></param>
        /// <param name="fieldSetting"></param>
        /// <param name="createValuesByType"></param>
        /// <param name="isString"></param>
        /// <returns></returns>
        public static object GetFormattedValue(DocumentProperty documentField, CSVImportExportField fieldSetting, bool createValuesByType, bool isString)
        {
            // isString is ignored here, and there is no Text fallback and no doctype mapping. The
            // property's Value is formatted as it is.
            if (documentField == null) throw new ArgumentNullException("documentField");
            if (fieldSetting == null) throw new ArgumentNullException("fieldSetting");

            var value = GetFormattedValue(documentField.Value, fieldSetting, createValuesByType);
            return value;
        }
    }
}

/*
 * Turns a recognised document into a DataTable for CSV export, with one column per configured
 * field, named by its destination name. If any field names a table, the first such name selects a
 * line-item table of the document, and each row of that table gives one output row. Otherwise a
 * single row is built from the document's single fields. Each cell resolves its source name to a
 * column or field. Typed fields take the internal value and string fields take the text.
 * GetFormatString then formats the value, and the field's default replaces an empty result.
 */
using valreza.AF.Common;
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace valreza.Alexa
{
    public class DataTableForCsvImportExportCreatorForAlexa
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DataTableForCsvImportExportCreatorForAlexa));

        public DataTable GetTable(DocumentContainer documentContainer, CSVImportExportSettings settings)
        {
            // Columns are added in the same order as the fields, so the value arrays built per row
            // line up with them by position.
            DataTable dt = CreateDataTableFromSettings(settings);

            // Only the first field with a table name picks the table. Every field that has any
            // table name then reads its cell from that table's current row.
            CSVImportExportField tableField = settings.FieldSettings.Fields.FirstOrDefault(c => !String.IsNullOrEmpty(c.TableName));
            if (tableField != null)
            {
                var ldTable = documentContainer.LineItemData.Values.FirstOrDefault(c => c.TableName == tableField.TableName);
                // When the document has no line-item table of that name, the result has columns
                // but no rows.
                if (ldTable != null)
                {
                    foreach (LineItemDataRow row in ldTable.Rows)
                    {
                        var rowContents = GetCellContents(documentContainer, settings, row);
                        dt.Rows.Add(rowContents.ToArray());
                    }
                }
            }
            else
            {
                // Here no field has a table name, so the null row is never dereferenced in
                // GetCellOrFieldValue.
                var rowContents = GetCellContents(documentContainer, settings, null);
                dt.Rows.Add(rowContents.ToArray());
            }

            return dt;
        }

        /// <summary>
        /// Produces one value per configured field, in field order, matching the column order from
        /// CreateDataTableFromSettings.
        /// </summary>
        private List<object> GetCellContents(DocumentContainer documentContainer, CSVImportExportSettings settings, LineItemDataRow row)
        {
            List<object> returnValue = new List<object>();
            foreach (var field in settings.FieldSettings.Fields)
            {
                object cellOrFieldValue = GetCellOrFieldValue(documentContainer, row, field);
                returnValue.Add(cellOrFieldValue);
            }
            return returnValue;
        }

        /// <summary>
        /// Resolves the configured source name to an actual column or field name, reads the value
        /// from the row cell or the document field, and formats it. It returns the default value
        /// when the result is null or empty.
        /// </summary>
        private object GetCellOrFieldValue(DocumentContainer cont, LineItemDataRow row, CSVImportExportField csvConfigForField)
        {
            string sourceFieldname = csvConfigForField.SourceFieldname;
            Type destinationFieldType = csvConfigForField.FieldType;
            string tableName = csvConfigForField.TableName;
            object returnValue = null;

            if (!String.IsNullOrWhiteSpace(csvConfigForField.SourceFieldname))
            {
                //bestimme Spaltenamen
                IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                // For table fields the configured name may be an internal or display column name;
                // the found column's ColumnName is the key used on the row. If no column is found,
                // the configured name is kept.
                if (!String.IsNullOrWhiteSpace(tableName))
                {
                    LineItemDataColumn sourceColumn = row.DataTable.GetColumnByInternalNameOrName(csvConfigForField.SourceFieldname);
                    if (sourceColumn != null)
                    {
                        sourceFieldname = sourceColumn.ColumnName;
                    }
                    else
                    {
                        _log.DebugFormat("Spalte mit dem Namen {0} wurde nicht gefunden!", csvConfigForField.SourceFieldname);
                    }
                }

                // Single fields always go through the field lookup. Table fields reach it only
                // when the resolved name is blank and TryFieldAfterTable is set.
                if (String.IsNullOrWhiteSpace(tableName) || (String.IsNullOrWhiteSpace(sourceFieldname) && csvConfigForField.TryFieldAfterTable))
                {
                    Field foundField = GetField(cont, csvConfigForField, fieldService);

                    if (foundField != null)
                    {
                        sourceFieldname = foundField.Name;
                    }
                    else
                    {
                        //Feld gibt es nicht
                        _log.DebugFormat("Feld mit dem Namen {0} wurde nicht gefunden!", csvConfigForField.SourceFieldname);
                    }
                }
            }

            if (!String.IsNullOrEmpty(tableName))
            {
                //Tabellen-Werte
                LineItemDataCell cell = row[sourceFieldname];
                // A missing cell leaves null, so the default value can apply below.
                if (cell != null)
                {
                    // Non-string destinations format the internal value, so decimal and DateTime
                    // handling get a typed value; string destinations use the displayed text.
                    if (destinationFieldType != typeof(string))
                    {
                        returnValue = GetFormatString((object)cell.InternalValue, csvConfigForField);
                    }
                    else
                    {
                        returnValue = GetFormatString((object)cell.Text, csvConfigForField);
                    }
                }
            }
            else
            {
                //Einzelfelder
                if (!cont.FieldCollection.ContainsKey(sourceFieldname))
                {
                    // A field absent from the document gives null, which lets the default value
                    // take over.
                    returnValue = null;
                }
                else
                {
                    DocumentField originField = cont.FieldCollection[sourceFieldname];

                    if (destinationFieldType != typeof(string))
                    {
                        returnValue = GetFormatString((object)originField.InternalValue, csvConfigForField);
                    }
                    else
                    {
                        returnValue = GetFormatString((object)originField.Text, csvConfigForField);
                    }

                }
            }


            // The default is returned as configured and is not formatted or padded, e.g. an empty
            // text with default "0" yields "0".
            if ((returnValue == null || returnValue.ToString() == "") && !string.IsNullOrEmpty(csvConfigForField.DefaultValue))
            {
                return csvConfigForField.DefaultValue;
            }
            return returnValue;
        }

        /// <summary>
        /// Search order: the document type's fields by internal name, then by name, then the global
        /// field service by internal name, then by name. The first non-null match wins, and null is
        /// returned when all four miss.
        /// </summary>
        private static Field GetField(DocumentContainer cont, CSVImportExportField csvConfigForField, IFieldService fieldService)
        {
            int doctypeId = cont.GetDoctypeId();
            var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
            var docTypeFields = doctypeService.GetFieldsForDoctype(doctypeId);
            var foundField = docTypeFields.FirstOrDefault(x => x.InternalName == csvConfigForField.SourceFieldname) ??
                             docTypeFields.FirstOrDefault(x => x.Name == csvConfigForField.SourceFieldname) ??
                             fieldService.GetFieldByInternalName(csvConfigForField.SourceFieldname) ??
                             fieldService.GetField(csvConfigForField.SourceFieldname);
            return foundField;
        }

        /// <summary>
        /// Columns are added by name only, so they hold strings. A repeated destination name makes
        /// Columns.Add throw, and a null name gets an automatic column name.
        /// </summary>
        private DataTable CreateDataTableFromSettings(CSVImportExportSettings settings)
        {
            DataTable dt = new DataTable();
            foreach (var field in settings.FieldSettings.Fields)
            {
                dt.Columns.Add(field.DestinationFieldname);
            }
            return dt;
        }

        public string GetFormatString(object value, CSVImportExportField fieldSetting)
        {
            try
            {
                // Null values start as an empty string, so padding and defaults still work on
                // them.
                string returnValue = (value != null ? value.ToString() : "");
                if (fieldSetting.FieldType == typeof(decimal))
                {
                    if (value != null)
                    {
                        decimal v;
                        if (value is decimal)
                        {
                            v = (decimal)value;
                        }
                        else
                        {
                            // Values that are not already decimal are parsed from their text with
                            // the current culture; a parse failure ends up in the catch below.
                            v = decimal.Parse(returnValue);
                        }

                        // For "(sz)" columns the sign is moved to a suffix, so the digits use the
                        // absolute value.
                        if (fieldSetting.DestinationFieldname != null && fieldSetting.DestinationFieldname.Contains("(sz)"))
                        {
                            v = Math.Abs(v);
                        }

                        string padString = "";
                        if (fieldSetting.DecimalDigits > 0)
                        {
                            // For example, DecimalDigits 2 gives ".00", so the format becomes
                            // "{0:0.00}".
                            padString = ".".PadRight(fieldSetting.DecimalDigits + 1, '0');
                        }
                        // Both separators are stripped, leaving an implied-decimal digit string:
                        // 12.3 with two digits formats as "12.30" and becomes "1230", and -5
                        // becomes "-500" unless the sign is moved to a suffix.
                        var tmp = String.Format("{0:0" + padString + "}", v);
                        returnValue = tmp.Replace(".", "").Replace(",", "");
                    }
                }
                else if (fieldSetting.FieldType == typeof(DateTime))
                {
                    if (value != null)
                    {
                        string formatToUse = fieldSetting.Format;
                        if (string.IsNullOrWhiteSpace(fieldSetting.Format))
                        {
                            formatToUse = "yyyyMMdd";
                        }
                        // Without a configured format, dates come out as year, month and day
                        // digits with no separators.
                        returnValue = ((DateTime)value).ToString(formatToUse);
                    }
                }

                // Longer values keep their leftmost characters, e.g. "123456" with Length 4
                // becomes "1234".
                if (returnValue.Length > fieldSetting.Length)
                {
                    returnValue = returnValue.Substring(0, fieldSetting.Length);
                }

                // Left fill runs first. Once it has brought the value to Length, a configured
                // right fill has nothing left to add. Example: "12", Length 5, left fill "0" gives
                // "00012".
                if (fieldSetting.Length > 0)
                {
                    if (!String.IsNullOrEmpty(fieldSetting.FillLeftValue))
                    {
                        returnValue = returnValue.PadLeft(fieldSetting.Length, fieldSetting.FillLeftValue[0]);
                    }

                    if (!String.IsNullOrEmpty(fieldSetting.FillRightValue))
                    {
                        returnValue = returnValue.PadRight(fieldSetting.Length, fieldSetting.FillRightValue[0]);
                    }

                }
                //Bei Soll/Haben VerprobungsFehlerLie-KZ (sz) Hinzufügen wenn ProWährungsbetrag >= 0 dann wird +, ist der Wert negativ wird - angeheftet 
                if (fieldSetting.DestinationFieldname != null && fieldSetting.DestinationFieldname.Contains("(sz)"))
                {
                    if (value.InternalValueParser<decimal?>() < (decimal)0)

                    {
                        returnValue += "-";
                    }
                    else if (value.InternalValueParser<decimal?>() >= (decimal)0)
                    {
                        returnValue += "+";
                    }
                }

                // Every semicolon in the result becomes a comma, so no formatted value contains
                // ';'.
                returnValue = returnValue.Replace(';', ',');

                return returnValue;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a FormatException naming the destination, the source
                // and the value. Only the original exception's message is carried over.
                string message = string.Format("Can not GetFormatStringFor:{0} from {1} with {2}, ERR: {3}", fieldSetting.DestinationFieldname, fieldSetting.SourceFieldname, value, ex.Message);
                throw new FormatException(message);
            }
        }
    }
}

/*
 * Exports one scanned document together with a metadata file for D3, and tells the caller to skip
 * its normal export. Process writes the scan to a file named after the Barcode value plus the
 * original extension, then builds a companion ".jpl" file of name = "value" lines next to it. The
 * metadata comes from mapping rows read from D3Mapping.csv, or from a built-in set of four rows
 * when that file yields none. Each row either carries a fixed value or names a container field. A
 * named field is looked up and formatted according to the row's type. Setup runs first with the
 * container, before any barcode, log or export step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.CSV;
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.CaptureThis.Common.Assemblies;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using Ninject;

namespace D3
{
    [Programmability("D3 Export")]
    public class D3Export : StandardExportBase, IPreExportFileProcessing
    {
        /// <summary>
        /// Succeeds only after both files are written. Any exception is logged through _log and
        /// WriteLog and rethrown, so skipNormalExport is assigned only on success.
        /// </summary>
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");

            if (documentContainer == null)
                throw new ArgumentNullException("documentContainer");

            // The container arrives as object. A value of another type gets an ArgumentException,
            // which is kept apart from the null case above.
            DocumentContainer doc = documentContainer as DocumentContainer;
            if (doc == null)
                throw new ArgumentException("documentContainer");

            try
            {
                // Must come before the Barcode and WriteLog uses below. The log is cleared using
                // the fixed station name.
                Setup(doc);
                ClearLogByArchiveId(_stationName);

                // 1. Ziel-Pfad der gesannten Datei bestimmen wie im normalen Export
                string fileName = Path.GetExtension(doc.Header.DocumentFileName);
                // fileName holds only the extension, dot included. A document "scan.pdf" with
                // Barcode "A123" gives "A123.pdf", and a name without an extension gives just the
                // barcode.
                string outputFileName = string.Format("{0}{1}", Barcode, fileName);
                var outputFilePath = Path.Combine(directoryName, outputFileName);
               
                // 2. Scan als im normalen Export nach konfigirerum Ziel-Pfad speichern
                DocumentFileExportHelper docFileHelper = new DocumentFileExportHelper(profile, doc);
                // WriteLog is handed to the helper as a callback, so its messages go to the same
                // log as this method's own.
                docFileHelper.WriteDocument(outputFilePath, doc.DocumentFile, WriteLog);
                WriteLog(string.Format("Exported Document to {0}", outputFilePath), "Success");

                // 3. Einlese-Datei im Format wie im normalen Export aber mit Endung *.jpl erzeugen
                // ** Container verarbeiten -> in Table Schreiben
                // 3.1 Curtom-Extentions-Paket aufteilen
                PrepareContainer(doc, profile, outputFilePath);

                // 4. Datei generieren
                String dataContent = CreateD3FileContent(doc);
                // ChangeExtension swaps the extension, so "A123.pdf" becomes "A123.jpl" in the
                // same directory. WriteAllText replaces any existing file of that name.
                String dataFilePath = Path.ChangeExtension(outputFilePath, "jpl");
                File.WriteAllText(dataFilePath, dataContent);
                WriteLog(string.Format("Exported Metadata to: '{0}'", dataFilePath), "Success");
            }
            catch (Exception e)
            {
                _log.Error(e);
                WriteLog(e.ToString(), "Error");

                // A bare throw keeps the original stack trace, and the assignment below is then
                // skipped.
                throw;
            }

            skipNormalExport = true;
        }

        private string CreateD3FileContent(DocumentContainer doc)
        {
            // Collecting the values and rendering them are separate steps, so empty values can be
            // dropped while rendering.
            Dictionary<string, string> data = CollectData(doc);
            string content = ConvertToD3Format(data);
            return content;
        }
        
        /// <summary>
        /// Keys are D3 field names. Because the indexer assigns, a later mapping row with the same
        /// D3 name overwrites an earlier one.
        /// </summary>
        private Dictionary<string, string> CollectData(DocumentContainer doc)
        {
            var d3Data = new Dictionary<string, string>();

            var csvConfig = new CSVConfig();
            csvConfig.Encoding = Encoding.UTF8;

            var converter = new CSVtoDataTableConverter();
            // The mapping file is read as UTF-8. Its columns must be named like the four constants
            // below, because rows are read by those names.
            var mappings = converter.ReadFromFile("D3Mapping.csv", csvConfig, null);

            // default D3 Snippet
            const string d3Name = "D3_NAME";
            const string ctName = "CT_NAME";
            const string type = "Type";
            const string fixedValue = "FixedValue";

            // The defaults are used both when no table comes back and when the file has no data
            // rows.
            if (mappings == null || mappings.Rows.Count == 0)
            {
                mappings = new DataTable();
                mappings.Columns.Add(d3Name);
                mappings.Columns.Add(ctName);
                mappings.Columns.Add(type);
                mappings.Columns.Add(fixedValue);

                // Barcode-Feld mit Wert aus CT-Feld
                mappings.Rows.Add("zeich_nr", "BARCODE", "Text", "");
                // Fester Wert DLREC
                mappings.Rows.Add("dokuart", "", "Text", "DLREC");
                // Of the four default rows, only the first draws on the container, and it does so
                // through the BARCODE special case. The other three are constants.
                mappings.Rows.Add("logi_verzeichnis", "", "Text", "Fr");
                mappings.Rows.Add("dok_dat_feld[32]", "", "Text", "gescannt");
            }

            foreach (DataRow row in mappings.Rows)
            {
                // Appending "" turns DBNull or null cells into empty strings, so fieldTypeName is
                // never null when it is passed on.
                string d3FieldName = row[d3Name] + "";
                string ctFieldName = row[ctName] + "";
                string fieldTypeName = row[type] + "";
                string fixedValueName = row[fixedValue] + "";

                // Specialfall: Barcode kriegt immer den Container-BarCode
                if (String.Equals(ctFieldName, "BARCODE", StringComparison.InvariantCultureIgnoreCase))
                {
                    // A BARCODE row takes the container's Barcode whatever its FixedValue column
                    // says. If Barcode is blank, the row falls through to an ordinary field lookup
                    // named "BARCODE".
                    fixedValueName = Barcode;
                }

                //is fixed value
                if (!String.IsNullOrWhiteSpace(fixedValueName))
                {
                    // A fixed value made only of whitespace counts as none, and the row then goes
                    // to the lookup branch.
                    d3Data[d3FieldName] = fixedValueName;
                }
                else
                {
                    var importField = GetImportExportForType(fieldTypeName);

                    // A field that is not found gives null, which becomes "" here.
                    // ConvertToD3Format later leaves it out of the file.
                    string valueFromField = GetValueFromField(doc, importField, ctFieldName) + "";
                    d3Data[d3FieldName] = valueFromField;
                }
            }

            return d3Data;
        }

        /// <summary>
        /// The type name is matched case-insensitively. Unknown names fall back to string without a
        /// Format. Every field gets a length of 100, which caps the formatted value.
        /// </summary>
        private CSVImportExportField GetImportExportForType(string type)
        {
            type = type.ToLower();

            var retVal = new CSVImportExportField();
            retVal.Length = 100;

            if (type == "text")
            {
                retVal.Format = "";
                retVal.FieldType = typeof(string);
            }
            else if (type == "decimal")
            {
                retVal.Format = "";
                // The decimal path in GetFormattedValue builds its own two-digit NumberFormatInfo,
                // so this setting does not drive the rounding there.
                retVal.DecimalDigits = 2;
                retVal.FieldType = typeof(decimal);
            }
            else if (type == "date")
            {
                // In this custom format the dots are literal characters and are not replaced by
                // the culture's date separator.
                retVal.Format = "dd.MM.yyyy";
                retVal.FieldType = typeof(DateTime);
            }
            else
            {
                retVal.FieldType = typeof(string);
            }

            return retVal;
        }

        #region from normal export

        /// <summary>
        /// Tries, in order: the ArchiveId special name, a recognition result by internal name, the
        /// header field collection by name, and finally the field service's mapping from internal
        /// name to field name, followed by another collection lookup. A blank name or no match
        /// returns null.
        /// </summary>
        private object GetValueFromField(DocumentContainer cont, CSVImportExportField fieldConfig, string fieldName)
        {
            if (!string.IsNullOrWhiteSpace(fieldName))
            {
                // Special case
                if (fieldName == "ArchiveId")
                {
                    // Returns the document id as text without any formatting or length limit.
                    return "" + cont.Header.DocumentId;
                }

                var byInternalName = cont.GetResultByInternalName(fieldName);
                if (byInternalName != null)
                {
                    return GetValueByConfig(fieldConfig, byInternalName);
                }

                if (cont.FieldCollection.ContainsKey(fieldName))
                {
                    var byHeader = cont.FieldCollection[fieldName];

                    return GetValueByConfig(fieldConfig, byHeader);
                }

                // The field service is resolved from the kernel on each call that reaches this
                // point.
                var fieldService = Kernel.Instance.Get<IFieldService>();
                var fieldByInternalName = fieldService.GetFieldByInternalName(fieldName);
                if (fieldByInternalName != null)
                {
                    fieldName = fieldByInternalName.Name;
                    if (cont.FieldCollection.ContainsKey(fieldName))
                    {
                        var byHeader = cont.FieldCollection[fieldName];
                        return GetValueByConfig(fieldConfig, byHeader);
                    }
                }
            }

            // not found -> empty value
            return null;
        }

        /// <summary>
        /// String fields use the displayed Text. Other types use InternalValue, which must be a
        /// boxed decimal or DateTime for the casts in GetFormattedValue. A different type surfaces
        /// as a FormatException.
        /// </summary>
        private object GetValueByConfig(CSVImportExportField fieldConfig, DocumentField byInternalName)
        {
            object value;
            if (fieldConfig.FieldType != typeof(string))
            {
                // Exception wenn das InternalValue vom Typ der CMT Metadaten nicht stimmt (Z.b. Date-Cast als DateTime)
                value = GetFormattedValue(byInternalName.InternalValue, fieldConfig);
            }
            else
            {
                value = GetFormattedValue(byInternalName.Text, fieldConfig);
            }
            return value;
        }

        private object GetFormattedValue(object value, CSVImportExportField fieldSetting)
        {
            try
            {
                // A null or blank value returns "" at once, skipping every later step.
                string newValue = value != null ? value.ToString() : "";

                if (string.IsNullOrWhiteSpace(newValue))
                    return "";

                // A ValueRow returns its Key directly, bypassing the replacements, truncation and
                // padding below.
                if (value is ValueRow)
                {
                    newValue = (value as ValueRow).Key;
                    return newValue;
                }

                // Semicolons are removed and platform newlines become a literal backslash-n. On
                // Windows, "a;b" + CRLF + "c" becomes "ab\nc" as five characters.
                newValue = newValue.Replace(";", "");
                newValue = newValue.Replace(Environment.NewLine, "\\n");

                if (fieldSetting.FieldType == typeof(decimal))
                {
                    if (value != null)
                    {
                        var numberFormatInfo = new NumberFormatInfo();
                        numberFormatInfo.NumberDecimalDigits = 2;
                        numberFormatInfo.CurrencyGroupSeparator = "";
                        numberFormatInfo.NumberGroupSeparator = "";
                        numberFormatInfo.CurrencySymbol = "";
                        numberFormatInfo.CurrencyDecimalSeparator = ".";
                        numberFormatInfo.NumberDecimalSeparator = ".";
                        // The sign is kept here and rounding is to two places; for example
                        // -1234.567 becomes "-1234.57" with '.' as separator and no grouping.
                        decimal num = (decimal)value;
                        num = num.Round(numberFormatInfo.NumberDecimalDigits, RoundingMode.Mercantile);
                        newValue = num.ToString("N", numberFormatInfo);
                    }
                }
                else if (fieldSetting.FieldType == typeof(DateTime))
                {
                    if (value != null)
                    {
                        DateTime date = (DateTime)value;
                        // Out-of-range years give an empty value. DateTime.MinValue, for example,
                        // has year 1 and is exported as "".
                        if (date.Year < 1900 || date.Year > 2100)
                        {
                            newValue = "";
                        }
                        else
                        {
                            string format = string.IsNullOrWhiteSpace(fieldSetting.Format) ? "dd.MM.yyyy" : fieldSetting.Format;
                            newValue = date.ToString(format);
                        }
                    }
                }

                // Warnung das der Wert ab geschnitten wird
                if (newValue.Length > fieldSetting.Length)
                {
                    // A 120-character value keeps its first 100. This happens before the sign and
                    // padding steps, which can lengthen the value again.
                    _log.WarnFormat("Wert wird gekürzt auf {0} Zeichen: {1} ", fieldSetting.Length, newValue);
                    newValue = newValue.Substring(0, fieldSetting.Length);
                }

                // This block runs when DestinationFieldname contains "(sz)" or when
                // WriteSignForNumbers is set.
                if (!((fieldSetting.DestinationFieldname == null ||
                       !fieldSetting.DestinationFieldname.Contains("(sz)")) &&
                      !fieldSetting.WriteSignForNumbers))
                {
                    decimal? num2 = value.InternalValueParser<decimal?>();
                    bool reverseSign = false;
                    string str4;
                    // If parsing gives null, both comparisons are false and the sign is "".
                    if (num2 < 0)
                    {
                        str4 = "-";
                    }
                    else if (reverseSign && num2 >= 0)
                    {
                        str4 = "+";
                    }
                    else
                    {
                        str4 = "";
                    }

                    // The sign is a prefix or a suffix. A negative 5.00 becomes "-5.00" or
                    // "5.00-".
                    if (fieldSetting.WriteSignForNumbersAtStart)
                    {
                        newValue = str4 + newValue;
                    }
                    else
                    {
                        newValue = newValue + str4;
                    }
                }

                // Zeichenanzahl
                if (fieldSetting.Length > 0)
                {
                    // Padding uses only the first character of the fill setting, up to Length.
                    // Left padding comes first, and if it already reached Length, right padding
                    // adds nothing.
                    if (!string.IsNullOrEmpty(fieldSetting.FillLeftValue))
                    {
                        newValue = newValue.PadLeft(fieldSetting.Length,
                                                           fieldSetting.FillLeftValue[0]);
                    }
                    if (!string.IsNullOrEmpty(fieldSetting.FillRightValue))
                    {
                        newValue = newValue.PadRight(fieldSetting.Length,
                                                            fieldSetting.FillRightValue[0]);
                    }
                }

                // das am Ende, sonst wird der Delimtier versetzt und das Paket unbrauchbar
                newValue = newValue.Replace(';', ',');

                return newValue;
            }
            catch (Exception err)
            {
                // Any failure, including a bad cast, is rethrown as a FormatException. Its message
                // holds the destination and source names, the value and the original message.
                string errorMessage = string.Format(
                    "Can not GetFormatString for:{0} from {1} with {2}, ERR: {3}",
                    fieldSetting.DestinationFieldname,
                    fieldSetting.SourceFieldname,
                    value,
                    err.Message);

                throw new FormatException(errorMessage);
            }
        }

        #endregion

        #region utils

        /// <summary>
        /// Writes one line per entry whose value is not blank. The entry zeich_nr with value A123
        /// becomes the line zeich_nr = "A123", followed by a newline.
        /// </summary>
        private static string ConvertToD3Format(Dictionary<string, string> data)
        {
            var content = new StringBuilder();
            foreach (var keyValuePair in data)
            {
                if (string.IsNullOrWhiteSpace(keyValuePair.Value))
                    continue;

                string value = EscapeChars(keyValuePair.Value);
                content.AppendFormat("{0} = \"{1}\"", keyValuePair.Key, value);
                content.AppendLine();
            }
            string dataContent = content.ToString();
            return dataContent;
        }

        /// <summary>
        /// The backslash is replaced first so that the escapes added afterwards are not doubled.
        /// C:\x"y becomes C\:\\x\"y.
        /// </summary>
        private static string EscapeChars(string value)
        {
            // "\" and ":" characters must be escaped
            value = value.Replace(@"\", @"\\");
            value = value.Replace(@":", @"\:");
            // double quote character must be escaped also
            value = value.Replace(@"""", @"\""");
            return value;
        }

        #endregion

        /// <summary>
        /// The empty list means the base class is given no configuration files for this export.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>();
        }
        /// <summary>
        /// One static logger is shared by all instances. It receives the error in Process and the
        /// truncation warnings.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(D3Export));
        /// <summary>
        /// Passed to ClearLogByArchiveId at the start of every Process call.
        /// </summary>
        private static readonly string _stationName = "D3 Export";
    }
}

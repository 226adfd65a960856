/*
 * Base for exports that place a document's PDF in an output directory and build text values for
 * its metadata from mapping entries. Setup must run first: it stores the profile used by
 * WriteCopyToLogPath and sets DocumentFilePath from the archive key. GetMappingByExportElement and
 * GetValue combine DocumentContainerConditionCheck with GetAsText. GetAsText reads values through
 * GetInternalValueForFieldByRowOrDocument, then expands placeholders, normalises and truncates.
 * The conversion helpers log any exception and return an empty string instead of throwing.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Ninject;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using valreza.AF.Common.CSVImportExport;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.ELO
{
    public abstract class EloExportBase : StandardExportBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(EloExportBase));

        private IFormatProvider _formatProviderForExport;
        /// <summary>
        /// Created on first use from locale id 1031 and then cached, so decimals use a comma
        /// separator; for example, 1234.5 becomes "1234,50" in GetAsDecimal.
        /// </summary>
        protected IFormatProvider FormatProviderForExport
        {
            get
            {
                if (_formatProviderForExport == null)
                {
                    int locid = 1031; // DE Germany
                    IFormatProvider fp = CultureInfo.GetCultureInfo(locid);
                    _formatProviderForExport = fp;
                }
                return _formatProviderForExport;
            }
        }

        private Profile _profile;

        public string DocumentFilePath { get; protected set; }

        public string MetaFilePath { get; set; }

        protected EloExportBase()
            : base()
        {
        }

        /// <summary>
        /// Reads the stored key directly, without GetExternalArchiveKey's field fallback or blank
        /// check, and appends ".pdf".
        /// </summary>
        protected string GetImageFileName()
        {
            return DocumentContainer.ExternalArchiveKey + ".pdf";
        }

        /// <summary>
        /// When the container has no key, the value of a field named "ExternalArchiveKey", cut to
        /// 50 characters, is used and written back. Later reads of the container's key, such as
        /// GetImageFileName, then see it. A key that is still blank throws
        /// OperationCanceledException.
        /// </summary>
        protected string GetExternalArchiveKey()
        {
            string archiveKey = DocumentContainer.ExternalArchiveKey;

            if (string.IsNullOrWhiteSpace(archiveKey))
            {
                archiveKey = GetAsText(DocumentContainer, "ExternalArchiveKey", 50);
                if (!string.IsNullOrWhiteSpace(archiveKey))
                {
                    DocumentContainer.ExternalArchiveKey = archiveKey;
                }
            }

            if (string.IsNullOrWhiteSpace(archiveKey))
            {
                throw new OperationCanceledException("ArchiveId - ExternalArchiveKey not set!");
            }
            return archiveKey;
        }

        /// <summary>
        /// Order matters: the profile is kept for WriteCopyToLogPath, and the base setup runs
        /// before the output directory is prepared. DocumentFilePath is built in the directory
        /// returned by PrepareOutputDirectory, not in the argument.
        /// </summary>
        protected void Setup(string directoryName, Profile profile, DocumentContainer container)
        {
            _profile = profile;
            this.Setup(container, "ELO XML Export");

            directoryName = this.PrepareOutputDirectory(directoryName, profile, container);

            DocumentContainerFile pdfContainerFile = container.GetFirstDocumentFile();

            this.PrepareContainer(container, profile);

            DocumentFilePath = Path.Combine(directoryName, GetImageFileName());
            this.SetFileName(container, DocumentFilePath);
        }


        /// <summary>
        /// Gathers a value from every mapping whose ExportName equals typeValue ignoring case,
        /// whose condition holds for documentContainer, and whose GetValue succeeds. A single hit
        /// is returned; none or several give null. For example, with two "Currency" mappings
        /// conditioned on Country = DE and Country = AT, only one passes for a document with
        /// Country DE, and its value is returned. An unparsable condition throws from
        /// IsConditionOK.
        /// </summary>
        public string GetMappingByExportElement(
            MappingList mappingByConfigFile, string typeValue, DocumentContainer documentContainer)
        {
            List<string> results = new List<string>();
            MappingList.Mapping[] mappings =
                mappingByConfigFile.Where(x => string.Equals(x.ExportName, typeValue, StringComparison.InvariantCultureIgnoreCase)).ToArray();
            if (mappings.Any())
            {
                DocumentContainerConditionCheck conditionCheck = new DocumentContainerConditionCheck();
                foreach (MappingList.Mapping mapping in mappings)
                {
                    if (conditionCheck.IsConditionOK(mapping.Condition, documentContainer))
                    {
                        string content;
                        // The condition is tested on the documentContainer argument, while
                        // GetValue reads from the DocumentContainer property.
                        if (this.GetValue(mapping, null, out content))
                        {
                            results.Add(content);
                        }
                    }
                }
            }
            if (results.Count == 1)
            {
                return results.FirstOrDefault();
            }
            else if (results.Count > 1)
            {
                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// A blank ExportName throws OperationCanceledException first. A non-blank FixedValue then
        /// wins without reading any field. Otherwise content comes from GetAsText with the
        /// mapping's length, format and normalisation, and a blank result returns false.
        /// </summary>
        protected bool GetValue(MappingList.Mapping mapping, LineItemDataRow lineItemDataRow, out string content)
        {
            string exportName = mapping.ExportName;
            if (string.IsNullOrWhiteSpace(exportName))
            {
                throw new OperationCanceledException("ExportName for XML-Element not set!");
            }

            if (!string.IsNullOrWhiteSpace(mapping.FixedValue))
            {
                content = mapping.FixedValue;
                return true;
            }


            content = GetAsText(DocumentContainer, mapping.InternalName, mapping.MaxLength, lineItemDataRow, mapping.Format, mapping.Normalisation);
            if (string.IsNullOrWhiteSpace(content))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Steps run in a fixed order: read, format, placeholder expansion, normalisation, then
        /// truncation, so maxLength limits the final text. Any exception is logged and an empty
        /// string is returned.
        /// </summary>
        protected string GetAsText(
            DocumentContainer documentContainer, string internalName,
            int? maxLength = null, LineItemDataRow lineItemDataRow = null, string format = null, string normalisation = null)
        {
            try
            {
                string textContent;
                if (!string.IsNullOrWhiteSpace(format))
                {
                    // With a format, the raw value goes into a composite format string; for
                    // example, format "0.00" with 3.5 gives "3.50" in the current culture, and a
                    // null value gives an empty string.
                    object internalValue = GetInternalValueForFieldByRowOrDocument<object>(documentContainer, internalName, lineItemDataRow);
                    textContent = string.Format("{0:" + format + "}", internalValue);
                }
                else
                {
                    textContent = GetInternalValueForFieldByRowOrDocument<string>(documentContainer, internalName, lineItemDataRow) ?? "";
                }

                // Text containing "{" has its placeholders replaced and then resolved by
                // FieldTextBuilder against the same container, through an adapter and a log
                // service taken from the kernel.
                if (textContent.Contains("{"))
                {
                    textContent = textContent.ReplacePlaceholders();
                    FieldTextBuilder fieldTextBuilder = new FieldTextBuilder();
                    IGetFieldText idc = new DocumentContainerGetFieldTextAdapter(documentContainer);
                    ILogService logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
                    textContent = fieldTextBuilder.SolveTextForPlaceholders(textContent, idc, logService);
                }
                if (!string.IsNullOrWhiteSpace(normalisation))
                {
                    textContent = NormalizeText(normalisation, textContent);
                }

                // Truncation applies only to a positive limit: 60 characters with maxLength 50
                // keep the first 50, while a null or zero limit leaves the text whole.
                if (maxLength.HasValue && textContent.Length > maxLength.Value && maxLength.Value > 0)
                {
                    textContent = textContent.Substring(0, maxLength.Value);
                }

                return textContent;
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
            return string.Empty;
        }

        private static string NormalizeText(string normalisation, string text)
        {
            NormalizationForTextByConfigurationString factory = new NormalizationForTextByConfigurationString();
            string result = factory.Normalize(text, normalisation);
            return result;
        }

        /// <summary>
        /// Uses the same lookup as GetAsText but without formatting, placeholders or truncation.
        /// Errors and missing values give an empty string.
        /// </summary>
        protected string GetValueListKey(DocumentContainer documentContainer, string internalName, LineItemDataRow lineItemDataRow = null)
        {
            try
            {
                string stringValue = GetInternalValueForFieldByRowOrDocument<string>(documentContainer, internalName, lineItemDataRow);
                return stringValue ?? "";
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
            return string.Empty;
        }

        /// <summary>
        /// Renders exactly two decimals with FormatProviderForExport. A missing value or an error
        /// yields an empty string.
        /// </summary>
        private string GetAsDecimal(DocumentContainer documentContainer, string internalName, LineItemDataRow lineItemDataRow = null)
        {
            try
            {
                decimal? decimalValue = GetInternalValueForFieldByRowOrDocument<decimal?>(documentContainer, internalName, lineItemDataRow);
                if (decimalValue.HasValue)
                {
                    return decimalValue.Value.ToString("0.00", this.FormatProviderForExport);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
            return string.Empty;
        }

        /// <summary>
        /// Formats as two-digit day, two-digit month and four-digit year joined by dots. Unlike
        /// GetAsDecimal, it passes no format provider.
        /// </summary>
        protected string GetAsDateTime(DocumentContainer documentContainer, string internalName, LineItemDataRow lineItemDataRow = null)
        {
            try
            {
                DateTime? dateTimeValue = GetInternalValueForFieldByRowOrDocument<DateTime?>(documentContainer, internalName, lineItemDataRow);
                if (dateTimeValue.HasValue)
                {
                    return dateTimeValue.Value.ToString("dd.MM.yyyy");
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds a field descriptor typed as T, using the row's table name when a row is given.
        /// ExportFieldHelper fetches the cell or document value, and GenericParser converts it to
        /// T.
        /// </summary>
        protected static T GetInternalValueForFieldByRowOrDocument<T>(
            DocumentContainer document, string fieldNameOrInternalName, LineItemDataRow lineItemDataRow = null)
        {
            CSVImportExportField field = new CSVImportExportField();
            field.FieldType = typeof(T);

            if (lineItemDataRow != null)
            {
                field.TableName = lineItemDataRow.DataTable.TableName;
            }
            field.DestinationFieldname = fieldNameOrInternalName;
            field.SourceFieldname = fieldNameOrInternalName;
            field.TryFieldAfterTable = true;

            object value = null;

            // A name containing a comma is a fallback list split on commas and semicolons. For
            // example, "OrderNo,PONumber" tries OrderNo, then PONumber if the first is blank. If
            // all are blank, the last fetched value is converted. A semicolon without any comma
            // does not make a list.
            if (!string.IsNullOrWhiteSpace(fieldNameOrInternalName) && fieldNameOrInternalName.Contains(","))
            {
                // search value
                string[] fieldOrInternalNames = fieldNameOrInternalName.Split(new char[]{',',';',}, StringSplitOptions.RemoveEmptyEntries);
                foreach (string fieldOrInternalName in fieldOrInternalNames)
                {
                    value = ExportFieldHelper.GetCellOrFieldValue(document, lineItemDataRow, field, fieldOrInternalName);
                    if (value?.ToString() == null || string.IsNullOrWhiteSpace(value.ToString()))
                    {
                        continue;
                    }
                    break;
                }
            }
            else
            {
                value = ExportFieldHelper.GetCellOrFieldValue(document, lineItemDataRow, field, fieldNameOrInternalName);
            }

            T t = GenericParser.InternalValueParser<T>(value);
            return t;
        }

        /// <summary>
        /// Runs only when the profile setting for export copies is true (the default is false), so
        /// Setup must already have stored the profile. The copy's name is a timestamp, "_" and the
        /// file name of MetaFilePath. Errors go to HandleException.
        /// </summary>
        protected void WriteCopyToLogPath(XElement invoiceRootNode)
        {
            try
            {
                bool createExportInLogPath = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.ELO_WriteExportCopyToLogPath, false);
                if (createExportInLogPath)
                {
                    string logPath = LogHelper.GetLogDirectory();
                    if (!Directory.Exists(logPath)) Directory.CreateDirectory(logPath);

                    string newFileName = DateTime.Now.ToStringByDefaultLogFormat() + "_" + Path.GetFileName(MetaFilePath);
                    string fullFilePath = Path.Combine(logPath, newFileName);

                    this.WriteLog("Dokument wird als LOG exportiert nach: " + fullFilePath, WriteLogLevel.Debug);
                    invoiceRootNode.Save(fullFilePath);
                    this.WriteLog("Dokument wurde als LOG exportiert nach: " + fullFilePath, WriteLogLevel.Info);
                }
            }
            catch (Exception e)
            {
                HandleException(e);
            }
        }

        /// <summary>
        /// Deletes the ".err" and ".bak" files that share fileName's base name; for example,
        /// "A.xml" clears "A.err" and "A.bak". Errors are only logged.
        /// </summary>
        protected void ClearOldFiles(string fileName)
        {
            try
            {
                string errFile = Path.ChangeExtension(fileName, ".err");
                if (File.Exists(errFile))
                {
                    WriteLog("Delete existing " + errFile, WriteLogLevel.Debug);
                    File.Delete(errFile);
                }

                string bakFile = Path.ChangeExtension(fileName, ".bak");
                if (File.Exists(bakFile))
                {
                    WriteLog("Delete existing " + bakFile, WriteLogLevel.Debug);
                    File.Delete(bakFile);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }
    }
}

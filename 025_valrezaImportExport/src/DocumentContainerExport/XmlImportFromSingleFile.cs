/*
 * Builds a DocumentContainer from one XML export file. Import finds the Data element, either at
 * the root or under DataRoot, and fills the container in a fixed order: metadata, file bytes,
 * header fields, line-item tables, optional pages, and finally header properties copied from the
 * imported field texts. When WithoutDb is false, field, doctype, value-list, client and profile
 * services are resolved from the IoC kernel. These services map names to field ids, parse typed
 * values and look up value-list rows. When it is true, only the raw texts and attributes are kept,
 * plus fallbacks that derive decimal or date values from the text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ninject;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;

namespace valreza.ImportExport.DocumentContainerExport
{
    /// <summary>
    /// Stateless apart from the WithoutDb switch and a lazily cached format provider, so one
    /// instance can import several files in sequence.
    /// </summary>
    public class XmlImportFromSingleFile : IXmlImportFromSingleFile
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(XmlImportFromSingleFile));

        /// <summary>
        /// When true, no service is resolved from the IoC kernel except an optional doctype lookup.
        /// Fields then keep ids unset, and typed values come only from SetInternalValueIfEmpty and
        /// the value-list dummy fallback.
        /// </summary>
        public bool WithoutDb { get; set; } = false;

        /// <summary>
        /// Backing field for FormatProviderForExport; it stays null until the first date or amount
        /// fallback parse needs it.
        /// </summary>
        private IFormatProvider _formatProviderForExport;
        /// <summary>
        /// IFormatProvider for convert from/to string with correct decimal and date format for current language
        /// </summary>
        private IFormatProvider FormatProviderForExport
        {
            get
            {
                // Creates the culture once on first use and reuses it for every later parse on
                // this instance.
                if (_formatProviderForExport == null)
                {
                    var cultureInfo = CultureInfo.GetCultureInfo(1031);
                    _formatProviderForExport = cultureInfo;

                }
                return _formatProviderForExport;
            }
        }

        /// <summary>
        /// The order of steps matters. Metadata registers the document file names that
        /// FillDocumentFilesContent then reads. The fields must exist before
        /// SetDocumentContainerPropertiesByFieldValues copies their texts into the header
        /// properties.
        /// </summary>
        public DocumentContainer Import(string fileToImport)
        {
            // Empty or whitespace-only paths are rejected the same way as null, before any file
            // access.
            if (String.IsNullOrWhiteSpace(fileToImport))
                throw new ArgumentNullException("fileToImport");

            if (!File.Exists(fileToImport))
                throw new FileNotFoundException(fileToImport);

            var documentContainer = new DocumentContainer();

            _log.Info("Load WELVORIO from " + fileToImport);

            // XDocument.Load throws on malformed XML; that exception is not caught here and
            // reaches the caller.
            var dataXDocument = XDocument.Load(fileToImport);
            var dataElement = dataXDocument.Element("Data");
            // Falls back to a DataRoot wrapper. Only a Data element directly under DataRoot is
            // accepted, so DataRoot without a Data child still ends in the exception below.
            if (dataElement == null)
            {
                dataElement = dataXDocument.Element("DataRoot");
                if (dataElement != null)
                {
                    dataElement = dataElement.Element("Data");
                }
            }
            if (dataElement == null)
                throw new OperationCanceledException("No Element 'Data' found!");

            // Must run first. It sets Header.DocumentId and creates the DocumentFiles entry that
            // the next step fills with bytes.
            SetMetadata(documentContainer, dataElement);

            FillDocumentFilesContent(documentContainer.DocumentFiles, fileToImport);

            // Header fields come before line items and pages. The header ClientId they may set is
            // copied into each field imported after it.
            ImportFields(documentContainer, dataElement, WithoutDb);

            ImportLineItemData(documentContainer, dataElement, WithoutDb);

            // Pages are optional. ImportPages would throw if the element were absent, so it is
            // only called when Pages exists.
            if (dataElement.Element("Pages") != null)
            {
                ImportPages(documentContainer, dataElement);
            }

            // Runs last so that the values from the Fields section override Barcode,
            // ExternalArchiveKey, OriginalDocumentFileName and SenderNumber.
            SetDocumentContainerPropertiesByFieldValues(documentContainer);

            return documentContainer;
        }

        /// <summary>
        /// Loads bytes only for files whose content is still null, so content already present is
        /// never reread.
        /// </summary>
        private void FillDocumentFilesContent(IList<DocumentContainerFile> documentContainerDocumentFiles, string mainFile)
        {
            try
            {
                // Relative names are tried first as given, against the process working directory,
                // and then against the folder of the imported XML file.
                var directory = Path.GetDirectoryName(mainFile);

                foreach (var documentFile in documentContainerDocumentFiles)
                {
                    if (documentFile.FileContent == null)
                    {
                        var fileName = documentFile.FileName;
                        // Example: the import file is C:\in\doc.xml and the file name is scan.pdf.
                        // If scan.pdf is not found as given, the code tries C:\in\scan.pdf. A
                        // missing file only logs a warning.
                        if (!File.Exists(fileName) && !String.IsNullOrWhiteSpace(directory))
                        {
                            fileName = Path.Combine(directory, documentFile.FileName);
                        }
                        if (File.Exists(fileName))
                        {
                            documentFile.FileContent = File.ReadAllBytes(fileName);
                        }
                        else
                        {
                            _log.WarnFormatOrConsole("File " + fileName + " does not exist");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The whole loop is inside the try, so one failing read ends the loop for all
                // remaining files. The error is logged and not rethrown.
                _log.ErrorFormatOrConsole(ex.ToString());
            }
        }

        /// <summary>
        /// Each property keeps its current value when no matching field exists or the field text is
        /// null.
        /// </summary>
        private void SetDocumentContainerPropertiesByFieldValues(DocumentContainer documentContainer)
        {
            documentContainer.Barcode = GetValueByFieldName(documentContainer, "Barcode") ?? documentContainer.Barcode;
            documentContainer.ExternalArchiveKey = GetValueByFieldName(documentContainer, "ExternalArchiveKey") ?? documentContainer.ExternalArchiveKey;
            documentContainer.OriginalDocumentFileName = GetValueByFieldName(documentContainer, "OriginalFileName") ?? documentContainer.OriginalDocumentFileName;
            documentContainer.SenderNumber = GetValueByFieldName(documentContainer, "SupplierRefId") ?? documentContainer.SenderNumber;
        }

        private string GetValueByFieldName(DocumentContainer documentContainer, string fieldName)
        {
            // Example: a field with FieldName "Barcode" wins over a different field whose
            // InternalNameOfField is "Barcode". The internal name is only searched when no display
            // name matches. Among duplicates, the first in enumeration order is used.
            var f = documentContainer.FieldCollection.Values.FirstOrDefault(x => x.FieldName == fieldName) ??
                    documentContainer.FieldCollection.Values.FirstOrDefault(x => x.InternalNameOfField == fieldName);
            if (f != null)
            {
                return f.Text;
            }
            return null;
        }

        /// <summary>
        /// Metadata is read from Field children whose name attribute selects the meaning. If the
        /// section or its fields are missing, the method returns without touching the container.
        /// </summary>
        private static void SetMetadata(DocumentContainer documentContainer, XElement dataElement)
        {
            var metadata = dataElement.Elements("Metadata");
            var metadataFields = metadata.Elements("Field").ToList();
            if (!metadataFields.Any())
                return;
            // Guid.Parse throws on a malformed id, and that aborts the whole import.
            var documentIdElement = GetElementByAttributeName(metadataFields, "DocumentId");
            if (documentIdElement != null)
                documentContainer.Header.DocumentId = Guid.Parse(documentIdElement.Value);
            else
                _log.WarnFormat("No 'DocumentId' Element found!");

            var documentFileNameElement = GetElementByAttributeName(metadataFields, "DocumentFileName");
            // GetOrCreateDocumentFile only adds a file entry; its bytes are loaded later by
            // FillDocumentFilesContent.
            if (documentFileNameElement != null)
                documentContainer.GetOrCreateDocumentFile(documentFileNameElement.Value);
            else
                _log.WarnFormat("No 'DocumentFileName' Element found!");

            var profileElement = GetElementByAttributeName(metadataFields, "Profile");
            if (profileElement != null)
                documentContainer.Header.AssignedProfileName = profileElement.Value;
            else
                _log.WarnFormat("No 'Profile' Element found!");
        }

        /// <summary>
        /// Returns the first element whose name attribute exactly equals the value
        /// (case-sensitive), or null when none does.
        /// </summary>
        private static XElement GetElementByAttributeName(IEnumerable<XElement> metadataFields, string value)
        {
            return metadataFields.FirstOrDefault(x => (x.Attribute("name") != null) && (x.Attribute("name").Value == value));
        }

        /// <summary>
        /// Each named Table becomes one LineItemDataTable added to the container. With a database,
        /// tables unknown to the line-item service are skipped entirely.
        /// </summary>
        private void ImportLineItemData(DocumentContainer documentContainer, XElement dataElement, bool withoutDb)
        {
            //Document has no definition of Tables?
            var tablesElements = dataElement.Elements("Tables");
            // Counts every Table element, named or not, so TableId is its 1-based position among
            // all tables. For example, the third Table gets TableId 3 even if the second had no
            // name.
            var countTables = 0;
            foreach (var tableElement in tablesElements.Elements("Table"))
            {
                countTables++;
                var tableAttribute = tableElement.Attribute("name");
                if (tableAttribute != null)
                {
                    LineItemDataTable dataTable = null;

                    var lineItemTableName = tableAttribute.Value;

                    // Without a database the table is built empty and its columns are added as the
                    // rows name them.
                    if (withoutDb)
                    {
                        dataTable = new LineItemDataTable { TableName = lineItemTableName, TableId = countTables };

                        // A table name that is itself a known internal name is used as the
                        // InternalName directly. Otherwise the optional internalName attribute
                        // supplies it.
                        if (InternalNameTableMapper.GetAllInternalNames().Contains(lineItemTableName))
                        {
                            dataTable.InternalName = lineItemTableName;
                        }
                        else
                        {
                            var internalName = tableElement.Attribute("internalName");
                            if (internalName != null)
                            {
                                dataTable.InternalName = internalName.Value;
                            }
                        }
                    }
                    else
                    {
                        // The table definition comes from the line-item service. The factory
                        // builds the table structure from that definition.
                        var lineItemService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.ILineItemService>();
                        LineItemTable lineItemTable = lineItemService.GetLineItemTable(lineItemTableName);
                        // The continue skips AddResult, so a table not known to the service leaves
                        // no trace in the container except this warning.
                        if (lineItemTable == null)
                        {
                            _log.WarnFormat("Table '{0}' does not exist in LT!", lineItemTableName);
                            continue;
                        }
                        var lineItemDataTableFactory = new LineItemDataTableFactory(); //only required for this import
                        dataTable = lineItemDataTableFactory.CreateTable(lineItemTable);
                    }

                    var lines = tableElement.Element("Lines");
                    if (lines != null)
                    {

                        // Resolved once per table and reused for every cell below. It stays null
                        // without a database, and the cell loop only uses it when withoutDb is
                        // false.
                        valreza.Learning.Core.IServices.IFieldService fieldService = null;
                        if (!withoutDb)
                        {
                            fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFieldService>();
                        }

                        foreach (var line in lines.Elements("Line"))
                        {
                            // Every Line element produces a row, even when none of its LineItems
                            // has a columnName.
                            LineItemDataRow dataRow = dataTable.CreateNewRow();
                            //NOTICE: Column without column names of the internal example tables are created on the fly when the column names differ from each other in the rows.
                            foreach (var lineItem in line.Elements("LineItem"))
                            {
                                var columnNameAttribute = lineItem.Attribute("columnName");
                                var internalFieldNameAttribute = lineItem.Attribute("internalFieldName");

                                // LineItems without a columnName attribute are ignored.
                                if (columnNameAttribute != null)
                                {
                                    var internalNameOfField = internalFieldNameAttribute?.Value;

                                    // A missing column is added on first use. Its internal field
                                    // name is taken only from the first cell that creates the
                                    // column.
                                    if (dataTable.Columns[columnNameAttribute.Value] == null)
                                    {
                                        var dataColumn = dataTable.Columns.Add(columnNameAttribute.Value);
                                        if (!String.IsNullOrWhiteSpace(internalNameOfField))
                                        {
                                            dataColumn.InternalNameOfField = internalNameOfField;
                                        }
                                    }

                                    // Each cell carries its own recognition result. Page, region
                                    // and validity are optional attributes, and the text is the
                                    // element value.
                                    var rr = new RecognitionResult(RecognitionSource.CaptureThis);
                                    var validityStateAttribute = lineItem.Attribute("validityState");
                                    // Parsing is case-insensitive. A value that is not a
                                    // ValidityState name throws and aborts the import.
                                    if (validityStateAttribute != null) rr.Validity = new ValidityContainer((ValidityState)Enum.Parse(typeof(ValidityState), validityStateAttribute.Value, true), ValiditySource.None, MatchingValidity.None);

                                    var pageAttribute = lineItem.Attribute("page");
                                    if (pageAttribute != null) rr.Page = Int32.Parse(pageAttribute.Value);

                                    var regionAttribute = lineItem.Attribute("region");
                                    if (regionAttribute != null) rr.Region = regionAttribute.Value.ToRectangle();

                                    rr.Text = lineItem.Value;

                                    // Starts with the internal name from the attribute, which may
                                    // be null. A field found in the database replaces both names
                                    // and sets FieldId.
                                    rr.FieldName = internalNameOfField;

                                    rr.InternalFieldName = internalNameOfField;
                                    if (!withoutDb)
                                    {
                                        // Looks up by column name first and falls back to the
                                        // internal name only when that attribute is present.
                                        var field = fieldService.TryGetField(columnNameAttribute.Value);
                                        if ((field == null) && (internalFieldNameAttribute != null))
                                        {
                                            field = fieldService.GetFieldByInternalName(internalNameOfField);
                                        }
                                        if (field != null)
                                        {
                                            rr.FieldId = field.Id;
                                            rr.FieldName = field.Name;
                                            rr.InternalFieldName = field.InternalName;
                                            // Text fields keep the raw value. Other types go
                                            // through the optional format parser.
                                            if (field.IsTextType())
                                            {
                                                rr.InternalValue = lineItem.Value;
                                            }
                                            else
                                            {
                                                var parser = valreza.AF.Common.IoC_Kernel.Kernel.Instance.TryGet<valreza.Learning.Core.IServices.IFieldFormatParser>();
                                                if (parser != null)
                                                {
                                                    var res = parser.Parse(field, lineItem.Value);
                                                    // Accepts the parser result when it either matched
                                                    // or still produced a value. Only when both fail
                                                    // does the text fallback below run.
                                                    if (res.Matched || res.ParsedValue != null)
                                                    {
                                                        rr.InternalValue = res.ParsedValue;
                                                    }
                                                    else
                                                    {
                                                        SetInternalValueIfEmpty(rr);
                                                    }

                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without a database, only the date or amount fallback can
                                        // give the cell a typed value.
                                        SetInternalValueIfEmpty(rr);
                                    }
                                    // Important to set FieldID and FieldName first, because adding into dataRow changes RecognitionResult.FieldId and RecognitionResult.FieldName!
                                    var dataCell = new LineItemDataCell(rr);
                                    // The cell is stored under the column name from the XML, and
                                    // not under the field name from the database.
                                    dataRow.AddDataCell(columnNameAttribute.Value, dataCell);
                                }
                            }
                        }
                    }

                    // The table is added even when it has no Lines element, so it stays as an
                    // empty table.
                    documentContainer.AddResult(dataTable);
                }
                else
                {
                    _log.WarnFormat("Attribute 'name' for Table not found!");
                }
            }
        }

        /// <summary>
        /// Each Field element becomes a DocumentField stored by FieldName. With a database, each
        /// field is matched to its definition, typed via the parser or value-list lookup, and may
        /// update the header client through SynchronizeClientAndOe3.
        /// </summary>
        private void ImportFields(DocumentContainer documentContainer, XElement dataElement, bool withoutDb)
        {
            var udfs = dataElement.Elements("Fields");
            valreza.Learning.Core.IServices.IFieldService fieldService = null;
            valreza.Learning.Core.IServices.IFieldFormatParser fieldFormatParser = null;

            // The database services are resolved once for the whole Fields section. The format
            // parser is optional, and the code below allows it to be null.
            var withDatabase = !withoutDb;

            if (withDatabase)
            {
                fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFieldService>();
                fieldFormatParser = valreza.AF.Common.IoC_Kernel.Kernel.Instance.TryGet<valreza.Learning.Core.IServices.IFieldFormatParser>();
            }

            // sorting import for ExternalClientNumber to work
            List<XElement> sortedFields = new List<XElement>();
            // Client-related fields go to the front so that Header.ClientId is set before the
            // other fields copy it. Each Insert(0) puts the latest promoted field first, so two
            // promoted fields A then B end up as B, A, followed by the rest in document order.
            foreach (var udf in udfs.Elements("Field")) { 
                var attr = udf.Attribute("internalFieldName");
                if (attr != null) { 
                    if (attr.Value == "CompanyOrganizationvalreZa3" || attr.Value == "ExternalClientNumber") { 
                         sortedFields.Insert(0, udf); // move to the front of the list
                        continue;
                    }
                }
                var name = udf.Attribute("name");
                if (name != null) { 
                    // MandantNo is promoted only when it appears as the name attribute, not as the
                    // internal field name.
                    if (name.Value == "CompanyOrganizationvalreZa3" || name.Value == "ExternalClientNumber" || name.Value == "MandantNo") { 
                        sortedFields.Insert(0, udf); // move to the front of the list
                        continue;
                    }
                }
                sortedFields.Add(udf);
            }

            foreach (var udf in sortedFields)
            {
                var nameAttribute = udf.Attribute("name");
                var validityStateAttribute = udf.Attribute("validityState");

                var documentField = new DocumentField();

                documentField.RecognitionSource = RecognitionSource.CaptureThis; //DEFAULT Setting, required to ensure field will be saved.
                documentField.Text = udf.Value;

                // Copies whatever client is known at this point. That is why the client fields
                // were moved to the front.
                documentField.ClientId = documentContainer.Header.ClientId;

                // Stays null when no database field is found. CreateValueRowDummyIfRequired then
                // decides from the internal name instead.
                bool? isValueListField = null;

                if (nameAttribute != null)
                {
                    documentField.FieldName = nameAttribute.Value;
                    var internalFieldNameAttribute = udf.Attribute("internalFieldName");
                    if (internalFieldNameAttribute != null) documentField.InternalNameOfField = internalFieldNameAttribute.Value;

                    // Doctype fields are matched by either the display name or the internal name.
                    // Their internal value is the numeric doctype id, not the text.
                    if ((documentField.FieldName == "Dokumenttyp") || (documentField.InternalNameOfField == "Doctype"))
                    {
                        if (withDatabase)
                        {
                            var doctypeSrv = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IDoctypeService>();
                            var doctype = doctypeSrv.GetDoctypeByName(udf.Value);
                            if (doctype != null)
                            {
                                documentField.DoctypeId = doctype.Id;
                                documentField.InternalValue = documentField.DoctypeId;
                            }
                        }
                        else
                        {
                            // The value 0 is kept when the optional doctype service is not
                            // registered or does not know the name.
                            documentField.DoctypeId = 0; //We don't know and UI accepts only int
                            documentField.InternalValue = 0;

                            // try get to set the doctypeid
                            try
                            {
                                // TryGet returns null when nothing is bound. Any exception from
                                // the lookup is only logged at debug level, so an import without a
                                // database never fails here.
                                var doctypeSrv = valreza.AF.Common.IoC_Kernel.Kernel.Instance.TryGet<valreza.Learning.Core.IServices.IDoctypeService>();
                                var doctype = doctypeSrv?.GetDoctypeByName(udf.Value);
                                if (doctype != null)
                                {
                                    documentField.DoctypeId = doctype.Id;
                                    documentField.InternalValue = documentField.DoctypeId;
                                }
                            }
                            catch (Exception e)
                            {
                                _log.DebugFormatOrConsole(e.Message);
                            }
                        }
                    }
                    else
                    {
                        if (withDatabase)
                        {
                            // Tries the display name, then the internal name attribute, then the
                            // display name as an internal name. Example: name "Total" with no
                            // internalFieldName is tried as a field name and then as an internal
                            // name.
                            var field = fieldService.TryGetField(documentField.FieldName) ?? fieldService.GetFieldByInternalName(documentField.InternalNameOfField) ?? fieldService.GetFieldByInternalName(documentField.FieldName);
                            if (field != null)
                            {
                                // Records the definition's value-list flag, which takes precedence
                                // over the name-based guess in CreateValueRowDummyIfRequired.
                                isValueListField = field.IsValueList;
                                documentField.InternalNameOfField = field.InternalName;
                                // Doctype fields keep the name from the XML and get no FieldId;
                                // only their DoctypeId is set. Other fields take the database name
                                // and id.
                                if (field.IsDoctypeField)
                                {
                                    var doctypeSrv = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IDoctypeService>();
                                    var doctype = doctypeSrv.GetDoctypeByName(udf.Value);
                                    if (doctype != null) documentField.DoctypeId = doctype.Id;
                                }
                                else
                                {
                                    documentField.FieldName = field.Name;
                                    documentField.FieldId = field.Id;
                                }
                                if (field.IsValueList)
                                {
                                    // Only the first value list of the field is searched.
                                    var valueList = field.ValueLists.FirstOrDefault(); //No multi valuelist fields supported.
                                    if (valueList != null)
                                    {
                                        var valueListService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IValueListService>();
                                        var cache = valueListService.CreateDatabaseSearchCache(valueList, false);
                                        // Reads as: field.IgnoreClientFilter, or any container
                                        // ClientId equal to Client.ValbeNorlientId, or the header
                                        // ClientId equal to it. The && binds tighter than ||, so
                                        // the null check only guards the ClientIds test.
                                        cache.IgnoreClientFilter = field.IgnoreClientFilter || (documentContainer.ClientIds != null) && documentContainer.ClientIds.Any(x => x == valreza.Learning.Domain.Entities.Addresses.Clients.Client.ValbeNorlientId) || (documentContainer.Header?.ClientId == valreza.Learning.Domain.Entities.Addresses.Clients.Client.ValbeNorlientId);
                                        // The row is looked up by the XML text as key within the
                                        // field's client. When nothing is found, the field keeps
                                        // only its text for now, and the dummy step below wraps
                                        // it.
                                        var entry = cache.GetEntryByKey(udf.Value, documentField.ClientId);
                                        if (entry != null)
                                        {
                                            documentField.Set(entry);
                                        }
                                        else
                                        {
                                            _log.Error("Wert " + udf.Value + " für " + field.DisplayName + "/" + field.InternalName + " nicht gefunden");
                                        }
                                    }
                                    else
                                    {
                                        _log.Error("Werteliste für " + field.DisplayName + "/" + field.InternalName + " nicht gefunden");
                                    }
                                }
                                else
                                {
                                    // Text fields take the raw value. Other types use the parser
                                    // when it matches, and otherwise the date or amount fallback.
                                    if (field.IsTextType())
                                    {
                                        documentField.InternalValue = udf.Value;
                                    }
                                    else
                                    {
                                        if (fieldFormatParser != null)
                                        {
                                            var parseResult = fieldFormatParser.Parse(field, udf.Value);
                                            if (parseResult.Matched)
                                            {
                                                documentField.InternalValue = parseResult.ParsedValue;
                                            }
                                        }
                                        SetInternalValueIfEmpty(documentField);
                                    }
                                }
                            }
                        }
                    }
                }

                // Covers fields without a database match and value-list fields whose row was not
                // found. It does nothing when a value is already set.
                SetInternalValueIfEmpty(documentField);

                // WORKAROUND TO ENSURE FIELD WILL BE SAVED WITHOUT VALUE (E.g. for Label "InvoiceReceived" and Validierung für "Begleitbeleg")
                if (documentField.FieldId <= 0 && documentField.InternalValue == null)
                {
                    // Without an id, a field with no typed value still gets its raw text as value.
                    // Since the text is this same string, a later null check here only catches
                    // fields that already had an id.
                    documentField.InternalValue = udf.Value;
                }
                // Must follow the value assignments above, because it wraps whatever value they
                // produced.
                CreateValueRowDummyIfRequired(isValueListField, documentField);

                // Page and region are optional. A non-numeric page throws and aborts the import.
                var pageAttribute = udf.Attribute("page");
                if (pageAttribute != null)
                {
                    documentField.Page = Int32.Parse(pageAttribute.Value);
                }

                var regionAttribute = udf.Attribute("region");
                if (regionAttribute != null)
                {
                    documentField.Region = regionAttribute.Value.ToRectangle();
                }
                // Header field validity is marked as coming from external validation, while
                // line-item cells and page fields use ValiditySource.None.
                if (validityStateAttribute != null) documentField.Validity = new ValidityContainer((ValidityState)Enum.Parse(typeof(ValidityState), validityStateAttribute.Value, true), ValiditySource.ExternalValidation, MatchingValidity.None);

                // Runs before the field is stored, so the sync sees the container without this
                // field. Any related field it adds may later be replaced by a field of the same
                // name from the XML.
                SynchronizeClientAndOe3(documentContainer, withDatabase, documentField, fieldService);
                // The indexer overwrites, so when two Field elements share a name the later one
                // wins.
                documentContainer.FieldCollection[documentField.FieldName] = documentField;
            }
        }

        /// <summary>
        /// Temporary workaround to handle imports of welvorio without valuelist supports
        /// </summary>
        private static void CreateValueRowDummyIfRequired(bool? isValueListField, DocumentField documentField)
        {
            // With no known definition, the internal name decides whether the field is value-list
            // only.
            if (!isValueListField.HasValue)
            {
                isValueListField = documentField.InternalNameOfField.IsValueListOnlyField();
            }
            if (isValueListField == true)
            {
                // Existing ValueRow values are kept. Any other value, including null, is turned
                // into a dummy row built from its default string form.
                if (!(documentField.InternalValue is ValueRow))
                {
                    documentField.InternalValue = ValueRow.CreateDummy(documentField.InternalValue.ToStringByDefaultFormat());
                }
            }
        }

        /// <summary>
        /// Sets InternalValue as datetime or decimal, if this is the case of the recognitionResult type and InternalValue is not set 
        /// </summary>
        /// <param name="recognitionResult"></param>
        private void SetInternalValueIfEmpty(ISimpleRecognitionResult recognitionResult)
        {
            // Only acts when no value is set and there is some text. It tries a date first, then
            // an amount, and otherwise only writes a debug line.
            if (recognitionResult.InternalValue == null && !string.IsNullOrWhiteSpace(recognitionResult.Text))
            {
                try
                {
                    // The result type decides the target type. When it reports both date and
                    // amount, the date parse wins, because it returns first.
                    bool isAmount = recognitionResult.IsAmountResult();
                    bool isDate = recognitionResult.IsDateResult();


                    // Both parses work on the text after RemoveNonNumberChars, read with the
                    // culture from FormatProviderForExport. If the cleaned string is empty,
                    // nothing is set and no message is written.
                    string correctedValue = recognitionResult.Text.RemoveNonNumberChars();
                    if (!string.IsNullOrWhiteSpace(correctedValue))
                    {
                        //InternalValue for Amount and date field types must be decimal or Datetime
                        if (isDate)
                        {
                            // A parse failure is caught below and only logged, so the value stays
                            // null and the import goes on.
                            recognitionResult.InternalValue = DateTime.Parse(correctedValue, FormatProviderForExport);
                            return;
                        }
                        if (isAmount)
                        {
                            recognitionResult.InternalValue = Decimal.Parse(correctedValue, FormatProviderForExport);
                            return;
                        }

                        // Reached for results that are neither date nor amount.
                        string warning = string.Format("Kein Interner Wert für {0} setzbar", recognitionResult);
                        DebugCTTools.WriteLine4Debug(warning, true);
                    }
                }
                catch (Exception ex)
                {
                    // Catches the parse exceptions from DateTime.Parse and Decimal.Parse, so a bad
                    // date or amount never stops the import.
                    _log.Error("Can not set " + recognitionResult.Text + " as InternalValue for " + recognitionResult.FieldName + "/" + recognitionResult.InternalNameOfField, ex);
                }
            }
        }

        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="OperationCanceledException"></exception>
        private void ImportPages(DocumentContainer documentContainer, XElement dataElement)
        {
            // These guards repeat the checks made in Import for direct callers; Import itself only
            // calls this when Pages exists.
            if (documentContainer == null)
                throw new ArgumentNullException("documentContainer");

            if (dataElement == null)
                throw new ArgumentNullException("dataElement");

            // The collection is replaced and not merged, so calling this twice keeps only the
            // second import.
            var pages = dataElement.Element("Pages");

            if (pages == null)
                throw new OperationCanceledException("Element 'Pages' is missing");

            IEnumerable<XElement> pageCollection = pages.Elements("Page");
            // Pages are keyed by their index attribute. A repeated index reuses the same
            // DocumentPage, and its fields are appended to it.
            documentContainer.PageCollection = new Dictionary<int, DocumentPage>();

            // Page fields are only matched by display name. There is no fallback to the internal
            // name here, unlike the header fields.
            valreza.Learning.Core.IServices.IFieldService fieldService = null;
            if (!WithoutDb)
            {
                fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFieldService>();
            }

            foreach (var page in pageCollection)
            {
                IEnumerable<XElement> fields = page.Elements("Field");

                var indexAttribute = page.Attribute("index");
                var originalPageAttribute = page.Attribute("originalPage");

                // The index and originalPage attributes are both required and must be integers.
                int index = Int32.Parse(indexAttribute.Value);
                int originalPage = Int32.Parse(originalPageAttribute.Value);

                if (!documentContainer.PageCollection.ContainsKey(index))
                {
                    documentContainer.PageCollection.Add(index, new DocumentPage());
                }

                var currentPage = documentContainer.PageCollection[index];
                currentPage.Page = index;
                currentPage.OriginalPage = originalPage;

                foreach (var field in fields)
                {
                    var nameAttribute = field.Attribute("name");
                    var validityStateAttribute = field.Attribute("validityState");
                    var documentField = new DocumentField();

                    if (nameAttribute != null)
                    {
                        documentField.FieldName = nameAttribute.Value;

                        // The null-conditional makes the lookup skip itself when WithoutDb is
                        // true.
                        var fieldLearn = fieldService?.TryGetField(documentField.FieldName);
                        if (fieldLearn != null)
                        {
                            documentField.InternalNameOfField = fieldLearn.InternalName;
                            documentField.FieldId = fieldLearn.Id;

                            // Only text fields get an internal value. Other types keep just their
                            // Text, with no parse or fallback on pages.
                            if (fieldLearn.IsTextType())
                            {
                                documentField.InternalValue = field.Value;
                            }
                        }
                    }

                    documentField.Text = field.Value;
                    var pageIndexOfFieldAttribute = field.Attribute("page");
                    if (pageIndexOfFieldAttribute != null) documentField.Page = Int32.Parse(pageIndexOfFieldAttribute.Value);

                    var regionAttribute = field.Attribute("region");
                    if (regionAttribute != null) documentField.Region = regionAttribute.Value.ToRectangle();

                    // Validity names are parsed case-insensitively, as in the other sections.
                    if (validityStateAttribute != null) documentField.Validity = new ValidityContainer((ValidityState)Enum.Parse(typeof(ValidityState), validityStateAttribute.Value, true), ValiditySource.None, MatchingValidity.None);


                    //if exists add as Collection
                    if (!currentPage.FieldCollection.ContainsKey(documentField.FieldName))
                    {
                        // Each name maps to a list, so the same field can appear several times on
                        // one page without overwriting earlier entries.
                        currentPage.FieldCollection.Add(documentField.FieldName, new List<DocumentField>());
                    }

                    currentPage.FieldCollection[documentField.FieldName].Add(documentField);
                }
            }

            // The PageCollection has been rebuilt from the XML at this point.
            return;
        }

        /// <summary>
        /// Keeps ExternalClientNumber and the CompanyOrganizationvalreZa3 field in step. For an
        /// external number it ensures the organization field exists, sets its value-list row and
        /// sets the header client. For an organization row it writes the row key into the external
        /// number field.
        /// </summary>
        private void SynchronizeClientAndOe3(DocumentContainer documentContainer, bool withDatabase, DocumentField documentField, valreza.Learning.Core.IServices.IFieldService fieldService)
        {
            // Both directions need the database services, so without them only a warning is
            // logged.
            if (!withDatabase)
            {
                _log.WarnFormatOrConsole("without DB SynchronizeClientAndOe3() not possible");
                return;
            }
            var profileService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IProfileService>();

            // synchronize ReceiverExternalNumber to ReceiverOrganizationvalreZa3
            if (documentField.InternalNameOfField == "ExternalClientNumber")
            {
                Profile defaultProfile = profileService.GetDefaultProfile();
                // The sync is skipped only when the default profile sets Use411ClientSyncLogic to
                // false; the setting defaults to true.
                if (defaultProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Use411ClientSyncLogic, true))
                {
                    var fieldOrLInternal = fieldService.TryGetField("CompanyOrganizationvalreZa3");

                    // Adds the organization field as a copy of the external number field only when
                    // no field of that name is stored yet. An existing one is reused below.
                    if (fieldOrLInternal != null && !documentContainer.FieldCollection.ContainsKey(fieldOrLInternal.Name))
                    {
                        // create field
                        var clonedField = documentField.Copy();
                        clonedField.FieldId = fieldOrLInternal.Id;
                        clonedField.FieldName = fieldOrLInternal.Name;
                        clonedField.InternalNameOfField = fieldOrLInternal.InternalName;
                        documentContainer.FieldCollection.Add(clonedField.FieldName, clonedField);
                    }

                    // The key is the external number's internal value as a string. A null value
                    // gives an empty key, and that skips both lookups below.
                    var keyStr = documentField.InternalValue?.ToString() ?? "";
                    if (fieldOrLInternal != null && documentContainer.FieldCollection.ContainsKey(fieldOrLInternal.Name) && !String.IsNullOrEmpty(keyStr))
                    {
                        var loField = documentContainer.FieldCollection[fieldOrLInternal.Name];

                        var valueListService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IValueListService>();
                        // Uses the first value list of the organization field and passes client -1
                        // to the key lookup.
                        var cache = valueListService.CreateDatabaseSearchCache(fieldOrLInternal.ValueLists[0], false);
                        // A found row replaces the organization field's value. When no row is
                        // found, the copied field keeps the external number's text and value.
                        ValueRow val = cache.GetEntryByKey(keyStr, -1);
                        if (val != null)
                        {
                            loField.Set(val);
                            documentContainer.AddOrReplaceDocumentField(loField);
                        }
                    }

                    // Sets the header client when a client with this external number exists.
                    // Fields imported later copy this ClientId.
                    if (!String.IsNullOrWhiteSpace(keyStr))
                    {
                        var clientService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Addresses.Clients.IClientService>();
                        Client client = clientService.GetByExternalNumber(keyStr);
                        if (client != null) documentContainer.Header.ClientId = client.Id;
                    }
                }
            }
            // Also runs on the copy path: it is checked for every field, including one that just
            // took the external number branch, though only one internal name can match.
            if (documentField.InternalNameOfField == "CompanyOrganizationvalreZa3")
            {
                // synchronize ReceiverOrganizationvalreZa3 to ReceiverExternalNumber
                if (documentField.InternalValue is ValueRow valRow)
                {
                    // Unlike the other direction, this lookup is by internal name.
                    var fieldExt = fieldService.TryGetFieldByInternalName("ExternalClientNumber");
                    if (fieldExt != null)
                    {
                        var clonedField = documentField.Copy();
                        clonedField.FieldId = fieldExt.Id;
                        clonedField.FieldName = fieldExt.Name;
                        clonedField.InternalNameOfField = fieldExt.InternalName;
                        // The copy takes the row key as its value, so the external number field
                        // mirrors the selected organization.
                        clonedField.Set(valRow.Key);
                        // Replaces any external number field already in the container.
                        documentContainer.AddOrReplaceDocumentField(clonedField);
                    }
                }
                else
                {
                    // An organization field whose value is not a ValueRow is left unchanged apart
                    // from this warning.
                    _log.Warn("ReceiverOrganizationvalreZa3 is not a ValueRow");
                }
            }

        }
    }
}

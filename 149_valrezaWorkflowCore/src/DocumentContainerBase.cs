/*
 * Holds one captured document: a header, stored files, a name-keyed property bag, recognized
 * fields with per-page field lists, and line-item tables, and forwards field and table changes
 * through its own ValueChanged, ValidityChanged and RegionChanged events. Most typed properties
 * are thin views over PropertyCollection, and Barcode, ExternalArchiveKey, DocumentInputType and
 * DocumentExportSource also write a field of the same internal name through
 * GetOrCreateDocumentField. Field reads go through GetResultByInternalName, which falls back to
 * GetResultByFieldName; AddResult puts a field into FieldCollection and its page list and hooks
 * its change event. SetProperties and GetListRequestedProperties move properties in and out as
 * parallel name and value lists, routing a few names to Header instead.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.AF.Common.Converter;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Exceptions;
using valreza.Workflow.Core.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.IO;

namespace valreza.Workflow.Core
{
    /// <summary>
    /// Serializable, but the three container events and the booking-table caches are marked
    /// NonSerialized, so after a round trip the events have no subscribers and BookingTable is
    /// resolved again from LineItemData on first read.
    /// </summary>
    [Serializable]
    public abstract class DocumentContainerBase : IRecognitionContainer
    {
        /// <summary>
        /// One logger shared by all instances; lookups that find duplicates or fail log here
        /// instead of throwing.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentContainerBase));

        #region Document Header

        /// <summary>
        /// Holds DocumentId, StorageLocation, AssignedProfileName, AssignedProfileId and ClientId;
        /// SetProperties writes those five names here rather than into PropertyCollection, and
        /// GetListRequestedProperties reads them back out only when forCreation is true.
        /// </summary>
        public DocumentHeader Header { get; set; }

        [Obsolete("Bitte DocumentFiles verwenden - Achtung Serialisiert")]
        public byte[] DocumentFile { get; set; }

        /// <summary>
        /// Backing list for DocumentFiles; the public setter can put null here, which the getter
        /// then replaces.
        /// </summary>
        private IList<DocumentContainerFile> _documentFiles = new List<DocumentContainerFile>();

        public IList<DocumentContainerFile> DocumentFiles
        {
            // A null backing list is replaced by a new empty list on read, so callers of this
            // getter never see null; for example after DocumentFiles = null the next read stores
            // and returns a fresh empty list.
            get { return _documentFiles ?? (_documentFiles = new List<DocumentContainerFile>()); }
            // The assigned list is used as is, so the caller and this container share the same
            // list instance afterwards.
            set { _documentFiles = value; }
        }

        [Obsolete]
        public byte[] OriginalInputFile { get; set; }

        [Obsolete]
        public byte[] AlternativeDocumentFile { get; set; }

        [Obsolete]
        public List<string> PdfDocumentProperties { get; set; }

        /// <summary>
        /// Created on first read with room for 20 entries, so this base getter never returns null;
        /// the null checks in the typed properties below only matter if an override returns null.
        /// </summary>
        public virtual Dictionary<string, DocumentProperty> PropertyCollection
        {
            get { return _propertyCollection ?? (_propertyCollection = new Dictionary<string, DocumentProperty>(20)); }
        }

        private Dictionary<string, DocumentProperty> _propertyCollection;

        /// <summary>
        /// A missing name yields string.Empty, not null, so callers cannot tell a missing property
        /// from one holding an empty string; a stored property whose Value is null returns null.
        /// </summary>
        public virtual object getProperty(string propNameIn)
        {
            if (PropertyCollection == null) return string.Empty;
            else if (PropertyCollection.ContainsKey(propNameIn))
            {
                return PropertyCollection[propNameIn].Value;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Adds a new DocumentProperty for an unknown name, otherwise changes only the Value of the
        /// existing one and keeps that object and its other settings, whereas the typed setters
        /// further down replace the whole DocumentProperty.
        /// </summary>
        public virtual void setProperty(string propNameIn, object newPropValIn)
        {
            if (!PropertyCollection.ContainsKey(propNameIn))
            {
                PropertyCollection.Add(propNameIn, new DocumentProperty { Name = propNameIn, Value = newPropValIn });
            }
            else PropertyCollection[propNameIn].Value = newPropValIn;
        }

        /// <summary>
        /// Takes parallel lists where index i of the names pairs with index i of the values; a null
        /// list, an empty list or a length mismatch makes the call return without applying
        /// anything. For example names ["id", "Foo"] with values [a Guid string, 5] set
        /// Header.DocumentId and store Foo = 5 in PropertyCollection.
        /// </summary>
        public virtual void SetProperties(List<string> propNamesIn, List<object> propValuesIn)
        {
            if (propNamesIn == null || propValuesIn == null || propNamesIn.Count == 0 || propValuesIn.Count == 0) return;
            if (propNamesIn.Count != propValuesIn.Count) return;

            for (int i = 0; i < propNamesIn.Count; i++)
            {
                string propName = propNamesIn[i];
                object propValue = propValuesIn[i];

                // The five header names are compared case-insensitively. Id must be text a Guid
                // can parse and AssignedProfileId must be a boxed int, since it is cast rather
                // than parsed; a bad value throws here and the pairs before it stay applied.
                if (String.Compare(propName, "Id", StringComparison.OrdinalIgnoreCase) == 0) 
                    Header.DocumentId = new Guid(propValue.ToString());
                else if (String.Compare(propName, "StorageLocation", StringComparison.OrdinalIgnoreCase) == 0)
                    Header.StorageLocation = propValue.ToString();
                else if (String.Compare(propName, "AssignedProfileName", StringComparison.OrdinalIgnoreCase) == 0) 
                    Header.AssignedProfileName = propValue.ToString();
                else if (String.Compare(propName, "AssignedProfileId", StringComparison.OrdinalIgnoreCase) == 0)
                    Header.AssignedProfileId = (int)propValue;
                else if (String.Compare(propName, "ClientId", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // ClientId accepts any value whose ToString is an integer, such as 12 or "12";
                    // blank text leaves Header.ClientId unchanged and non-numeric text makes
                    // int.Parse throw.
                    string cliId = propValue.ToString();
                    if (!string.IsNullOrWhiteSpace(cliId))
                    {
                        Header.ClientId = int.Parse(cliId);
                    }
                }
                else setProperty(propName, propValue);
            }
        }

        /// <summary>
        /// Builds parallel name and value lists in a fixed order: every PropertyCollection entry,
        /// then organization-level fields not yet listed, then PersonalAccount, then with
        /// forCreation the header values. Id, StorageLocation and AssignedProfileName are appended
        /// without a Contains check, so a property of the same name already listed appears twice;
        /// ClientId is checked. Returns the final count of names.
        /// </summary>
        public virtual int GetListRequestedProperties(out List<string> namesOut, out List<object> valuesOut, bool forCreation = true)
        {
            // Sized to the property count only as a starting capacity; the lists grow past it as
            // field-derived and header entries are added.
            namesOut = new List<string>(PropertyCollection.Count);
            valuesOut = new List<object>(PropertyCollection.Count);

            foreach (KeyValuePair<string, DocumentProperty> docProp in PropertyCollection)
            {
                // The listed name is DocumentProperty.Name, not the dictionary key; both match
                // when the entry came from setProperty or the typed setters, which build the
                // property with the same name as the key.
                namesOut.Add(docProp.Value.Name);
                valuesOut.Add(docProp.Value.Value);
            }

            // Strukturierung nach Orgebenen = InternalNames, geht jetzt auch auf Text und Value
            var orgNames = InternalNameFieldMapper.GetCompanyOrganizationvalreZaFieldNames();
            // A name already supplied by PropertyCollection is skipped, so a stored property wins
            // over the field of the same internal name.
            foreach (string orgInternalName in orgNames)
            {
                if (!namesOut.Contains(orgInternalName))
                {
                    // Goes through the internal-name lookup, which falls back to the field-name
                    // lookup when no field carries this internal name.
                    DocumentField orgField = GetFieldByInternalName(orgInternalName);

                    if (orgField != null)
                    {
                        namesOut.Add(orgInternalName);
                        // The value is the row key only when InternalValue is an IValueRow;
                        // otherwise null is added, yet the name is still listed.
                        string key1 = (orgField?.InternalValue as IValueRow)?.Key; // 2382, 16, etc
                        valuesOut.Add(key1);

                        // The Text companion is only added alongside its base name; if
                        // PropertyCollection held "XText" but not "X", the field's key is appended
                        // here but its display value is not.
                        if (!namesOut.Contains(orgInternalName + "Text"))
                        {
                            namesOut.Add(orgInternalName + "Text");
                            string textValue = (orgField.InternalValue as IValueRow)?.DisplayValue;
                            valuesOut.Add(textValue);
                        }
                    }
                }
            }

            #region 19.05.2020 PersonalAccount
            // Same pattern as the organization levels: the row key under PersonalAccount and its
            // display value under PersonalAccountText, both skipped when already present.
            if (!namesOut.Contains("PersonalAccount"))
            {
                var personalAccountField = GetFieldByInternalName("PersonalAccount");
                if (personalAccountField != null)
                {
                    namesOut.Add("PersonalAccount");
                    string keyVal = (personalAccountField?.InternalValue as IValueRow)?.Key; // 9097, etc - Tandemnummer
                    valuesOut.Add(keyVal);

                    if (!namesOut.Contains("PersonalAccount" + "Text"))
                    {
                        namesOut.Add("PersonalAccount" + "Text");
                        keyVal = (personalAccountField?.InternalValue as IValueRow)?.DisplayValue;
                        valuesOut.Add(keyVal);
                    }
                }
            }
            #endregion

            // With forCreation false only stored properties and field-derived values are returned,
            // and Header contributes nothing.
            if (forCreation)
            {
                namesOut.Add("Id");
                // Formatted with the default Guid format, as 32 hex digits in groups separated by
                // hyphens; SetProperties parses the same text back through new Guid.
                valuesOut.Add(Header.DocumentId.ToString());

                namesOut.Add("StorageLocation");
                valuesOut.Add(Header.StorageLocation);

                namesOut.Add("AssignedProfileName");
                valuesOut.Add(Header.AssignedProfileName);

                // A ClientId of 0 or below is left out; when present it is added as a boxed int,
                // whereas Id is added as a string.
                if (Header.ClientId > 0)
                {
                    if (!namesOut.Contains("ClientId"))
                    {
                        namesOut.Add("ClientId");
                        valuesOut.Add(Header.ClientId);
                    }
                }
            }

            return namesOut.Count;
        }

        /// <summary>
        /// 5.1.1.8 Platt Diese Liste MUSS mit PropNamen gefüllt werden, die wir auch unterstützen wollen.
        /// </summary>
        /// <param name="namesOut"></param>
        /// <returns></returns>
        public virtual int GetListRequestedProperties(out List<string> namesOut)
        {
            // Returns names only, with no values; every PropertyCollection key name is listed
            // first and the fixed list below is appended unconditionally, so a name such as
            // Barcode that the Barcode setter also stores appears twice.
            namesOut = new List<string>(PropertyCollection.Count);

            foreach (KeyValuePair<string, DocumentProperty> docProp in PropertyCollection)
            {
                namesOut.Add(docProp.Value.Name);
            }

            // Names of header values, user and timing properties that are expected to be available
            // whether or not they are currently stored.
            namesOut.Add("Id");
            namesOut.Add("StorageLocation");
            namesOut.Add("AssignedProfileName");
            namesOut.Add("ClientId");
            namesOut.Add("CompletionUser");
            namesOut.Add("AssignedUser");
            namesOut.Add("Barcode");
            namesOut.Add("LicCounted");
            namesOut.Add("CompletionTimeInSeconds");
            namesOut.Add("CheckTimeInSeconds");
            namesOut.Add("DocumentIssue"); // 27.04.2021 Wird bspw von Intelligenter Eskalation untersucht

            // Organization levels 2 to 7, each with its Text companion, listed statically here,
            // while the value overload takes the level names from InternalNameFieldMapper.
            namesOut.Add("CompanyOrganizationvalreZa2");
            namesOut.Add("CompanyOrganizationvalreZa2Text");
            namesOut.Add("CompanyOrganizationvalreZa3");
            namesOut.Add("CompanyOrganizationvalreZa3Text");
            namesOut.Add("CompanyOrganizationvalreZa4");
            namesOut.Add("CompanyOrganizationvalreZa4Text");
            namesOut.Add("CompanyOrganizationvalreZa5");
            namesOut.Add("CompanyOrganizationvalreZa5Text");
            namesOut.Add("CompanyOrganizationvalreZa6");
            namesOut.Add("CompanyOrganizationvalreZa6Text");
            namesOut.Add("CompanyOrganizationvalreZa7");
            namesOut.Add("CompanyOrganizationvalreZa7Text");

            namesOut.Add("ImportBatchNumber");
            namesOut.Add("PageNumber");
            namesOut.Add("SupplierId"); // 24.02.2021 - Temporäre Property auf FieldValue basierend

            // The count includes duplicated names.
            if (namesOut != null) return namesOut.Count;
            else return 0;
        }

        #endregion Document Header

        #region DocumentContent & Field Results

        /// <summary>
        /// Maps a page number to that page's fields grouped by field name; filled by AddResult and
        /// WriteFieldAndTableDataToPage and read by GetPossibleDoctypeIds.
        /// </summary>
        [Obsolete]
        public virtual Dictionary<int, DocumentPage> PageCollection { get; set; }

        /// <summary>
        /// Keyed by field name, normally equal to the field's own FieldName; the public setter can
        /// put null here, which AddResult replaces and most lookups treat as no fields.
        /// </summary>
        public virtual Dictionary<string, DocumentField> FieldCollection { get; set; }

        /// <summary>
        /// Named binary data; this class only creates and clears it.
        /// </summary>
        public virtual Dictionary<string, byte[]> ExtendedData { get; set; }

        /// <summary>
        /// Tables keyed by an int; AddResult keys by the table's Id while AddFinalTable keys by
        /// TableId. A null value is replaced by a new dictionary on read.
        /// </summary>
        public virtual Dictionary<int, LineItemDataTable> LineItemData
        {
            get { return _lineItemData ?? (_lineItemData = new Dictionary<int, LineItemDataTable>(5)); }
            set { _lineItemData = value; }
        }

        private Dictionary<int, LineItemDataTable> _lineItemData;

        #endregion DocumentContent & Field Results

        #region Constructor & Initializers

        protected string DOC_MAGICSTRING = GLOBAL_CONSTANTS.MAGICSTRING_STD_DOC;

        /// <summary>
        /// Creates the collections with starting capacities, a fresh header and then runs the
        /// virtual InitalizePropertyCollection; because that call happens inside this constructor,
        /// an override runs before the derived class's constructor body and cannot rely on fields
        /// that body sets.
        /// </summary>
        protected DocumentContainerBase()
        {
            PageCollection = new Dictionary<int, DocumentPage>(20);
            FieldCollection = new Dictionary<string, DocumentField>(50);
            ExtendedData = new Dictionary<string, byte[]>(10);

            this.Header = new DocumentHeader();

            InitalizePropertyCollection();
        }

        /// <summary>
        /// Hook for derived classes to seed PropertyCollection; the base version does nothing.
        /// </summary>
        public virtual void InitalizePropertyCollection()
        {
            // Empty to keep backwards compatibility
        }

        /// <summary>
        /// Empties header, files, properties, pages, fields, tables and extended data and drops
        /// subscribers. Because the collections are emptied before ClearEvents runs, ClearEvents
        /// here only nulls the container's three events; fields and tables removed above are not
        /// visited.
        /// </summary>
        public virtual void Clear()
        {
            Header.Clear();
            DocumentFiles.Clear();

            AlternativeDocumentFile = null;

            PropertyCollection.Clear();
            PageCollection.Clear();
            FieldCollection.Clear();
            LineItemData.Clear();
            ExtendedData.Clear();

            ValueChanged = null;
            ClearEvents();
        }

        #endregion Constructor & Initializers

        /// <summary>
        /// Identifies the container by its DocumentId in logs, e.g. "Doc:&lt;guid&gt;." with a
        /// trailing period.
        /// </summary>
        public override string ToString()
        {
            return $"Doc:{Header.DocumentId.ToString()}.";
        }

        #region Document Methods

        #region Document File Handling

        /// <summary>
        /// Prefers the doctype field's InternalValue when it is a boxed int, otherwise the field's
        /// DoctypeId when positive, otherwise -1. For example InternalValue 7 gives 7, while
        /// InternalValue "7" as text is not an int and falls through to DoctypeId. Exceptions are
        /// logged and give -1.
        /// </summary>
        public int GetDoctypeId()
        {
            int doctypeId = -1;
            try
            {
                var doctypeField = GetDoctypeField();
                if (doctypeField != null && doctypeField.InternalValue is int value)
                {
                    doctypeId = value;
                }
                else if (doctypeField != null && doctypeField.DoctypeId > 0)
                {
                    doctypeId = doctypeField.DoctypeId;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return doctypeId;
        }

        /// <summary>
        /// Collects one entry for each field on any page with a positive DoctypeId, in dictionary
        /// enumeration order and with repeats kept; if an exception stops the walk, the ids
        /// gathered so far are returned after logging.
        /// </summary>
        public IList<int> GetPossibleDoctypeIds()
        {
            List<int> doctypeIds = new List<int>();

            try
            {
                foreach (DocumentPage docPage in PageCollection.Values)
                {
                    foreach (List<DocumentField> fieldList in docPage.FieldCollection.Values)
                    {
                        foreach (DocumentField docField in fieldList)
                        {
                            if (docField.DoctypeId > 0)
                            {
                                doctypeIds.Add(docField.DoctypeId);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return doctypeIds;
        }

        /// <summary>
        /// First looks for the field keyed "Dokumenttyp" in FieldCollection, then for internal name
        /// "Doctype", which itself falls back to a field named "Doctype"; null when none exists.
        /// </summary>
        public DocumentField GetDoctypeField()
        {
            const string PROP_DOCTYPE_NAME = "Dokumenttyp";
            DocumentField doctypeResult = null;
            if (FieldCollection != null && FieldCollection.ContainsKey(PROP_DOCTYPE_NAME))
            {
                doctypeResult = FieldCollection[PROP_DOCTYPE_NAME];
            }

            // Neue Variante mit InternalName des Doctype versuchen
            if (doctypeResult == null)
            {
                doctypeResult = GetResultByInternalName("Doctype");
            }

            return doctypeResult;
        }

        [Obsolete]
        public DocumentContainerFile GetFirstDocumentFile()
        {
            // First file in list order, or null when there are none.
            return DocumentFiles?.FirstOrDefault();
        }

        /// <summary>
        /// Matches the file name case-insensitively but does not strip a directory, so "a.pdf"
        /// matches while "C:\in\a.pdf" does not; no match throws DocumentFileNotFoundException.
        /// </summary>
        public DocumentContainerFile GetDocumentFile(string fileName)
        {
            var containerFile = TryGetDocumentFile(fileName);
            if (containerFile == null)
            {
                throw new DocumentFileNotFoundException(fileName);
            }
            return containerFile;
        }

        /// <summary>
        /// Returns the Record with the oldest Id that matches the rowId e.g. the InitialRecord of the Exchange
        /// </summary>
        private DocumentContainerFile TryGetDocumentFile(Guid rowId)
        {
            // Null when no file has this RowId; with several matches it logs all of them and still
            // returns the one with the lowest Id.
            var results = DocumentFiles.Where(fileInfo => fileInfo.RowId.Equals(rowId)).ToArray();
            if (results.Length > 1)
            {
                var allresults = string.Join(",", results.Select(x => x.FullDetails));
                _log.ErrorFormatOrConsole($"More than one Result for rowId={rowId}: {allresults}");
            }

            var containerFile = results
                  .OrderBy(x => x.Id)
                  .FirstOrDefault();

            return containerFile;
        }

        private DocumentContainerFile TryGetDocumentFile(string fileName)
        {
            // Same selection as the RowId overload, but by case-insensitive file name: duplicates
            // are logged and the lowest Id wins.
            var results = DocumentFiles.Where(fileInfo => fileInfo.FileName.Equals(fileName, StringComparison.OrdinalIgnoreCase)).ToArray();
            if (results.Length > 1)
            {
                var allresults = string.Join(",", results.Select(x => x.FullDetails));
                _log.ErrorFormatOrConsole($"More than one Result for FileName={fileName}: {allresults}");
            }

            var containerFile = results
                .OrderBy(x => x.Id)
                .FirstOrDefault();
            return containerFile;
        }

        /// <summary>
        /// Only updates an existing record; unlike GetOrCreateDocumentFile, an unknown name throws
        /// DocumentFileNotFoundException and nothing is added.
        /// </summary>
        public void SetFileContent(string fileName, byte[] fileContent)
        {
            var containerFile = GetDocumentFile(fileName);

            containerFile.FileContent = fileContent;
        }

        /// <summary>
        /// Returns the first Record with the given File name or creates a new one - FileContent is NOT set
        /// </summary>
        public DocumentContainerFile GetOrCreateDocumentFile(string fileName)
        {
            // Strips any directory first, so "C:\in\a.pdf" and "a.pdf" resolve to the same record
            // and a new record is stored under the bare name.
            fileName = Path.GetFileName(fileName);

            var containerFile = TryGetDocumentFile(fileName);
            if (containerFile == null)
            {
                containerFile = new DocumentContainerFile(fileName);
                DocumentFiles.Add(containerFile);
            }

            return containerFile;
        }

        /// <summary>
        /// Returns the first Record with the given File name or creates a new one and then sets its FileContent
        /// </summary>
        public DocumentContainerFile GetOrCreateDocumentFile(string fileName, byte[] fileContent)
        {
            // Overwrites FileContent even when the record already existed.
            var containerFile = GetOrCreateDocumentFile(fileName);
            containerFile.FileContent = fileContent;

            return containerFile;
        }

        /// <summary>
        /// A Record with the given rowId already exists (e.g.from RowInputAll) and we create e.g. a DocumentContainerFile in workflow
        /// </summary>
        public DocumentContainerFile GetOrCreateDocumentContainerFile(Guid rowId, string fullFileName)
        {
            // Returns null without adding anything when the path is not an existing file;
            // otherwise it matches by RowId rather than name, names a new record after the file,
            // and reads the whole file into FileContent on every call, replacing earlier content.
            // Read errors propagate to the caller.
            if (!File.Exists(fullFileName))
            {
                return null;
            }
            FileInfo fi = new FileInfo(fullFileName);

            var containerFile = TryGetDocumentFile(rowId);
            if (containerFile == null)
            {
                containerFile = new DocumentContainerFile(fi.Name, rowId);
                DocumentFiles.Add(containerFile);
            }

            containerFile.FileContent = File.ReadAllBytes(fullFileName);

            return containerFile;
        }

        /// <summary>
        /// Does Not try to find or update an existing file - it is created every time
        /// </summary>
        public DocumentContainerFile CreateDocumentFile(string fileName, byte[] fileContent, string originHint = "", Guid parentRowId = default(Guid))
        {
            // Always appends, so two calls with the same name produce two records; later name
            // lookups then log the duplicate and pick the lowest Id. The default parentRowId is
            // Guid.Empty.
            var containerFile = new DocumentContainerFile(fileName, fileContent);
            containerFile.OriginHint = originHint;
            containerFile.ParentRowId = parentRowId;

            DocumentFiles.Add(containerFile);

            return containerFile;
        }

        #endregion Document File Handling

        #region Field Result Methods

        /// <summary>
        /// Stores documentField under fieldName, hooks its change event and registers it on its
        /// page. When the key exists it is overwritten; otherwise, for a field with a specific
        /// internal name (not blank and not "Custom"), entries under other keys with that internal
        /// name are removed first, so at most one such field remains. Because these are else
        /// branches, an existing key skips that removal.
        /// </summary>
        public DocumentField AddResult(string fieldName, DocumentField documentField)
        {
            if (string.IsNullOrWhiteSpace(fieldName)) throw new ArgumentNullException(nameof(fieldName));
            if (documentField == null) throw new ArgumentNullException(nameof(documentField));
            if (string.IsNullOrWhiteSpace(documentField.FieldName)) throw new ArgumentNullException("documentField.FieldName");
            // A differing FieldName only breaks into an attached debugger once; the field is still
            // stored under fieldName.
            if (documentField.FieldName != fieldName)
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("FieldName weicht ab! Bug !?");
            }

            // A null collection is replaced with a new empty dictionary, and the collision checks
            // are skipped since there is nothing to collide with.
            if (FieldCollection == null)
            {
                FieldCollection = new Dictionary<string, DocumentField>();
            }
            else if (FieldCollection.ContainsKey(fieldName))
            {
                // Logs only when the old text is non-blank and differs; replacing an empty field
                // or storing identical text is silent.
                string text = FieldCollection[fieldName].Text;
                if (!string.IsNullOrWhiteSpace(text) && text != documentField.Text)
                {
                    _log.Debug($"Achtung alter Wert '{text}' für {fieldName} wird durch '{documentField.Text}' überschrieben!");
                    // Ja, das kann passieren, z.B. ist die Barcode FieldCollection erst: "1234567890" und beim Aufsplitten der Datei wird später: "123-45678901-23" per AddResult hinzugefügt
                }
            }
            else if (!string.IsNullOrWhiteSpace(documentField.InternalNameOfField) && documentField.InternalNameOfField != "Custom")
            {
                // Eindeutiger Field via Internal Name - max 1x in FieldCollection
                if (FieldCollection.Values.Any(x => x.InternalNameOfField == documentField.InternalNameOfField))
                {
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Achtung alter Wert mit anderem Feldnamen (Key) vorhanden!");
                    // Copied to an array first because removing from a Dictionary while
                    // enumerating it throws InvalidOperationException.
                    var matchingAlreadyConnected = FieldCollection.Where(x => x.Value.InternalNameOfField == documentField.InternalNameOfField).ToArray();
                    foreach (var alreadyConnected in matchingAlreadyConnected)
                    {
                        _log.Error($"Achtung alter Wert mit dem Key '{alreadyConnected.Key}': '{alreadyConnected.Value.Text}' wird durch '{documentField.FieldName}': '{documentField.Text}' überschrieben!");
                        FieldCollection.Remove(alreadyConnected.Key); // Bisher nicht anders möglich
                    }
                }
            }

            // The indexer adds or replaces, so this line never fails on an existing key.
            FieldCollection[fieldName] = documentField;

            // Event-Handler hinterstellen für Änderungen
            documentField.InternalValueChanged -= DocumentField_ValueChanged;
            // Removing before adding keeps a single subscription from this container when the same
            // field is added again; the handler forwards the field's change to
            // OnDocumentContainerChanged.
            documentField.InternalValueChanged += DocumentField_ValueChanged;

            // Page
            if (PageCollection == null)
            {
                PageCollection = new Dictionary<int, DocumentPage>();
            }

            // The page entry is created on demand for whatever page number the field reports. A
            // field replaced in FieldCollection is not taken out of its page list, so page lists
            // can still hold earlier fields of the same name.
            var pageNumber = documentField.Page;
            if (!PageCollection.ContainsKey(pageNumber))
            {
                PageCollection[pageNumber] = new DocumentPage(pageNumber);
            }

            var page = PageCollection[pageNumber];

            if (page.FieldCollection == null)
            {
                page.FieldCollection = new Dictionary<string, List<DocumentField>>();
            }

            if (!page.FieldCollection.ContainsKey(fieldName))
            {
                page.FieldCollection.Add(fieldName, new List<DocumentField>());
            }

            var list = page.FieldCollection[fieldName];
            // The Contains check keeps the same instance from being listed twice; different
            // instances with the same field name accumulate in the list.
            if (!list.Contains(documentField))
            {
                list.Add(documentField);
            }

            return documentField;
        }

        /// <summary>
        /// Goes through the same lookup and creation path with internal name "Doctype".
        /// </summary>
        public DocumentField GetOrCreateDoctypeField()
        {
            return GetOrCreateDocumentField(internalOrFieldName: "Doctype");
        }

        /// <summary>
        /// Same as GetResult / GetResultByInternalName but create the empty DocumentField (MUST be assigned in an AddResult) in case it does not exist
        /// Should not return null
        /// </summary>
        /// <param name="internalOrFieldName">Eindeutiger Schlüssel</param>
        public DocumentField GetOrCreateDocumentField(string internalOrFieldName, string fieldName = null, int fieldId = -1) // Achtung - Verwirrt aber geht aus neuer Config hervor
        {
            // Looks up by internal name, then by field name, and only then creates a field. A
            // created field is stored directly in FieldCollection under its FieldName, not through
            // AddResult, so it gets no page entry and no change-event hook from this container.
            if (string.IsNullOrWhiteSpace(internalOrFieldName)) throw new ArgumentNullException(nameof(internalOrFieldName));

            DocumentField docField = GetFieldByInternalName(internalOrFieldName);
            if (docField == null)
            {
                // Fallback auf Alt-Variante - NUR für sehr alte Platt-Referenzen
                // 23.04.2020 - Nur noch ein Sonderfall vorhanden
                docField = GetResultByFieldName(internalOrFieldName);

                if (docField == null)
                {
                    //Sollte nicht sein aber kann sein!
                    bool isSpecialInternalNameField =
                        internalOrFieldName == "Barcode"
                        || internalOrFieldName == "ExternalArchiveKey"
                        || internalOrFieldName == "DocumentExportSource";

                    // Without a fieldName the internal name is used as the key and FieldName; the
                    // special names Barcode, ExternalArchiveKey and DocumentExportSource create
                    // fields this way routinely, so they are exempt from the warnings.
                    if (string.IsNullOrWhiteSpace(fieldName))
                    {
                        if (!isSpecialInternalNameField)
                        {
                            // Sonderfälle wo ein Int-Field verwendet wird, interner Espi-Prozess und wir prüfen ob schon Exists und wollen den nicht überschreiben (Barcode)
                            _log.Warn($"Create DocumentField {internalOrFieldName} without FieldName");
                        }
                        fieldName = internalOrFieldName;
                    }
                    // A missing FieldId (0 or below, default -1) is stored as given; only the
                    // warning depends on the special names.
                    if (fieldId <= 0)
                    {
                        if (!isSpecialInternalNameField)
                        {
                            // Sonderfälle wo ein Int-Field verwendet wird, interner Espi-Prozess und wir prüfen ob schon Exists und wollen den nicht überschreiben (Barcode)
                            _log.Warn($"Create DocumentField {internalOrFieldName} with FieldId: {fieldId}");
                        }
                    }

                    // Einmalig für den internen Gebrauch wenn abwärtskompatibel nicht in Config hinterlegt / CREATE NEW
                    docField = new DocumentField
                    {
                        FieldId = fieldId,
                        FieldName = fieldName, // Weil im Eskalationsverlauf bspw. PlattFormat-Referenz statt internem Key - FREMDZUGRIFF auf so einen Key aus DocField (Confiig) find't man via GetResultByInternalName oben nicht, aber via FieldName
                        InternalNameOfField = internalOrFieldName,
                    };

                    // Field hinzufügen wird durch die folgende Code hier erzeugt, kann auch fehlschlagen wenn generic intField auf nicht-int erstellt wird! => Log.Warn und ggf. Exception machen
                    FieldCollection[docField.FieldName] = docField;
                }
            }

            // Returns the found or created field; the created one is already in FieldCollection,
            // so a second call with the same name finds it.
            return docField;
        }

        #endregion Field Result Methods

        #region LineItemDataTables, Booking Tables

        #region 05.04.2019 - Compatibility fuer Bestehendes

        /// <summary>
        /// Cache filled by GetBookingTableBySelection for the LineItems choice; the backing field
        /// is not serialized, so it is empty after deserialization.
        /// </summary>
        [Obsolete("Use BookingTable")]
        public LineItemDataTable BookingTableFromLineItems
        {
            get { return _bookingTableFromLineItems; }
            set { _bookingTableFromLineItems = value; }
        }

        [NonSerialized]
        private LineItemDataTable _bookingTableFromLineItems = null;

        #endregion

        /// <summary>
        /// Wird beim MatchingCode aufgerufen und manche Dokumenttypen (Bspw. KULanz) überschreiben das DocumentTable welches zwischen zwei Maps (Bspw. Map_LineItems_Default and Map_ReceiptAddendum_Receipt) ausgewählt wird.
        /// Wir benötigen daher auch die bereits verarbeiteten Dokumenttabellen
        /// </summary>
        public LineItemDataTable BookingTable
        {
            // Resolved on first read from LineItemData by internal name "AccountingTable",
            // compared case-insensitively. A null result is not cached, so the lookup repeats on
            // each read until such a table exists; once found, the reference stays even if
            // LineItemData later changes.
            get
            {
                if (_bookingTable == null)
                {
                    _bookingTable = GetTableByInternalName("AccountingTable");
                }

                return _bookingTable;
            }
            // Assigning replaces the cache; a table set here that is not also in LineItemData is
            // lost on serialization because the field is NonSerialized.
            set { _bookingTable = value; }
        }

        [NonSerialized]
        private LineItemDataTable _bookingTable = null;

        [Obsolete("Use BookingTable")]
        public LineItemDataTable BookingTableFromAmounts
        {
            get { return _bookingTableFromAmounts; }
            set { _bookingTableFromAmounts = value; }
        }

        [NonSerialized]
        private LineItemDataTable _bookingTableFromAmounts = null;

        /// <summary>
        /// Works on the container passed in, not on this instance, and fills that container's cache
        /// on first use. LineItems picks the first table whose InternalName equals "Invoice Line
        /// Items" and Amounts picks "AccountingTable", both compared case-sensitively, unlike
        /// GetTableByInternalName; None and any other value give null, the latter with a warning.
        /// </summary>
        public LineItemDataTable GetBookingTableBySelection(DocumentContainer container)
        {
            LineItemDataTable bookingTable;

            switch (container.BookingTableToUse)
            {
                case BookingTableToUse.LineItems:
                    if (container.BookingTableFromLineItems == null)
                        container.BookingTableFromLineItems = container.LineItemData.Values.FirstOrDefault(x => x.InternalName == "Invoice Line Items");

                    bookingTable = container.BookingTableFromLineItems;
                    break;

                case BookingTableToUse.Amounts:
                    if (container.BookingTableFromAmounts == null)
                        container.BookingTableFromAmounts = container.LineItemData.Values.FirstOrDefault(x => x.InternalName == "AccountingTable");

                    bookingTable = container.BookingTableFromAmounts;
                    break;

                case BookingTableToUse.None:
                    bookingTable = null;
                    break;

                default:
                    _log.WarnFormat("BookingTableToUse: {0} is not supported!", container.BookingTableToUse);
                    bookingTable = null;
                    break;
            }

            return bookingTable;
        }

        /// <summary>
        /// Copies only the other container's fields, not its tables, into the given page of this
        /// container, creating the page if needed. Each key replaces the page's existing list with
        /// a one-item list holding the other container's field; FieldCollection of this container
        /// is left unchanged. A null other does nothing.
        /// </summary>
        public void WriteFieldAndTableDataToPage(DocumentContainer other, int page)
        {
            if (other != null)
            {
                if (!PageCollection.ContainsKey(page))
                {
                    PageCollection.Add(page, new DocumentPage() { Page = page });
                }

                var currentPage = PageCollection[page];

                if (currentPage.FieldCollection == null) currentPage.FieldCollection = new Dictionary<string, List<DocumentField>>();

                if (other.FieldCollection != null)
                {
                    foreach (var fieldCollection in other.FieldCollection)
                    {
                        if (currentPage.FieldCollection.ContainsKey(fieldCollection.Key))
                            currentPage.FieldCollection.Remove(fieldCollection.Key);

                        // The field instance is shared rather than copied, so setting Page here
                        // also changes the page that field reports inside the other container.
                        fieldCollection.Value.Page = page;
                        currentPage.FieldCollection.Add(fieldCollection.Key, new List<DocumentField>() { fieldCollection.Value });
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Field-name lookup first, internal-name lookup only when it yields null; a name that is
        /// both a key and another field's internal name resolves to the key.
        /// </summary>
        public DocumentField GetResult(string fieldNameOrInternalName)
        {
            var resultByFieldName = GetResultByFieldName(fieldNameOrInternalName);

            var result = resultByFieldName ?? GetResultByInternalName(fieldNameOrInternalName);

            return result;
        }

        /// <summary>
        /// DON'T use it anymore (Platt)! Alte Konfiguration / Alter Test im Sinne von Plattformat FieldName
        /// </summary>
        /// <param name="fieldName">Bspw. Absender</param>
        /// <returns></returns>
        [Obsolete("Am besten GetResultByInternalName verwenden")]
        public DocumentField GetResultByFieldName(string fieldName)
        {
            // A direct key hit is returned even if the stored field has a different FieldName,
            // with a warning. Otherwise every field is scanned with fields that have a value
            // first, so of two fields sharing a FieldName the filled one wins. Any exception, such
            // as from a null fieldName, gives null.
            if (FieldCollection != null)
            {
                try
                {
                    if (FieldCollection.TryGetValue(fieldName, out var docField)) // Zugriff direkt auf Name möglich
                    {
                        if (docField.FieldName != fieldName)
                        {
                            _log.WarnFormatOrConsole($"Feld {docField} wurde unter dem Feldnamen [{fieldName}] als Key in der FieldCollection hinterlegt aber hat einen anderen Feldnamen: '{docField.FieldName}'");
                        }

                        return docField;
                    }
                    else
                    {
                        //Alle durchgehen
                        foreach (var fieldResult in FieldCollection.OrderByDescending(x => x.Value.HasValue))
                        {
                            docField = fieldResult.Value;
                            if (docField.FieldName == fieldName) // FieldName stimmt überein => Platt-Format
                            {
                                _log.WarnFormatOrConsole($"Feld {docField} wurde nicht unter dem Feldnamen '{fieldName}' als Key in der FieldCollection hinterlegt sondern bei [{fieldResult.Key}]");
                                return docField;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Works on FieldCollection and matches FieldIds
        /// </summary>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        public DocumentField GetResult(int fieldId)
        {
            // First field in enumeration order whose FieldId equals fieldId; several fields
            // sharing an id yield whichever the dictionary enumerates first. Exceptions are logged
            // and give null.
            if (FieldCollection != null)
            {
                try
                {
                    foreach (var result in FieldCollection)
                    {
                        if (result.Value != null && result.Value.FieldId == fieldId)
                        {
                            return result.Value;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Keys the field by its own FieldName, so a blank FieldName makes the inner overload throw
        /// ArgumentNullException. The remove-then-add repeats what that overload already did and
        /// leaves one subscription.
        /// </summary>
        public void AddResult(DocumentField documentField)
        {
            if (documentField == null) throw new ArgumentNullException(nameof(documentField));

            AddResult(documentField.FieldName, documentField);

            documentField.InternalValueChanged -= DocumentField_ValueChanged;
            documentField.InternalValueChanged += DocumentField_ValueChanged;
        }

        /// <summary>
        /// Same as <see cref="AddResult(DocumentField)"/>: a field under the same name or internal name is replaced.
        /// </summary>
        public void AddOrReplaceDocumentField(DocumentField documentField)
        {
            AddResult(documentField);
        }

        /// <summary>
        /// The same under the given name, which may differ from the field's own name.
        /// </summary>
        public void AddOrReplaceDocumentField(DocumentField documentField, string fieldName)
        {
            AddResult(fieldName, documentField);
        }

        /// <summary>
        /// e.g. AccountingTable  or "Invoice Line Items"
        /// </summary>
        public LineItemDataTable GetTableByInternalName(string internalNameOfTable)
        {
            // Compared case-insensitively with the invariant culture; several matches are logged
            // by table name and the first in dictionary enumeration order is returned, or null
            // when none match.
            var matches = LineItemData.Values
                .Where(x => string.Equals(x.InternalName, internalNameOfTable, StringComparison.InvariantCultureIgnoreCase)).ToArray();
            if (matches.Length > 1)
            {
                _log.ErrorFormatOrConsole($"GetTableByInternalName({internalNameOfTable}) => " + string.Join(",", matches.Select(x => x.TableName)));
            }

            var result = matches.FirstOrDefault();
            return result;
        }

        /// <summary>
        /// True when the field holds "true" or "1"; a missing or empty field is false.
        /// </summary>
        public bool IsDocumentFieldTrue(string internalNameOfField)
        {
            // Trimmed text is parsed as a bool first and only otherwise compared to "1": " True "
            // gives true, "1" gives true, "0", "yes" or a missing field give false.
            var text = GetResultByInternalName(internalNameOfField)?.Text?.Trim();
            return bool.TryParse(text, out var value) ? value : text == "1";
        }

        /// <summary>
        /// e.g. PDF-Format 
        /// Uses the LineItemFormatConfiguration.ini
        /// </summary>
        public DocumentField GetResultByInternalName(string internalNameOfField)
        {
            // A blank name or a null collection returns null at once; otherwise fields are matched
            // by exact, case-sensitive InternalNameOfField.
            if (string.IsNullOrWhiteSpace(internalNameOfField) || FieldCollection == null)
            {
                return null;
            }

            var matches = FieldCollection.Where(x => x.Value.InternalNameOfField == internalNameOfField).ToArray();

            // With no match by internal name, the lookup falls back to the field-name lookup. Only
            // "ExternalClientNumber" gets a further fallback, to "CompanyOrganizationvalreZa3",
            // and only when the result is missing or empty.
            if (matches.Length == 0)
            {
                // 28.04.2020 - Abwärtskompatibilität auf FieldName-Basiertem Namen
                var result = GetResultByFieldName(internalNameOfField);
                // An empty field found by field name also triggers the fallback, so for
                // ExternalClientNumber an empty match is replaced by the level-3 organization
                // field, or by null when that does not exist either.
                if (result == null || result.IsEmpty)
                {
                    //19.05.2020 - ExternalClientNumber als Fallback wenn nichts anderes möglich ist 
                    if (internalNameOfField == "ExternalClientNumber")
                    {
                        result = GetResultByInternalName("CompanyOrganizationvalreZa3");
                    }
                }
                return result;
            }
            else if (matches.Length == 1)
            {
                // The common case: exactly one field carries the internal name.
                var result = matches[0].Value;
                return result;
            }
            else
            {
                // Ties are broken by filled before empty, then lowest page, then smallest
                // Region.Top; for two filled fields on pages 2 and 1, page 1 wins, and on the same
                // page the one higher up wins. The choice is logged as an error when
                // DebugTools.IsDeveloperPC() is true and as a warning otherwise.
                var result = matches.OrderByDescending(x => x.Value.HasValue)
                              .ThenBy(x => x.Value.Page)
                              .ThenBy(x => x.Value.Region.Top)
                              .FirstOrDefault()
                              .Value;
                var warnings = $"GetFieldByInternalName({internalNameOfField}) => More than one Result for InternalName: {string.Join(",", matches.Select(x => x.Key))} => Selected: {result}";
                if (DebugTools.IsDeveloperPC())
                {
                    _log.ErrorFormatOrConsole(warnings);
                }
                else
                {
                    _log.WarnFormatOrConsole(warnings);
                }

                return result;
            }

        }

        [Obsolete("Use public DocumentField GetResultByInternalName(string internalNameOfField)")]
        public DocumentField GetFieldByInternalName(string internalNameOfField)
        {
            // Same lookup under another name; kept so existing callers still compile.
            return GetResultByInternalName(internalNameOfField);
        }

        public T GetValueByInternalName<T>(string internalNameOfField)
        {
            // A missing field gives default(T), such as 0 for int or null for reference types,
            // without calling the parser.
            var field = GetResultByInternalName(internalNameOfField);
            if (field == null) return default(T);

            // InternalValue is handed to GenericParser for conversion to T.
            var parsedVal = GenericParser.InternalValueParser<T>(field.InternalValue);
            return parsedVal;
        }

        /// <summary>
        /// Adds or replaces the table under its Id and hooks only ValueChanged; validity and region
        /// changes of the table are forwarded only after InitializeEvents. A replaced table keeps
        /// its own subscription.
        /// </summary>
        public void AddResult(LineItemDataTable lineItemDataTable)
        {
            int tableId = lineItemDataTable.Id;

            if (!LineItemData.ContainsKey(tableId))
            {
                LineItemData.Add(tableId, lineItemDataTable);
            }
            else
            {
                LineItemData[tableId] = lineItemDataTable;
            }

            lineItemDataTable.ValueChanged -= LineItemDataTable_ValueChanged;
            lineItemDataTable.ValueChanged += LineItemDataTable_ValueChanged;
        }

        #region Events

        /// <summary>
        /// field: NonSerialized keeps the compiler-generated delegate field, and so the
        /// subscribers, out of serialization.
        /// </summary>
        [field: NonSerialized]
        public event DocumentContainerChangedEventHandler ValueChanged;

        [field: NonSerialized]
        public event DocumentContainerChangedEventHandler ValidityChanged;

        [field: NonSerialized]
        public event DocumentContainerChangedEventHandler RegionChanged;

        /// <summary>
        /// Suppressed entirely while DisableValueChanged is true; otherwise the changed item is
        /// passed on in the event args, with null for the parts that did not change.
        /// </summary>
        public void OnDocumentContainerChanged(DocumentField field = null, LineItemDataRow row = null,
            LineItemDataCell cell = null, LineItemDataTable table = null, LineItemDataRow deletedRow = null, object grid = null)
        {
            if (DisableValueChanged) return;

            if (ValueChanged != null)
            {
                ValueChanged(this, new DocumentContainerChangedEventArgs(field, row, cell, table, deletedRow, grid));
            }
        }

        /// <summary>
        /// Suppressed while DisableValidityChanged is true; the deleted-row and grid slots of the
        /// args are always null here.
        /// </summary>
        public void OnDocumentContainerValidityChanged(DocumentField field = null, LineItemDataRow row = null,
            LineItemDataCell cell = null, LineItemDataTable table = null)
        {
            if (DisableValidityChanged) return;

            if (ValidityChanged != null)
            {
                ValidityChanged(this, new DocumentContainerChangedEventArgs(field, row, cell, table, null, null));
            }
        }

        /// <summary>
        /// Has no disable switch, unlike the value and validity events.
        /// </summary>
        public void OnDocumentContainerRegionChanged(DocumentField field = null, LineItemDataRow row = null,
            LineItemDataCell cell = null, LineItemDataTable table = null)
        {
            if (RegionChanged != null)
            {
                RegionChanged(this, new DocumentContainerChangedEventArgs(field, row, cell, table, null, null));
            }
        }

        /// <summary>
        /// Hooks every field and table without removing handlers first, so call it once for a given
        /// set of objects; a field already added through AddResult gets a second handler on
        /// InternalValueChanged, and ValueChanged then fires twice for one change.
        /// </summary>
        public void InitializeEvents()
        {
            if (FieldCollection != null)
            {
                // Iterates a copy of the entries so the collection is not enumerated while
                // handlers are attached.
                foreach (var docField in FieldCollection.ToList())
                {
                    InitializeEventsForDocumentField(docField.Value);
                }
            }

            if (LineItemData != null)
            {
                foreach (var lineItemData in LineItemData)
                {
                    // Unlike AddResult for tables, this hooks validity and region changes as well
                    // as value changes.
                    lineItemData.Value.ValueChanged += LineItemDataTable_ValueChanged;
                    lineItemData.Value.ValidityChanged += LineItemDataTable_ValidityChanged;
                    lineItemData.Value.RegionChanged += LineItemDataTable_RegionChanged;
                }
            }
        }

        /// <summary>
        /// A field's region change is routed to ValueChanged, not RegionChanged, so only table
        /// region changes reach the container's RegionChanged event.
        /// </summary>
        public void InitializeEventsForDocumentField(DocumentField documentField)
        {
            documentField.InternalValueChanged += DocumentField_InternalValueChanged;
            documentField.RegionChanged += DocumentField_RegionChanged;
            documentField.ValidityChanged += DocumentField_ValidityChanged;
        }

        private void LineItemDataTable_RegionChanged(object sender, LineItemDataTableChangedEventArgs e)
        {
            // Forwards the row, cell and table from the table's args with no field.
            OnDocumentContainerRegionChanged(null, e.LineItemDataRow, e.LineItemDataCell, e.LineItemDataTable);
        }

        private void LineItemDataTable_ValidityChanged(object sender, LineItemDataTableChangedEventArgs e)
        {
            OnDocumentContainerValidityChanged(null, e.LineItemDataRow, e.LineItemDataCell, e.LineItemDataTable);
        }

        private void LineItemDataTable_ValueChanged(object sender, LineItemDataTableChangedEventArgs e)
        {
            // Also forwards the deleted row so subscribers can tell a removal from an edit.
            OnDocumentContainerChanged(null, e.LineItemDataRow, e.LineItemDataCell, e.LineItemDataTable, e.DeletedRow);
        }

        private void DocumentField_ValidityChanged(object sender, EventArgs e)
        {
            OnDocumentContainerValidityChanged(sender as DocumentField, null, null, null);
        }

        private void DocumentField_RegionChanged(object sender, EventArgs e)
        {
            // Region changes of a field surface as a value change of the container.
            OnDocumentContainerChanged(sender as DocumentField);
        }

        private void DocumentField_ValueChanged(object sender, EventArgs e)
        {
            // The handler AddResult attaches; its effect is the same as
            // DocumentField_InternalValueChanged, which InitializeEvents attaches.
            OnDocumentContainerChanged(sender as DocumentField);
        }

        private void DocumentField_InternalValueChanged(object sender, EventArgs e)
        {
            OnDocumentContainerChanged(sender as DocumentField);
        }

        /// <summary>
        /// When true, OnDocumentContainerChanged returns before raising, so value changes made in
        /// bulk do not reach subscribers; no change is replayed when it is set back.
        /// </summary>
        private bool _disableValueChanged;
        public bool DisableValueChanged { get => _disableValueChanged; set => _disableValueChanged = value; }
        /// <summary>
        /// Same switch for ValidityChanged only.
        /// </summary>
        public bool DisableValidityChanged { get; set; }

        /// <summary>
        /// Drops the container's own subscribers and asks every non-null table and field held now
        /// to clear its events, which also removes the handlers this container attached to them.
        /// </summary>
        public void ClearEvents()
        {
            ValueChanged = null;
            ValidityChanged = null;
            RegionChanged = null;
            if (LineItemData != null)
            {
                foreach (LineItemDataTable lineItemDataTable in LineItemData.Values)
                {
                    if (lineItemDataTable != null) lineItemDataTable.ClearEvents();
                }
            }

            if (FieldCollection != null)
            {
                foreach (DocumentField documentField in FieldCollection.Values)
                {
                    if (documentField != null) documentField.ClearEvents();
                }
            }
        }

        #endregion Events

        #endregion LineItemDataTables, Booking Tables

        #region Document Specific Header Properties

        #region Required properties

        #region StorageLocation

        /// <summary>
        /// Previously CT-ID, BASE-ID
        /// </summary>
        public string ArchiveId => Header.DocumentId.ToString() ?? "";

        #endregion StorageLocation

        #region Barcode

        /// <summary>
        /// Az.
        /// Also default Barcode
        /// </summary>
        public string Barcode
        {
            // Looks in order at the stored property, the Barcode field's text, then the first
            // file's name without extension, and writes the result back through the setter. For
            // example, with nothing stored and a first file "INV-1.pdf" the result is "INV-1",
            // stored as property and field. This getter can therefore create a Barcode property
            // and field, even with an empty value.
            get
            {
                string barcode = string.Empty;
                if (PropertyCollection != null && PropertyCollection.ContainsKey("Barcode"))
                {
                    barcode = PropertyCollection["Barcode"].Value != null ? PropertyCollection["Barcode"].Value.ToString() : "";
                }

                if (string.IsNullOrWhiteSpace(barcode))
                {
                    // Versuch nun aus Feldern zu ermitteln
                    barcode = this.GetTextOfFieldByInternalName("Barcode");
                    if (string.IsNullOrWhiteSpace(barcode))
                    {
                        var fileName = GetFirstDocumentFile()?.FileName;
                        barcode = string.IsNullOrWhiteSpace(fileName) ? string.Empty : Path.GetFileNameWithoutExtension(fileName);
                    }
                    this.Barcode = barcode;
                }

                return barcode;
            }
            set
            {
                // Replaces the property and sets the Barcode field, creating that field through
                // GetOrCreateDocumentField when it does not exist.
                PropertyCollection["Barcode"] = new DocumentProperty("Barcode", value);
                GetOrCreateDocumentField("Barcode").Set(value); //für Platt der schon aus CaptureThis gelesen wurde!
            }
        }

        /// <summary>
        /// ExternalArchiveKey ist der langfristig zu speichernde Wert, welcher eine gewisse Zeit lang prozesslokal noch Barcode heißt
        /// Dabei ist der ExternalArchiveKey erst NACH AutomappingToBooking gültig und kann sich auch aus mehreren Feldwerten zusammensetzen (bspw. als Struktur XXX-YYY-ZZZ ausgedrückt).
        /// </summary>
        public string ExternalArchiveKey
        {
            // Falls back to the ExternalArchiveKey field's text and writes the result back,
            // including an empty string, so reading creates the property and the field; there is
            // no file-name fallback as with Barcode.
            get
            {
                string externalArchiveKey = string.Empty;
                if (PropertyCollection != null && PropertyCollection.ContainsKey("ExternalArchiveKey"))
                {
                    externalArchiveKey = PropertyCollection["ExternalArchiveKey"].Value != null ? PropertyCollection["ExternalArchiveKey"].Value.ToString() : "";
                }

                if (string.IsNullOrWhiteSpace(externalArchiveKey))
                {
                    externalArchiveKey = this.GetTextOfFieldByInternalName("ExternalArchiveKey");
                    this.ExternalArchiveKey = externalArchiveKey ?? string.Empty;
                }

                return externalArchiveKey;
            }
            set
            {
                // A value equal to ArchiveId, the DocumentId as text, breaks into the debugger and
                // throws ArgumentException only when DebugTools.IsCurrentPc reports the
                // development PC; elsewhere the value is stored as usual.
                if (value == this.ArchiveId)
                {
                    var text = "Der ExternalArchiveKey wird zu 99,99999% nie mit der internen DocumentId übereinstimmen. Ggf. beides eine GUID aber ausgeschlossen das dies die gleiche ist.";
                    DebugCTTools.BreakIfOnDevelopmentPc(text);
                    if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.DevelopmentPc))
                    {
                        throw new ArgumentException(text);
                    }
                }

                PropertyCollection["ExternalArchiveKey"] = new DocumentProperty("ExternalArchiveKey", value);
                GetOrCreateDocumentField("ExternalArchiveKey").Set(value);
            }
        }

        #endregion Barcode

        #region CompletionUser / AssignedUser

        /// <summary>
        /// Missing or null reads as an empty string; the setter replaces the stored
        /// DocumentProperty.
        /// </summary>
        public virtual string CompletionUser
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("CompletionUser"))
                {
                    return PropertyCollection["CompletionUser"].Value != null ? PropertyCollection["CompletionUser"].Value.ToString() : "";
                }
                return string.Empty;
            }
            set { PropertyCollection["CompletionUser"] = new DocumentProperty("CompletionUser", value); }
        }

        /// <summary>
        /// DateTimeStart + CompletionTimeInSeconds ist identisch und Server+Time>CompletionTimeInSeconds ist unsinn, Server im Client ermitteln nicht im CT!
        /// 06.02.2020 CompletedOn wird von der Plattform verwendet und DateTimeStart kommt nur für die Broker aus dem ScanContainer, in solchen Daten müsste es immer gleich sein! 
        /// </summary>
        public virtual DateTime CompletedOn
        {
            // The stored value is cast directly, so a stored string or DBNull throws
            // InvalidCastException; a missing entry reads as 1 January 1900.
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("CompletedOn"))
                {
                    return (DateTime)PropertyCollection["CompletedOn"].Value;
                }
                return new DateTime(1900, 1, 1);
            }
            set { PropertyCollection["CompletedOn"] = new DocumentProperty("CompletedOn", value, true); }
        }

        /// <summary>
        /// 06.02.2020 CompletionTimeInSeconds wird von der Plattform verwendet und DateTimeStart kommt nur für die Broker aus dem ScanContainer, in solchen Daten müsste es immer gleich sein! 
        /// </summary>
        public virtual int CompletionTimeInSeconds
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("CompletionTimeInSeconds"))
                {
                    // Null and DBNull read as 0; any other stored type than a boxed int, such as a
                    // long, throws InvalidCastException, because unboxing needs the exact type.
                    return PropertyCollection["CompletionTimeInSeconds"].Value != null && PropertyCollection["CompletionTimeInSeconds"].Value.GetType() != typeof(DBNull) ? (int)PropertyCollection["CompletionTimeInSeconds"].Value : 0;
                }
                return 0;
            }
            set { PropertyCollection["CompletionTimeInSeconds"] = new DocumentProperty("CompletionTimeInSeconds", value); }
        }

        #endregion CompletionUser / AssignedUser

        #region RecognitionContainer Execution

        /// <summary>
        /// Missing or null reads as an empty string.
        /// </summary>
        public virtual string OriginMachineName
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("OriginMachineName"))
                {
                    return PropertyCollection["OriginMachineName"].Value != null ? PropertyCollection["OriginMachineName"].Value.ToString() : "";
                }

                return string.Empty;
            }
            set { PropertyCollection["OriginMachineName"] = new DocumentProperty("OriginMachineName", value); }
        }

        public virtual bool IsRejected
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("IsRejected"))
                {
                    // A missing entry reads as false, but a stored null throws
                    // NullReferenceException and a stored non-bool throws InvalidCastException on
                    // unboxing.
                    return (bool)PropertyCollection["IsRejected"].Value;
                }
                return false;
            }
            set { PropertyCollection["IsRejected"] = new DocumentProperty("IsRejected", value, true); }
        }

        /// <summary>
        /// LogIn in the online preview -> if we need validities because of lineitems EscServerAccess/EscClientAccess.CheckDocumentBookingCrcFromOnlineDataFile(FieldsAll, LineItemAll.LineItemDataTableName)
        /// </summary>
        public virtual DateTime CheckedOn // 01.01.1900 if not done once
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("CheckedOn"))
                {
                    // Same direct cast as CompletedOn, with 1 January 1900 when missing.
                    return (DateTime)PropertyCollection["CheckedOn"].Value;
                }
                return new DateTime(1900, 1, 1);
            }
            set { PropertyCollection["CheckedOn"] = new DocumentProperty("CheckedOn", value, true); }
        }

        /// <summary>
        /// Missing or null reads as an empty string; only the property bag is consulted.
        /// </summary>
        public string DocumentIssue // Fülle aus evtl. ValidationMessage - Kann gefüllt sein wenn Accounting und Dokument voll sind - Plattform interpretiert dies
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("DocumentIssue"))
                {
                    var documentIssue = PropertyCollection["DocumentIssue"].Value != null ? PropertyCollection["DocumentIssue"].Value.ToString() : "";
                    return documentIssue;
                }
                return string.Empty;
            }
            set { PropertyCollection["DocumentIssue"] = new DocumentProperty("DocumentIssue", value); }
        }

        /// <summary>
        /// "ArchiveFirst", "ArchiveFull", "CaptureThis", "Backlog", "Custom"
        /// </summary>
        public string DocumentInputType
        {
            // Falls back to the DocumentInputType field's text when the property is blank, but
            // unlike Barcode it does not write that value back.
            get
            {
                string documenttype = string.Empty;
                if (PropertyCollection != null && PropertyCollection.ContainsKey("DocumentInputType"))
                {
                    documenttype = PropertyCollection["DocumentInputType"].Value != null ? PropertyCollection["DocumentInputType"].Value.ToString() : "";
                }
                if (string.IsNullOrWhiteSpace(documenttype))
                {
                    documenttype = this.GetTextOfFieldByInternalName("DocumentInputType");
                    documenttype = documenttype ?? string.Empty;
                }
                return documenttype;
            }
            set
            {
                // Keeps property and field in step by writing both.
                PropertyCollection["DocumentInputType"] = new DocumentProperty("DocumentInputType", value);
                GetOrCreateDocumentField("DocumentInputType").Set(value);
            }
        }

        #region 25.11.2021 Archivierung Problemklassifizierung

        /// <summary>
        /// Converted through its text, so a stored bool and text such as "true" read the same way;
        /// BooleanConverter gets false as its fallback, and a missing entry is false.
        /// </summary>
        public bool CanProcessDark
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("CanProcessDark"))
                {
                    var canDark = PropertyCollection["CanProcessDark"].Value != null ? PropertyCollection["CanProcessDark"].Value.ToString() : "";
                    return BooleanConverter.ToBoolean(canDark, false);
                }
                return false;
            }
            set { PropertyCollection["CanProcessDark"] = new DocumentProperty("CanProcessDark", value); }
        }

        /// <summary>
        /// Same reading as CanProcessDark.
        /// </summary>
        public bool ProcessedDark
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("ProcessedDark"))
                {
                    var processedDark = PropertyCollection["ProcessedDark"].Value != null ? PropertyCollection["ProcessedDark"].Value.ToString() : "";
                    return BooleanConverter.ToBoolean(processedDark, false);
                }
                return false;
            }
            set { PropertyCollection["ProcessedDark"] = new DocumentProperty("ProcessedDark", value); }
        }

        #endregion

        /// <summary>
        /// Dieser Wert wird als String übertragen
        /// </summary>
        public string DocumentExportSource
        {
            // Falls back to the field text without writing it back; the setter writes property and
            // field.
            get
            {
                string source = string.Empty;
                if (PropertyCollection != null && PropertyCollection.ContainsKey("DocumentExportSource"))
                {
                    source = PropertyCollection["DocumentExportSource"].Value != null ? PropertyCollection["DocumentExportSource"].Value.ToString() : "";
                }
                if (string.IsNullOrWhiteSpace(source))
                {
                    source = this.GetTextOfFieldByInternalName("DocumentExportSource");
                    source = source ?? string.Empty;
                }
                return source;
            }
            set
            {
                PropertyCollection["DocumentExportSource"] = new DocumentProperty("DocumentExportSource", value);
                GetOrCreateDocumentField("DocumentExportSource").Set(value);
            }
        }

        #endregion RecognitionContainer Execution

        #region User - Per Set Timestamp

        /// <summary>
        /// This and the following string properties share one pattern: a missing key or null value
        /// reads as empty string, and the setter replaces the entry with a new DocumentProperty.
        /// </summary>
        public string SenderNumber
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("SenderNumber"))
                {
                    return PropertyCollection["SenderNumber"].Value != null ? PropertyCollection["SenderNumber"].Value.ToString() : "";
                }

                return string.Empty;
            }
            set { PropertyCollection["SenderNumber"] = new DocumentProperty("SenderNumber", value); }
        }

        /// <summary>
        /// Listed by name in the names-only GetListRequestedProperties overload.
        /// </summary>
        public string AssignedUser
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("AssignedUser"))
                {
                    return PropertyCollection["AssignedUser"].Value != null ? PropertyCollection["AssignedUser"].Value.ToString() : "";
                }
                return string.Empty;
            }
            set { PropertyCollection["AssignedUser"] = new DocumentProperty("AssignedUser", value); }
        }

        /// <summary>
        /// Geht nur mit Filter "anything/any, alle Dokumente (mit Original)"
        /// </summary>
        public string LastChangedBy
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("LastChangedBy"))
                {
                    return PropertyCollection["LastChangedBy"].Value != null ? PropertyCollection["LastChangedBy"].Value.ToString() : "";
                }
                return string.Empty;
            }
            set { PropertyCollection["LastChangedBy"] = new DocumentProperty("LastChangedBy", value); }
        }

        /// <summary>
        /// Debug - Postbox20180618 / BASE-EXCHANGE-HELPER-ID-1.pdf
        /// </summary>
        public string OriginalDocumentFileName
        {
            // Plain stored text; nothing in this class fills it.
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("OriginalDocumentFileName"))
                {
                    return PropertyCollection["OriginalDocumentFileName"].Value != null ? PropertyCollection["OriginalDocumentFileName"].Value.ToString() : "";
                }

                return string.Empty;
            }
            set { PropertyCollection["OriginalDocumentFileName"] = new DocumentProperty("OriginalDocumentFileName", value); }
        }

        #endregion User - Per Set Timestamp

        #endregion Required properties

        #region Optional/Custom properties

        #region Organisational Properties

		/// <summary>
		/// Orgebenen 
		/// Eingabewert = 6 z.B. für einen Hersteller
		/// </summary>
        public string CompanyOrganizationvalreZa2
        {
            // Reads only PropertyCollection; a value held only in the organization-level field is
            // not seen here, although GetListRequestedProperties lists it as a name and value.
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("CompanyOrganizationvalreZa2"))
                {
                    var orglevel = PropertyCollection["CompanyOrganizationvalreZa2"].Value != null ? PropertyCollection["CompanyOrganizationvalreZa2"].Value.ToString() : "";
                    return orglevel;
                }
                return string.Empty;
            }
            set { PropertyCollection["CompanyOrganizationvalreZa2"] = new DocumentProperty("CompanyOrganizationvalreZa2", value); }
        }

        /// <summary>
        /// Display companion of level 2, stored separately; setting one does not change the other.
        /// </summary>
        public string CompanyOrganizationvalreZa2Text
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("CompanyOrganizationvalreZa2Text"))
                {
                    var orglevel = PropertyCollection["CompanyOrganizationvalreZa2Text"].Value != null ? PropertyCollection["CompanyOrganizationvalreZa2Text"].Value.ToString() : "";
                    return orglevel;
                }
                return string.Empty;
            }
            set { PropertyCollection["CompanyOrganizationvalreZa2Text"] = new DocumentProperty("CompanyOrganizationvalreZa2Text", value); }
        }

		/// <summary>
		/// Orgebenen 
		/// Eingabewert = 6 z.B. für einen Hersteller + Werknummer 3200,etc
		/// </summary>
        public string CompanyOrganizationvalreZa3
        {
            // Same pattern for level 3, which GetResultByInternalName also uses as the fallback
            // for ExternalClientNumber.
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("CompanyOrganizationvalreZa3"))
                {
                    var orglevel = PropertyCollection["CompanyOrganizationvalreZa3"].Value != null ? PropertyCollection["CompanyOrganizationvalreZa3"].Value.ToString() : "";
                    return orglevel;
                }
                return string.Empty;
            }
            set { PropertyCollection["CompanyOrganizationvalreZa3"] = new DocumentProperty("CompanyOrganizationvalreZa3", value); }
        }

        public string CompanyOrganizationvalreZa3Text
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("CompanyOrganizationvalreZa3Text"))
                {
                    var orglevel = PropertyCollection["CompanyOrganizationvalreZa3Text"].Value != null ? PropertyCollection["CompanyOrganizationvalreZa3Text"].Value.ToString() : "";
                    return orglevel;
                }
                return string.Empty;
            }
            set { PropertyCollection["CompanyOrganizationvalreZa3Text"] = new DocumentProperty("CompanyOrganizationvalreZa3Text", value); }
        }

		/// <summary>
		/// Orgebenen 
		/// Eingabewert = 6 z.B. für einen Hersteller + Werknummer 3200 + Konzern 34,etc
		/// </summary>
        public string CompanyOrganizationvalreZa4
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("CompanyOrganizationvalreZa4"))
                {
                    var orglevel = PropertyCollection["CompanyOrganizationvalreZa4"].Value != null ? PropertyCollection["CompanyOrganizationvalreZa4"].Value.ToString() : "";
                    return orglevel;
                }
                return string.Empty;
            }
            set { PropertyCollection["CompanyOrganizationvalreZa4"] = new DocumentProperty("CompanyOrganizationvalreZa4", value); }
        }

        public string CompanyOrganizationvalreZa4Text
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("CompanyOrganizationvalreZa4Text"))
                {
                    var orglevel = PropertyCollection["CompanyOrganizationvalreZa4Text"].Value != null ? PropertyCollection["CompanyOrganizationvalreZa4Text"].Value.ToString() : "";
                    return orglevel;
                }
                return string.Empty;
            }
            set { PropertyCollection["CompanyOrganizationvalreZa4Text"] = new DocumentProperty("CompanyOrganizationvalreZa4Text", value); }
        }

        public string CompanyOrganizationvalreZa5
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("CompanyOrganizationvalreZa5"))
                {
                    var orglevel = PropertyCollection["CompanyOrganizationvalreZa5"].Value != null ? PropertyCollection["CompanyOrganizationvalreZa5"].Value.ToString() : "";
                    return orglevel;
                }
                return string.Empty;
            }
            set { PropertyCollection["CompanyOrganizationvalreZa5"] = new DocumentProperty("CompanyOrganizationvalreZa5", value); }
        }

        public string CompanyOrganizationvalreZa5Text
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("CompanyOrganizationvalreZa5Text"))
                {
                    var orglevel = PropertyCollection["CompanyOrganizationvalreZa5Text"].Value != null ? PropertyCollection["CompanyOrganizationvalreZa5Text"].Value.ToString() : "";
                    return orglevel;
                }
                return string.Empty;
            }
            set { PropertyCollection["CompanyOrganizationvalreZa5Text"] = new DocumentProperty("CompanyOrganizationvalreZa5Text", value); }
        }
        public string CompanyOrganizationvalreZa6
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("CompanyOrganizationvalreZa6"))
                {
                    var orglevel = PropertyCollection["CompanyOrganizationvalreZa6"].Value != null ? PropertyCollection["CompanyOrganizationvalreZa6"].Value.ToString() : "";
                    return orglevel;
                }
                return string.Empty;
            }
            set { PropertyCollection["CompanyOrganizationvalreZa6"] = new DocumentProperty("CompanyOrganizationvalreZa6", value); }
        }

        public string CompanyOrganizationvalreZa6Text
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("CompanyOrganizationvalreZa6Text"))
                {
                    var orglevel = PropertyCollection["CompanyOrganizationvalreZa6Text"].Value != null ? PropertyCollection["CompanyOrganizationvalreZa6Text"].Value.ToString() : "";
                    return orglevel;
                }
                return string.Empty;
            }
            set { PropertyCollection["CompanyOrganizationvalreZa6Text"] = new DocumentProperty("CompanyOrganizationvalreZa6Text", value); }
        }

        public string CompanyOrganizationvalreZa7
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("CompanyOrganizationvalreZa7"))
                {
                    var orglevel = PropertyCollection["CompanyOrganizationvalreZa7"].Value != null ? PropertyCollection["CompanyOrganizationvalreZa7"].Value.ToString() : "";
                    return orglevel;
                }
                return string.Empty;
            }
            set { PropertyCollection["CompanyOrganizationvalreZa7"] = new DocumentProperty("CompanyOrganizationvalreZa7", value); }
        }

        public string CompanyOrganizationvalreZa7Text
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("CompanyOrganizationvalreZa7Text"))
                {
                    var orglevel = PropertyCollection["CompanyOrganizationvalreZa7Text"].Value != null ? PropertyCollection["CompanyOrganizationvalreZa7Text"].Value.ToString() : "";
                    return orglevel;
                }
                return string.Empty;
            }
            set { PropertyCollection["CompanyOrganizationvalreZa7Text"] = new DocumentProperty("CompanyOrganizationvalreZa7Text", value); }
        }

        /// OBSOLETE - WE DON'T HAVE TO SET THE PROPERTIES IN HEADER FOR USE
        [Obsolete] public string ReceiverOrganizationvalreZa2 { get; set; }
        [Obsolete] public string ReceiverOrganizationvalreZa2Text { get; set; }
        [Obsolete] public string ReceiverOrganizationvalreZa3 { get; set; }
        [Obsolete] public string ReceiverOrganizationvalreZa3Text { get; set; }
        [Obsolete] public string ReceiverOrganizationvalreZa4 { get; set; }
        [Obsolete] public string ReceiverOrganizationvalreZa4Text { get; set; }
        [Obsolete] public string ReceiverOrganizationvalreZa5 { get; set; }
        [Obsolete] public string ReceiverOrganizationvalreZa5Text { get; set; }
        [Obsolete] public string ReceiverOrganizationvalreZa6 { get; set; }
        [Obsolete] public string ReceiverOrganizationvalreZa6Text { get; set; }
        [Obsolete] public string ReceiverOrganizationvalreZa7 { get; set; }
        [Obsolete] public string ReceiverOrganizationvalreZa7Text { get; set; }

        #region 19.05.2020 PersonalAccount

        /// <summary>
        /// Tandemnummer
        /// </summary>
        public string PersonalAccount
        {
            // Same pattern as the organization levels; GetListRequestedProperties can emit the
            // field's row key and display value under this name and PersonalAccountText.
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("PersonalAccount"))
                {
                    var orglevel = PropertyCollection["PersonalAccount"].Value != null ? PropertyCollection["PersonalAccount"].Value.ToString() : "";
                    return orglevel;
                }
                return string.Empty;
            }
            set { PropertyCollection["PersonalAccount"] = new DocumentProperty("PersonalAccount", value); }
        }

        /// <summary>
        /// Display companion of PersonalAccount, read and written independently.
        /// </summary>
        public string PersonalAccountText
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("PersonalAccountText"))
                {
                    var orglevel = PropertyCollection["PersonalAccountText"].Value != null ? PropertyCollection["PersonalAccountText"].Value.ToString() : "";
                    return orglevel;
                }
                return string.Empty;
            }
            set { PropertyCollection["PersonalAccountText"] = new DocumentProperty("PersonalAccountText", value); }
        }

        #endregion

        #endregion Organisational Properties

        #region LicCounted & Batch-Properties

        /// <summary>
        /// Missing or null reads as an empty string through the null-conditional call.
        /// </summary>
        public string ImportBatchNumber
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("ImportBatchNumber"))
                {
                    var text = PropertyCollection["ImportBatchNumber"].Value?.ToString() ?? "";
                    return text;
                }
                return string.Empty;
            }
            set { PropertyCollection["ImportBatchNumber"] = new DocumentProperty("ImportBatchNumber", value); }
        }

        /// <summary>
        /// Kept as text, not as a number; missing or null reads as empty.
        /// </summary>
        public string PageNumber
        {
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("PageNumber"))
                {
                    var text = PropertyCollection["PageNumber"].Value?.ToString() ?? "";
                    return text;
                }
                return string.Empty;
            }
            set { PropertyCollection["PageNumber"] = new DocumentProperty("PageNumber", value); }
        }  
        #endregion LicCounted & Batch-Properties

        #region 24.02.2021 Temporärer / von Plattform geforderte Felder auf Workflow-Seite

        /// <summary>
        /// 23.02.2021 - geforderte Verwendung (bspw im Template-Format) von SupplierId obwohl es in DocumentField vorliegt
        /// </summary>
        public int? SupplierId
        {
            // Only positive numbers are returned, all else reads as null. A boxed int 42 gives 42;
            // text "17" gives 17 through int.TryParse; 0, "-3", "abc", null or a missing entry
            // give null.
            get
            {
                if (PropertyCollection != null && PropertyCollection.ContainsKey("SupplierId"))
                {
                    var result = PropertyCollection["SupplierId"].Value;

                    if (result is int eintrag)
                    {
                        if (eintrag > 0)
                        {
                            return eintrag;
                        }

                        return default;
                    }
                    else if (result is null)
                    {
                        return default;
                    }
                    else
                    {
                        if (int.TryParse(result.ToString(), out int eintrag2))
                        {
                            if (eintrag2 > 0)
                            {
                                return eintrag2;
                            }

                            return default;
                        }

                        return default;
                    }
                }
                else
                {
                    return default;
                }
            }
            set
            { 
                int? werteintrag = value;
                // A negative value becomes null, and null stays null because null < 0 is false; 0
                // is stored as 0 but reads back as null through the getter.
                if (werteintrag < 0) werteintrag = default;

                PropertyCollection["SupplierId"] = new DocumentProperty("SupplierId", werteintrag); 
            }
        }

        #endregion

        #endregion Optional/Custom properties

        #region Drag&Drop

        /// <summary>
        /// String value of the Result in the Capture Client
        /// </summary>
        public string GetResultText(string fieldNameOrInternalName)
        {
            // Null, not an empty string, when no field matches by name or internal name.
            var result = GetResult(fieldNameOrInternalName);
            if (result != null)
            {
                return result.Text;
            }
            return null;
        }

        /// <summary>
        /// Rectangle of the Result in the Client
        /// </summary>
        public Rectangle GetRegion(string fieldNameOrInternalName)
        {
            // Rectangle.Empty when no field matches, so callers cannot tell a missing field from
            // one with an empty region.
            var result = GetResult(fieldNameOrInternalName);
            if (result != null) return result.Region;
            return Rectangle.Empty;
        }

        /// <summary>
        /// A value that can be converted into a number for accounting purposes or used for late rule recognition
        /// </summary>
        public object GetResultInternalValue(string fieldNameOrInternalName)
        {
            // Null when no field matches, which callers cannot tell from a field whose
            // InternalValue is null.
            var result = GetResult(fieldNameOrInternalName);
            if (result != null)
            {
                return result.InternalValue;
            }

            return null;
        }

        /// <summary>
        /// Rows in a table of the result in the Capture Client
        /// </summary>
        public LineItemDataTable GetTable(int tableId)
        {
            // Looks up by dictionary key only; null when absent.
            if (LineItemData.ContainsKey(tableId)) return LineItemData[tableId];
            return null;
        }

        /// <summary>
        /// Only for Table !?
        /// </summary>
        /// <param name="table"></param>
        public void AddFinalTable(LineItemDataTable table)
        {
            // Keys by TableId and hooks no events, unlike AddResult for tables; the BookingTable
            // cache is not refreshed either.
            if (LineItemData.ContainsKey(table.TableId)) LineItemData.Remove(table.TableId);
            LineItemData.Add(table.TableId, table);
        }

        /// <summary>
        /// Set or Add a Result value with an internal value that can be filtered for validity in templates.
        /// Only for fields NOT Tables!
        /// Very old and doesn't work in a lot of cases anymore - 12.05.2020
        /// </summary>
        public void SetResultTextAndInternalValue(string value, object internalValue, string fieldName, int fieldId)
        {
            // Looks for the field under fieldName as a key, then through GetResult, and otherwise
            // creates one with the given id and adds it through AddResult. Text and InternalValue
            // are assigned afterwards on whichever field was found or created.
            DocumentField documentField = null;

            // ClientAccess::3734 - Falls der InternalNameOfFiled nicht gesetzt ist wird er alternativ über den FieldName und den Key in FieldCollection ermittelt
            if (FieldCollection.ContainsKey(fieldName))
            {
                documentField = FieldCollection[fieldName];

                if (documentField != null && (documentField.FieldName != fieldName))
                {
                    documentField = null;
                }
            }

            if (documentField == null)
            {
                documentField = GetResult(fieldName);
            }

            if (documentField == null)
            {
                documentField = new DocumentField(fieldId, fieldName, string.Empty);
                AddResult(documentField);
            }

            documentField.Text = value;
            documentField.InternalValue = internalValue;
        }

        /// <summary>
        /// You have to check if the result has a validity after this - Something is different to the way SetResultTextAndInternalValue creates the fields
        /// </summary>
        public void SetValidity(int fieldId, ValidityContainer validity)
        {
            // Finds the first field with this FieldId; a missing id leaves everything unchanged.
            var result = GetResult(fieldId);
            if (result != null)
            {
                result.Validity = validity;
            }
        }

        public ValidityContainer GetValidity(string fieldNameOrInternalName)
        {
            // Null when no field matches, whereas the int overload returns
            // ValidityContainer.Default.
            var result = GetResult(fieldNameOrInternalName);
            if (result != null) return result.Validity;
            return null;
        }

        public LineItemDataTable GetTable(string tableName)
        {
            // TableName is compared exactly and case-sensitively; the first match in dictionary
            // order or null.
            return LineItemData.Values.FirstOrDefault(c => c.TableName == tableName);
        }

        public ValidityContainer GetValidity(int fieldId)
        {
            // Falls back to ValidityContainer.Default rather than null when no field has this id.
            var result = GetResult(fieldId);
            if (result != null) return result.Validity;
            return ValidityContainer.Default;
        }

        #endregion Drag&Drop
        /// <summary>
        /// A plain auto-property, not kept in PropertyCollection, so it never appears in the lists
        /// built by GetListRequestedProperties.
        /// </summary>
        public bool Park { get; set; }

        #endregion Document Methods
    }
}

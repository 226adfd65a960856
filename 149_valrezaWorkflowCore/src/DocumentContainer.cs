/*
 * Holds one captured document's workflow state as named entries in the inherited
 * PropertyCollection. Typed accessors read an entry with a fallback and write it back as a new
 * DocumentProperty. The constructor and Clear both run InitalizePropertyCollection, so a fresh or
 * cleared container carries the same default entries. The INI, CSV and XML exporters walk
 * FieldCollection in its own order and emit only fields flagged RequiredForExport.
 * MergeFieldAndTableData pulls fields, tables and pages from another container, and
 * ClassifyDocumentContainerFilesByAttachments retags PDF files and their XML attachments in two
 * passes over DocumentFiles.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Xml.Serialization;
using valreza.AF.Common.Converter;
using valreza.AF.Common.Logging;
using System.Linq;
using valreza.CaptureThis.Common;
using valreza.Workflow.Core.Document;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Extensions;

namespace valreza.Workflow.Core
{
    /// <summary>
    /// Values behind the Prop* accessors, and behind the string and flag properties built the same
    /// way, live only as PropertyCollection entries, while the auto-properties and the
    /// booking-table field are ordinary members of this class.
    /// </summary>
    [Serializable]
    public sealed class DocumentContainer : DocumentContainerBase
    {
        /// <summary>
        /// The getter tells three states apart: no entry gives null, an entry with a null value
        /// gives an empty string, otherwise it returns the stored value's text.
        /// InitalizePropertyCollection writes an empty string, so a newly built container reads
        /// back an empty string, not null.
        /// </summary>
        public string PropWorkflow
        {
            get
            {
                if (this.PropertyCollection != null
                    && this.PropertyCollection.ContainsKey("Workflow"))
                {
                    return this.PropertyCollection["Workflow"].Value != null ? this.PropertyCollection["Workflow"].Value.ToString() : "";
                }
                else
                {
                    return null;
                }
            }
            set
            {
                this.PropertyCollection["Workflow"] = new DocumentProperty("Workflow", value, false);
            }
        }

        /// <summary>
        /// Without an entry the getter returns 1 January 1900, but InitalizePropertyCollection
        /// stores DateTime.MinValue, so a new container reads MinValue. The stored value is unboxed
        /// directly, so anything other than a boxed DateTime makes the cast throw.
        /// </summary>
        public DateTime PropCreationTime
        {
            get
            {
                if (this.PropertyCollection != null
                    && this.PropertyCollection.ContainsKey("CreationTime"))
                {
                    return (DateTime) this.PropertyCollection["CreationTime"].Value;
                }
                else
                {
                    return new DateTime(1900, 1, 1);
                }
            }
            set
            {
                this.PropertyCollection["CreationTime"] = new DocumentProperty("CreationTime", value, true);
            }
        }

        /// <summary>
        /// With no LastChangeOn entry the getter falls back to PropCreationTime, which itself falls
        /// back to 1 January 1900. The same direct DateTime cast applies to a stored value.
        /// </summary>
        public DateTime PropLastChangeOn
        {
            get
            {
                if (this.PropertyCollection != null
                    && this.PropertyCollection.ContainsKey("LastChangeOn"))
                {
                    return (DateTime) this.PropertyCollection["LastChangeOn"].Value;
                }
                else
                {
                    return this.PropCreationTime;
                }
            }
            set
            {
                this.PropertyCollection["LastChangeOn"] = new DocumentProperty("LastChangeOn", value, true);
            }
        }

        /// <summary>
        /// The setter stores Prio1 as text, so the getter's usual route is the TryParse below; a
        /// boxed int is still accepted as it is. A missing entry, a null value or unparsable text
        /// all read as 0, which lies below PRIO1_MIN, so a value written through the setter never
        /// reads back as 0.
        /// </summary>
        public int PropPrio1
        {
            get
            {
                if (
                    this.PropertyCollection != null
                    && this.PropertyCollection.ContainsKey("Prio1")
                    )
                {
                    var propertyValue = this.PropertyCollection["Prio1"].Value;
                    if (
                        propertyValue != null
                        && propertyValue.GetType() == typeof(int)
                        )
                    {
                        return ((int)propertyValue);
                    }
                    else if (propertyValue == null) //not set.
                        return 0;

                    // Reached for strings, including the setter's own output: "3" parses to 3,
                    // while "abc" fails and yields 0. No clamping happens on read, so a stored "9"
                    // written elsewhere reads back as 9.
                    int result;
                    if (Int32.TryParse(propertyValue.ToString(), out result))
                        return result;
                    return 0;
                }
                else
                {
                    return 0;
                }

            }
            // Out-of-range input is clamped rather than rejected. With PRIO1_MIN 1 and PRIO1_MAX
            // 5, setting 7 stores "5" and setting 0 stores "1".
            set
            {
                if (value > PRIO1_MAX)
                    value = PRIO1_MAX;
                else if (value < PRIO1_MIN)
                    value = PRIO1_MIN;
                var castValue = value.ToString();
                this.PropertyCollection["Prio1"] =
                    new DocumentProperty("Prio1", castValue, false);
            }
        }

        /// <summary>
        /// Uses the same read rules as PropPrio1: a boxed int is returned directly, text is parsed,
        /// and a missing, null or unparsable value reads as 0.
        /// </summary>
        public int PropPrio2
        {
            get
            {
                if (
                    this.PropertyCollection != null
                    && this.PropertyCollection.ContainsKey("Prio2")
                    )
                {
                    var propertyValue = this.PropertyCollection["Prio2"].Value;
                    if (
                        propertyValue != null
                        && propertyValue.GetType() == typeof(int)
                        )
                    {
                        return ((int)propertyValue);
                    }
                    else if (propertyValue == null) //not set.
                        return 0;
                    int result;
                    if (Int32.TryParse(propertyValue.ToString(), out result))
                            return result;
                    return 0;
                }
                else
                {
                    return 0;
                }

            }
            // Clamps to PRIO2_MIN 1 through PRIO2_MAX 1000 before storing as text, so 1500 stores
            // "1000" and -3 stores "1". The default 100 written at initialization is inside the
            // range and is kept unchanged.
            set
            {
                if (value > PRIO2_MAX)
                    value = PRIO2_MAX;
                else if (value < PRIO2_MIN)
                    value = PRIO2_MIN;

                var castValue = value.ToString();

                this.PropertyCollection["Prio2"] =
                    new DocumentProperty("Prio2", castValue, false);
            }
        }

        public DocumentType PropDocType
        {
            get
            {
                if (this.PropertyCollection != null
                    && this.PropertyCollection.ContainsKey("DocType"))
                {                    
                    return DocumentType.Unknown;
                }
                else
                {
                    return DocumentType.Unknown;
                }
            }
            // The "D" format writes the enum's underlying number as decimal text, so the entry
            // holds digits rather than the member name.
            set
            {
                var castValue = value.ToString("D");
                this.PropertyCollection["DocType"] = new DocumentProperty("DocType", castValue, false);
            }
        }

        /// <summary>
        /// Unlike PropWorkflow, both a missing entry and a null value read as an empty string, so
        /// callers never get null here.
        /// </summary>
        public string PropDocCustomType
        {
            get
            {
                if (this.PropertyCollection != null
                    && this.PropertyCollection.ContainsKey("DocCustomType"))
                {
                    return this.PropertyCollection["DocCustomType"].Value != null ? this.PropertyCollection["DocCustomType"].Value.ToString() : "";
                }
                else
                {
                    return String.Empty;
                }
            }
            set
            {
                this.PropertyCollection["DocCustomType"] = new DocumentProperty("DocCustomType", value, false);
            }
        }

        /// <summary>
        /// Der Originalpfad der eingelesenen Datei: der OriginHint der ersten Dokumentdatei.
        /// </summary>
        public string PropOriginHint => DocumentFiles.FirstOrDefault()?.OriginHint;

        /// <summary>
        /// Die Seiten aller Dokumentdateien (page-based licence accounting).
        /// </summary>
        public int PropPageCount => DocumentFiles.Sum(file => file.PageCount);

		/// <summary>
		/// Die Prio1
		/// </summary>
        public static readonly int PRIO1_MAX = 5;

		/// <summary>
		/// Die Prio2
		/// </summary>
        public static readonly int PRIO2_MAX = 1000;

		/// <summary>
		/// Die Prio1 (unterste Stufe)
		/// </summary>
		public static readonly int PRIO1_MIN = 1;

		/// <summary>
		/// Die Prio2 (unterste Stufe)
		/// </summary>
		public static readonly int PRIO2_MIN = 1;

        /// <summary>
        /// One logger is shared by all instances. The XML export, DocumentFormat and the file
        /// classification log their caught exceptions here instead of rethrowing.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentContainer));

        /// <summary>
        /// Defaults are written right after the base constructor, so every getter finds its entry
        /// from the start instead of using its missing-entry fallback.
        /// </summary>
        public DocumentContainer()
            : base()
        {
            this.InitalizePropertyCollection();
        }

        /// <summary>
        /// The base call comes first, and the setters below index PropertyCollection, so it must be
        /// available once base initialization returns. Each default passes through its setter, so
        /// Prio1 1 and Prio2 100 are stored as the texts "1" and "100", and both dates as
        /// DateTime.MinValue. LicCounted and PropLastLoadOn are not written here, so on a new
        /// container they read as an empty string and 1 January 1900 through their fallbacks.
        /// </summary>
        public override void InitalizePropertyCollection()
        {
            base.InitalizePropertyCollection();

            this.PropWorkflow = string.Empty;
            this.PropPrio1 = 1;
            this.PropPrio2 = 100;
            this.PropDocType = DocumentType.Unknown;
            this.PropDocCustomType = string.Empty;
            this.PropCreationTime = DateTime.MinValue;
            this.PropLastChangeOn = DateTime.MinValue;
        
            // Both flags are stored as bool values, and their getters read them back through the
            // value's text and ToBoolean.
            this.CanProcessDark = false;
            this.ProcessedDark = false;

			this.Barcode = "";
            this.SenderNumber = "";
            this.AssignedUser = "";
            this.LastChangedBy = "";
            this.OriginalDocumentFileName = "";

            this.ExternalArchiveKey = "";
            this.DocumentExportSource = string.Empty;
            this.OriginMachineName = string.Empty;

            this.CompanyOrganizationvalreZa2 = "";
            this.CompanyOrganizationvalreZa2Text = "";

            this.CompanyOrganizationvalreZa3 = "";
            this.CompanyOrganizationvalreZa3Text = "";

            this.CompanyOrganizationvalreZa4 = "";
            this.CompanyOrganizationvalreZa4Text = "";

            this.CompanyOrganizationvalreZa5 = "";
            this.CompanyOrganizationvalreZa5Text = "";

            this.CompanyOrganizationvalreZa6 = "";
            this.CompanyOrganizationvalreZa6Text = "";

            this.CompanyOrganizationvalreZa7 = "";
            this.CompanyOrganizationvalreZa7Text = "";

            this.ImportBatchNumber = string.Empty;
            this.PageNumber = string.Empty;
        }

        /// <summary>
        /// Re-initialization runs after base.Clear, so the defaults written here are what remains
        /// after the base reset.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            this.InitalizePropertyCollection();
        }

        /// <summary>
        /// Delegates with withRows false, so only table names and row counts appear, not cell
        /// contents.
        /// </summary>
        public override string ToString()
        {
            var dump = PrintAsString(withRows: false);
            return dump;
        }

        /// <summary>
        /// The base text comes first on one line, then one line per non-null field such as 'Total'
        /// = '12.50'; , then a blank line, then one line per table such as Table:'Items' Rows:3; .
        /// With withRows, the first row's cells follow the table header on the same line and each
        /// later row gets its own line. A final line break then closes the table, leaving a blank
        /// line after the last row. Texts are written as they are, without escaping quotes.
        /// </summary>
        public string PrintAsString(Boolean withRows = false)
        {
            var sb = new StringBuilder();
            sb.AppendLine(base.ToString());
            foreach (var field in this.FieldCollection.Values)
            {
                if (field == null) continue;
                sb.AppendFormat("'{0}' = '{1}'; ", field.FieldName, field.Text);
                sb.AppendLine();
            }
            sb.AppendLine();

            if (this.LineItemData != null)
            {
                foreach (var table in this.LineItemData.Values)
                {
                    sb.AppendFormat("Table:'{0}' Rows:{1};", table.TableName, table.Rows.Count);
                    if (withRows)
                    {
                        foreach (var row in table.Rows)
                        {
                            foreach (var cell in row.LinkedDataCells)
                            {
                                sb.AppendFormat("'{0}' = '{1}'; ", cell.FieldName, cell.Text);
                            }

                            sb.AppendLine();
                        }
                    }
                    sb.AppendLine();
                }
            }
            var dump = sb.ToString();
            return dump;
        }

        /// <summary>
        /// Writes one Name = Text line per non-null field flagged RequiredForExport, in
        /// FieldCollection order. A last PathToImage line is added only when imagePath is not
        /// empty, and a container with no such fields and no path yields an empty string.
        /// </summary>
        public string ToIniExportString(string imagePath = "")
        {
            var sb = new StringBuilder();
            foreach (var field in this.FieldCollection.Values)
            {
                if (field == null || !field.RequiredForExport) continue;

                sb.AppendLine(field.FieldName + " = " + field.Text);
            }
            if (imagePath.Length > 0)
                sb.AppendLine("PathToImage = " + imagePath);
            return sb.ToString();
        }

        /// <summary>
        /// The header and value rows use the same filter over the same collection, so columns line
        /// up. Every field entry ends with a semicolon and the path is appended without one. Fields
        /// A and B with texts 1 and 2 and filePath p.tif give "A;B;PathToImage" and "1;2;p.tif",
        /// while an empty filePath gives "A;B;" and "1;2;". Texts containing semicolons are not
        /// quoted.
        /// </summary>
        public string ToCSVExportString(string filePath = "", bool writeFieldNames = false)
        {
            var sb = new StringBuilder();
            if (writeFieldNames)
            {
                foreach (var field in this.FieldCollection.Values)
                {
                    if (field == null || !field.RequiredForExport) continue;

                    sb.Append(field.FieldName + ";");
                }
                if (filePath.Length > 0)
                    sb.Append("PathToImage");
                sb.AppendLine();
            }

            foreach (var field in this.FieldCollection.Values)
            {
                if (field == null || !field.RequiredForExport) continue;

                sb.Append(field.Text + ";");
            }
            if (filePath.Length > 0)
                sb.Append(filePath);
            sb.AppendLine();
            return sb.ToString();

        }

        /// <summary>
        /// Builds a Document element carrying the first document file's name and an optional
        /// PathToImage attribute, with one Field element per exported field holding its text. No
        /// XML declaration is written because WriteStartDocument is never called. Any exception,
        /// including one from GetFirstDocumentFile, is logged and the method returns an empty
        /// string.
        /// </summary>
        public string ToXmlExportString(string filePath = "")
        {
            string xmlString = string.Empty;
            try
            {
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();

                // Encoding.Unicode makes the writer emit UTF-16 bytes into the memory stream, and
                // those bytes are decoded back into a string below.
                System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(memoryStream, System.Text.Encoding.Unicode);

                xmlTextWriter.WriteStartElement("Document");

                xmlTextWriter.WriteAttributeString("Name", this.GetFirstDocumentFile().FileName);

                if (filePath.Length > 0)
                    xmlTextWriter.WriteAttributeString("PathToImage", filePath);

                // Uses the same filter as the INI and CSV exports: null fields and fields not
                // flagged RequiredForExport are skipped. WriteValue escapes markup characters in
                // the text, unlike the INI and CSV output.
                foreach (var field in this.FieldCollection.Values)
                {
                    if (field == null || !field.RequiredForExport) continue;

                    xmlTextWriter.WriteStartElement("Field");

                    xmlTextWriter.WriteAttributeString("Name", field.FieldName);

                    xmlTextWriter.WriteValue(field.Text);

                    xmlTextWriter.WriteEndElement();
                }
                xmlTextWriter.WriteEndElement();

                // The writer buffers its output, so Flush must run before reading; otherwise the
                // memory stream may lack the tail of the document.
                xmlTextWriter.Flush();


                System.IO.StreamReader byteStream = new System.IO.StreamReader(memoryStream);

                // Writing left the position at the end, so without rewinding to 0, ReadToEnd would
                // return an empty string. Creating the reader before the rewind works because it
                // has not read anything yet.
                memoryStream.Position = 0;

                xmlString = byteStream.ReadToEnd();
            } catch(Exception ex)
            {
                _log.Error(ex);
            }
            return xmlString;
        }

        /// <summary>
        /// These auto-properties are plain members, not PropertyCollection entries, so
        /// InitalizePropertyCollection leaves them at their defaults: ClientIds, UserNameFilter and
        /// both SQL strings start as null.
        /// </summary>
        public List<Int32> ClientIds { get; set; }

        public string SqlFilter { get; set; }
        public string SqlOrder { get; set; }

        public List<string> UserNameFilter { get; set; }

        /// <summary>
        /// The value is stored as a bool but read back through its text and ToBoolean; no entry
        /// reads as false.
        /// </summary>
        public Boolean CanProcessDark {
            get
            {
                if (this.PropertyCollection != null
                    && this.PropertyCollection.ContainsKey("CanProcessDark"))
                {
                    var result = this.PropertyCollection["CanProcessDark"].Value != null ? this.PropertyCollection["CanProcessDark"].Value.ToString() : "";
                    return result.ToBoolean();
                }
                else
                {
                    return false;
                }
            }
            set
            {
                this.PropertyCollection["CanProcessDark"] = new DocumentProperty("CanProcessDark", value, false);
            }
        }

        /// <summary>
        /// Read-only and derived from the header's DocumentId on every access. It has no
        /// PropertyCollection entry, so InitalizePropertyCollection never writes it.
        /// </summary>
        public String ArchiveId
        {
            get
            {
                return this.Header.DocumentId.ToString()?? "";
            }
        }

        /// <summary>
        /// A missing entry and a null value both read as an empty string.
        /// </summary>
        public String ExternalArchiveKey
        {
            get
            {
                if (this.PropertyCollection != null
                    && this.PropertyCollection.ContainsKey("ExternalArchiveKey"))
                {
                    var result = this.PropertyCollection["ExternalArchiveKey"].Value != null ? this.PropertyCollection["ExternalArchiveKey"].Value.ToString() : "";
                    return result;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                this.PropertyCollection["ExternalArchiveKey"] = new DocumentProperty("ExternalArchiveKey", value, false);
            }
        }

        /// <summary>
        /// Not written by InitalizePropertyCollection, so it reads as an empty string until it is
        /// set. It is stored and returned as text.
        /// </summary>
        public String LicCounted
        {
            get
            {
                if (this.PropertyCollection != null
                    && this.PropertyCollection.ContainsKey("LicCounted"))
                {
                    var result = this.PropertyCollection["LicCounted"].Value != null ? this.PropertyCollection["LicCounted"].Value.ToString() : "";
                    return result;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                this.PropertyCollection["LicCounted"] = new DocumentProperty("LicCounted", value, false);
            }
        }

        /// <summary>
        /// Follows the same storage and reading rules as CanProcessDark: a bool is stored, the
        /// getter converts its text, and no entry reads as false.
        /// </summary>
        public Boolean ProcessedDark
        {
            get
            {
                if (this.PropertyCollection != null
                    && this.PropertyCollection.ContainsKey("ProcessedDark"))
                {
                    var result = this.PropertyCollection["ProcessedDark"].Value != null ? this.PropertyCollection["ProcessedDark"].Value.ToString() : "";
                    return result.ToBoolean();
                }
                else
                {
                    return false;
                }
            }
            set
            {
                this.PropertyCollection["ProcessedDark"] = new DocumentProperty("ProcessedDark", value, false);
            }
        }

        /// <summary>
        /// Plain state like ClientIds: not stored in PropertyCollection and not reset by
        /// InitalizePropertyCollection. AllValid and IsStatisticMode start false, and Mode starts
        /// at its enum's zero value.
        /// </summary>
        public Boolean AllValid { get; set; }

        public Boolean IsStatisticMode { get; set; }

        public ManagerMode Mode { get; set; }

        /// <summary>
        /// Kept in a field rather than in PropertyCollection, starting at Undefined.
        /// InitalizePropertyCollection does not reset it, so Clear in this class leaves the chosen
        /// table in place.
        /// </summary>
        private BookingTableToUse _bookingTableToUse = BookingTableToUse.Undefined;

        /// <summary>
		/// Describes which booking table to use for export (LineItems, ERP-Document positions or amounts).
		/// This affects the export and the field recognition modules.
		/// </summary>
		public BookingTableToUse BookingTableToUse
        {
            get
            {
                return this._bookingTableToUse;
            }
            // Setting the current value returns at once. Undefined is still assigned, after a
            // debug helper call with a message. The one refused change is LineItems to Amounts: a
            // current LineItems stays after setting Amounts, while LineItemsNotGrouped set to
            // Amounts does switch, since only LineItems is guarded.
            set
            {
                if (this._bookingTableToUse == value)
                {
                    //breakpoint, dedictated to increase performance only.
                    return;
                }
                
                if (value == BookingTableToUse.Undefined)
                {
                    CaptureThis.Common.Tools.DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(String.Format("BookingTableToUse wird auf {0} gesetzt", value));
                }

                if (value == BookingTableToUse.Amounts && this._bookingTableToUse == BookingTableToUse.LineItems)
                {
                    CaptureThis.Common.Tools.DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Wenn bereits auf Positionsdaten gesetzt war, dann darf nicht mehr zurückgesetzt werden!");
                    return;
                }

                this._bookingTableToUse = value;
            }
        }

        /// <summary>
        /// Not written by InitalizePropertyCollection, so a new container reads 1 January 1900
        /// until a load time is set. A stored value is unboxed directly as DateTime.
        /// </summary>
        public DateTime PropLastLoadOn
        {
            get
            {
                if (this.PropertyCollection != null
                    && this.PropertyCollection.ContainsKey("LastLoadOn"))
                {
                    return (DateTime)this.PropertyCollection["LastLoadOn"].Value;
                }
                else
                    return new DateTime(1900, 1, 1);

            }
            set
            {
                this.PropertyCollection["LastLoadOn"] = new DocumentProperty("LastLoadOn", value, true);
            }
        }

        public bool WaitInRecognition { get; set; }

        /// <summary>
        /// Reduces the DocumentFormat field to "Other_Document", "Electronic_Document" or the Key
        /// of a value row. A missing field, an unsupported text and any exception all give
        /// "Other_Document"; for example, a text of "Paper" logs "Unsupported Value: Paper" and
        /// returns "Other_Document". A value row's Key is returned without checking it against the
        /// two accepted texts.
        /// </summary>
        public String DocumentFormat
        {
            get
            {
                try
                {
                    DocumentField
                    @field = FieldCollection["DocumentFormat"];
                    // Handles a null entry. If the indexer instead throws for a missing key, the
                    // catch below gives the same result.
                    if (@field == null)
                    {
                        return "Other_Document";
                    }

                    IValueRow valmaprow = @field.InternalValue as IValueRow;
                    if (valmaprow != null)
                    {
                        return valmaprow.Key;
                    }
                    else
                    {
                        string result = @field.InternalValue.ToStringByDefaultFormat();
                        if (result == "Other_Document" || result == "Electronic_Document")
                        {
                            return result;
                        }

                        _log.Error("Unsupported Value: " + result);
                        return "Other_Document";
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }
                return "Other_Document";
            }
        }

        /// <summary>
        /// Hier werden die Datenbestände AufFelder und Positionen aus <paramref name="other"/> uebernommen.
        /// </summary>
        /// <param name="other">Die Quelle</param>
        /// <param name="doNotOverrideExistingValues">Wenn true, dann nur die Eintraege uebernehmen, die fehlen</param>
        public void MergeFieldAndTableData(DocumentContainer other, Boolean doNotOverrideExistingValues = false)
        {
            // A null source leaves this container unchanged.
            if (other != null)
            {
                // The file name and barcode are copied whenever the source's value is not blank,
                // even when doNotOverrideExistingValues is true. A blank source value never clears
                // the target's value.
                if (!string.IsNullOrWhiteSpace(other.OriginalDocumentFileName))
                {
                    this.OriginalDocumentFileName = other.OriginalDocumentFileName;
                }

                if (!string.IsNullOrWhiteSpace(other.Barcode))
                {
                    this.Barcode = other.Barcode;
                }

                if (other.FieldCollection != null)
                {
                    // Keys already present are skipped when doNotOverrideExistingValues is true.
                    // Otherwise the old entry is removed first, so the following Add does not fail
                    // on a duplicate key and the source's field takes its place.
                    foreach (var item in other.FieldCollection)
                    {
                        if (this.FieldCollection.ContainsKey(item.Key))
                        {
                            if (doNotOverrideExistingValues)
                                continue;
                            else
                                this.FieldCollection.Remove(item.Key);
                        }
                        this.FieldCollection.Add(item.Key, item.Value);
                    }
                }

                // Tables follow the same rule as fields: with doNotOverrideExistingValues,
                // existing table names keep their data; otherwise the source's table replaces
                // them.
                if (other.LineItemData != null)
                {
                    foreach (var item in other.LineItemData)
                    {
                        if (this.LineItemData.ContainsKey(item.Key))
                        {
                            if (doNotOverrideExistingValues)
                                continue;
                            else
                                this.LineItemData.Remove(item.Key);
                        }
                        this.LineItemData.Add(item.Key, item.Value);
                    }
                }

                // Pages ignore doNotOverrideExistingValues and always take the source's page for
                // each number. With pages 1 and 2 here and 2 and 3 in the source, the result holds
                // page 1 from here and pages 2 and 3 from the source.
                if (other.PageCollection != null)
                {
                    foreach (KeyValuePair<int, DocumentPage> keyValuePair in other.PageCollection)
                    {
                        if (!this.PageCollection.ContainsKey(keyValuePair.Key))
                        {
                            this.PageCollection.Add(keyValuePair.Key, keyValuePair.Value);
                            continue;
                        }
                        this.PageCollection[keyValuePair.Key] = keyValuePair.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Die Metode klassifiziert die <see cref="DocumentFiles"/>, die im <see cref="DocumentContainer"/>
        /// vorhanden sind. Es setzt Attachment-Dokumente auf ZugferdPdf-Attachments um, 
        /// wenn die Parent-Dokumente Zugferd-Pdfs sind. Ebenfalls markiert es Xml-Dokumente, die im Zugferd-Prozess
        /// einer Pdf als CII- oder UBL- oder Factur-X-Xml identifiziert wurden. Wir brauchen es für Dashboard-Features.
        /// Die Metode gehört als eine temporäre Lösung, wird in alle Verarbeitungsprozessen einbezogen zu werden.
        /// </summary>
        public void ClassifyDocumentContainerFilesByAttachments()
        {
            // Runs two passes over DocumentFiles. The first marks a Pdf parent as ZugferdPdf when
            // one of its attachments is FacturXXml, IPENXml or ZugferdPdfIPENXmlAttachment, and
            // the second marks every IPENXml child of a ZugferdPdf as ZugferdPdfIPENXmlAttachment.
            // For example, Pdf row 10 with attachment row 11 typed IPENXml and ParentRowId 10 ends
            // with row 10 as ZugferdPdf and row 11 as ZugferdPdfIPENXmlAttachment. The order
            // matters, because the second pass relies on parents retagged by the first.
            try
            {
                // The query is lazy and is evaluated as the loop runs. Retagging file types inside
                // the loop does not change which files it yields, since it filters on IsAttachment
                // only.
                var attachments = DocumentFiles.Where(documentFile => documentFile.IsAttachment);
                foreach (DocumentContainerFile attachedFile in attachments)
                {
                    FileType attachedFileType = attachedFile.GetFileType();

                    //prüft, ob es eine attached Datei gefunden werden kann
                    DocumentContainerFile parentFile = DocumentFiles.FirstOrDefault(documentFile => documentFile.RowId.Equals(attachedFile.ParentRowId));
                    // An attachment whose parent row is not in this container is skipped, and no
                    // file is retagged for it.
                    if (parentFile == null)
                    {
                        continue;
                    }

                    // This inner try keeps one file's failure from stopping the remaining
                    // attachments: the error is logged and the loop continues.
                    try
                    {
                        FileType parentFileType = parentFile.GetFileType();
                        if (parentFileType == FileType.Pdf
                            && (attachedFileType == FileType.FacturXXml || attachedFileType == FileType.ZugferdPdfIPENXmlAttachment || attachedFileType == FileType.IPENXml))
                        {
                            parentFile.WriteFileType(FileType.ZugferdPdf);
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }

                // Evaluated lazily after the first pass, so PDFs retagged there are included.
                // Children are matched by ParentRowId alone, without checking IsAttachment.
                var zugferdPdfFiles = DocumentFiles.Where(documentFile => documentFile.GetFileType() == FileType.ZugferdPdf);
                foreach (var zugferdPdfFile in zugferdPdfFiles)
                {
                    var attachedFiles = DocumentFiles.Where(documentFile => documentFile.ParentRowId == zugferdPdfFile.RowId);
                    foreach (var attachedFile in attachedFiles)
                    {
                        if (attachedFile.GetFileType() == FileType.IPENXml)
                        {
                            attachedFile.WriteFileType(FileType.ZugferdPdfIPENXmlAttachment);
                        } //Factur-X-XML wird schon während der initialen Erkennung erkannt.
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure outside the per-attachment block ends the method after logging.
                // Retaggings already written stay in place, and nothing is rethrown.
                _log.Error(ex);
            }
        }
    }
}

/*
 * Exports one document container as files plus a VALDERO XML, and gives derived exports the
 * helpers they need to build that XML. Process checks the doctype, stores the document, profile,
 * client and field mappings in shared fields, writes each exported file, then saves the result of
 * the overridable WriteXDocument beside the first written file. The helpers fill file and ID
 * nodes, normalise amount and discount text, and resolve virtual nodes from the creation time or
 * from the invoice-type rules. InvoiceTypeMapping picks a two-letter code from the SubDoctype
 * setting, or else from the doctype, the sign of the gross amount or a default, with the presence
 * of an order choosing between each pair. Helpers that read the shared fields work only after
 * Process has set them.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Mail;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Util;
using Ninject;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Net.Mail;
using System.Xml.Linq;
using valreza.CaptureThis.Common.Recognition.LineItems;


namespace valreza.VALDERO.InvoiceControl;

/// <summary>
/// Shared base for the VALDERO exports: holds the field mappings and the document, profile and client
/// being exported, and derives the values that no recognised field supplies.
/// </summary>
public abstract class VALDEROExportBase : StandardExportBase
{
    /// <summary>
    /// Process sets this only while it is null or empty, so it holds the path of the first exported
    /// file, and the XML file name is derived from it.
    /// </summary>
    protected string _lastProcessedFilename;
    /// <summary>
    /// Built by InitFieldMappings in Process for the client's external number;
    /// GetMappingsForValderoNode filters it per parent node.
    /// </summary>
    internal List<ValrezaValderoMapping> _fieldMappings;
    protected DocumentContainer _documentContainer;
    protected Profile _profile;
    protected Client _client;

    /// <summary>
    /// Resolved from the global kernel when the instance is created; WriteLog writes through it.
    /// </summary>
    private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
    private static readonly ILog _log = LogManager.GetLogger(typeof(VALDEROExportBase));

    public string LastProcessedFilename
    {
        get
        {
            return _lastProcessedFilename;
        }
    }

    /// <summary>
    /// Exact, case-sensitive match on the two internal field names; every other field counts as not
    /// a date.
    /// </summary>
    protected bool IsDate(KeyValuePair<string, DocumentField> documentField)
    {
        return documentField.Value.InternalNameOfField == "InvoiceDate" || documentField.Value.InternalNameOfField == "AccountingPeriod";
    }

    /// <summary>
    /// Reads PropCreationTime directly, without the year fallback of GetCreationTime; the value is
    /// the barcode, an underscore and the time in the pattern yyyyMMdd_hhmmss.
    /// </summary>
    protected void SetExtId(XElement node)
    {
        node.Value = Barcode + "_" + _documentContainer.PropCreationTime.ToString("yyyyMMdd_hhmmss");
    }

    protected void SetFileName(XElement node, string documentExportFileName)
    {
        node.Value = Path.GetFileName(documentExportFileName);
    }

    protected void SetFiletype(XElement node, string documentExportFileName)
    {
        var hlp = GetExtensionForSAP(documentExportFileName);
        node.Value = hlp;
    }

    /// <summary>
    /// The extension is upper-cased and its dots trimmed, so "scan.pdf" gives "PDF" and a name
    /// without an extension gives an empty string. A longer extension containing XML becomes "XML";
    /// any other longer one is logged and cut to three letters, so ".tiff" gives "TIF".
    /// </summary>
    protected String GetExtensionForSAP(string documentExportFileName)
    {
        var docType = Path.GetExtension(documentExportFileName).ToUpper().Trim(new[] { '.' });
        if (docType.Length > 3)
        {
            //eingescanntes XML-Bild
            if (docType.Contains("XML"))
            {
                docType = "XML";
            }
            else
            {
                _log.ErrorFormatOrConsole("Extension " + docType + " is not allowed (Maxlength=3)");
                docType = docType.Substring(0,3);
            }
        }
        return docType;
    }

    /// <summary>
    /// RemoveChars strips euro signs, spaces and hyphens, so "€ -1234.567" becomes "1234.567",
    /// parses, rounds to 1234.57 and is written with a dot whatever the culture. Text that fails to
    /// parse leaves 0 and yields "0". Math.Round rounds to even by default, so 2.345 gives 2.34.
    /// </summary>
    protected string ParseAmountValues(string value)
    {
        var result = "";
        decimal localAmount;
        localAmount = 0;
        //KONTRAIND-2113
        result = RemoveChars(value);
        decimal.TryParse(result, out localAmount);
        localAmount = Math.Round(localAmount, 2);
        result = localAmount.ToString(System.Globalization.CultureInfo.InvariantCulture);
        return result;
    }

    /// <summary>
    /// Same cleaning and rounding as ParseAmountValues, followed by a sign flip, so the returned
    /// value is never negative.
    /// </summary>
    protected string ParseDiscountValues(string value)
    {
        var result = "";
        decimal localAmount;
        localAmount = 0;
        //KONTRAIND-2113
        result = RemoveChars(value);
        decimal.TryParse(result, out localAmount);
        localAmount = Math.Round(localAmount, 2);
        if (localAmount < 0)
        {
            localAmount *= (-1);
        }
        result = localAmount.ToString(System.Globalization.CultureInfo.InvariantCulture);
        return result;
    }

    /// <summary>
    /// Matches on the VALDERO node name; the list is rebuilt on every call and the comparison is
    /// exact and case-sensitive.
    /// </summary>
    protected bool IsAmountNode(ValrezaValderoMapping mapping)
    {
        var result = false;
        // This matches on the VALDERO node name, while IsDiscountNode matches on the captured field
        // name.
        var amountMappings = new List<string>()
        {
            "InvTotalAmount",
            "InvNetAmount",
            "InvVatAmount",
            "ItemUnitPrice",
            "ItemAmount",
            "ItemQuantity",
            "ItemVatRate"
        };
        result = amountMappings.Contains(mapping.ValderoNode);
        
        return result;
    }

    /// <summary>
    /// Only the four captured discount fields match; AdditionalCharge fields, which share the
    /// CondValue node, do not.
    /// </summary>
    protected bool IsDiscountNode(ValrezaValderoMapping mapping)
    {
        var result = false;
        var discountMappings = new List<string>()
        {
            "Discount",
            "Discount2",
            "Discount3",
            "Discount4"
        };
        result = discountMappings.Contains(mapping.ValrezaField);

        return result;
    }

    /// <summary>Get all field mappings for an XML parent node</summary>
    protected List<ValrezaValderoMapping> GetMappingsForValderoNode(string parentValderoNode)
    {
        // Entries marked NODE_UNSETTED on either side are left out. A null ValderoParentNode would
        // throw here.
        return _fieldMappings.Where(x => x.IsValrezaFieldSetted && x.IsValderoNodeSetted && x.ValderoParentNode.Equals(parentValderoNode)).ToList();
    }

    /// <summary>Resolve values for VALDERO nodes, that seldom has no valreza mapping</summary>
    protected string ResolveVirtualNodeValues(ValrezaValderoMapping valrezaValderoMapping)
    {
        // Upper-casing makes the lookup case-insensitive. Any other node name is logged as a
        // warning and returns null, so callers must handle a null value.
        var nodeToResolve = valrezaValderoMapping.ValderoNode.ToUpper();
        switch (nodeToResolve)
        {
            case "INVOICETYPE":
                return InvoiceTypeMapping();
            case "DATE":
                return GetCreationTime().ToString("dd.MM.yyyy");
            case "TIME":
                return GetCreationTime().ToString("HH:mm:ss");
            case "RECEIPTDATE":
                return GetCreationTime().ToString("dd.MM.yyyy");
            case "CHANGE_TIME":
                return GetCreationTime().ToString("HH:mm:ss");
            case "CHANGE_DATE":
                return GetCreationTime().ToString("dd.MM.yyyy");
            default:
                _log.WarnFormat("No implementation for Nodename: {0}", nodeToResolve);
                return null;
        }
    }

    /// <summary>
    /// A year of 2000 or earlier, including an unset DateTime, is treated as missing and replaced
    /// by the local current time.
    /// </summary>
    protected DateTime GetCreationTime()
    {
        var dtTime = _documentContainer.PropCreationTime;
        if (dtTime.Year <= 2000)
            dtTime = DateTime.Now;
        return dtTime;
    }

    protected string InvoiceTypeMapping()
    {
        //MED-155: Doctype destinguish LI, IN, LC, CR
        var value = "";
        // The profile setting defaults to false; when it is on, SubDoctype is the only source of
        // the value.
        var setInvoiceTypeFromSubDoctype = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE, false);
        if (setInvoiceTypeFromSubDoctype)
        {
            var subDoctypeField = _documentContainer.GetResultByInternalName("SubDoctype");
            if (subDoctypeField != null)
            {
                value = subDoctypeField.InternalValueRow?.ExportValue;
            }
            if (string.IsNullOrWhiteSpace(value))
            {
                // With the setting on, a missing or blank SubDoctype cancels the export instead of
                // falling back to the other rules.
                throw new OperationCanceledException("InvoiceType is empty - SubDoctype is not set!");
            }
            WriteLog($"Set InvoiceType by SubDoctype to '{value}'", "Debug");
        }
        else
        { 
            // Decides the letter in each pair: LI rather than IN for invoices, and LC rather than
            // CR for credit notes, when an order number exists.
            var hasOrders = HasAnyOrder(_documentContainer);
            var doctypeService = IoC_Kernel.Kernel.Instance.TryGet<IDoctypeService>();
            var doctypeField = _documentContainer.GetDoctypeField();
            if (doctypeService != null && doctypeField != null)
            {
                Doctype foundDoctype = null;

                //Doctype gefunden per Wert im Doctype-Feld
                if (foundDoctype == null && !string.IsNullOrEmpty(doctypeField.Text))
                {
                    foundDoctype = doctypeService.TryGetDoctypeByName(doctypeField.Text);
                }
                //Doctype gefunden per DoctypeId
                if (foundDoctype == null && doctypeField.InternalValue is int Id)
                {
                    foundDoctype = doctypeService.GetDoctype(Id);
                }
                //Default-Doctype ermitteln, wenn noch kein Doctype gefunden wurde
                if (foundDoctype == null)
                {
                    // The profile's default doctype is the last resort when neither the name nor
                    // the ID finds one.
                    foundDoctype = doctypeService.GetDefaultDoctype(_profile);
                }
                if (foundDoctype.StandardDoctype.IsCreditNote())
                {
                    //gutschrift
                    if (hasOrders)
                        value = "LC";
                    else
                        value = "CR";
                }
                else if (foundDoctype.StandardDoctype.IsInvoice())
                {
                    //rechnung
                    if (hasOrders)
                        value = "LI";
                    else
                        value = "IN";
                }
                else
                {
                    // A doctype that is neither a credit note nor an invoice leaves value empty,
                    // so the gross-amount rule below decides.
                    _log.Warn($"{foundDoctype.StandardDoctype} is not known for VALDERO-InvoiceType");
                }
                if (!string.IsNullOrWhiteSpace(value))
                {
                    WriteLog($"Set InvoiceType by StandardDoctype '{foundDoctype.StandardDoctype}' to '{value}'", "Debug");
                }
            }
            // Reached when the doctype service or doctype field is missing, or when the doctype
            // gave no code.
            if (string.IsNullOrWhiteSpace(value))
            {
                //Warenwert Gesamt (Amount) ermitteln - MED-43/EMOD-754
                var grossField = _documentContainer.FieldCollection.Values.SingleOrDefault(x => x.InternalNameOfField != null && x.InternalNameOfField.Equals("Gross") && (x.InternalValue != null || x.Text != null));
                if (grossField != null)
                {
                    decimal amount;
                    amount = 0;
                    // InternalValue takes precedence over Text; Text is read only when
                    // InternalValue is null or blank.
                    if (grossField.InternalValue != null && !string.IsNullOrEmpty(grossField.InternalValue.ToString()) && !string.IsNullOrWhiteSpace(grossField.InternalValue.ToString()))
                    {
                        var fieldValue = RemoveChars(grossField.InternalValue.ToString());
                        decimal.TryParse(fieldValue, out amount);
                    }
                    else if (grossField.Text != null && !string.IsNullOrEmpty(grossField.Text) && !string.IsNullOrWhiteSpace(grossField.Text))
                    {
                        var fieldValue = RemoveChars(grossField.Text);
                        decimal.TryParse(fieldValue, out amount);
                    }
                    // A positive amount gives an invoice code and a negative one a credit code;
                    // zero or unparsable text leaves value empty for the default below.
                    if (amount > 0)
                    {
                        //rechnung
                        value = hasOrders ? "LI" : "IN";
                    }
                    else if (amount < 0)
                    {
                        //gutschrift
                        value = hasOrders ? "LC" : "CR";
                    }
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        WriteLog($"Set InvoiceType by Amount '{amount}' to '{value}'", "Debug");
                    }
                }
            }
            if (string.IsNullOrWhiteSpace(value))
            {
                // The last fallback always treats the document as an invoice, so this branch never
                // ends with an empty value.
                value = hasOrders ? "LI" : "IN";
                WriteLog($"Set InvoiceType {value} by default", "Warning");
            }
        }
        // These checks apply to every path, and in practice they catch a SubDoctype export value
        // that is longer than two characters, such as "LIX".
        if (string.IsNullOrWhiteSpace(value))
        {
            throw new OperationCanceledException("InvoiceType is empty");
        }
        if (value.Length > 2)
        {
            throw new OperationCanceledException("InvoiceType.Length is wrong: '" + value + "' - Allowed maximum is 2");
        }
        return value;
    }

    protected bool HasAnyOrder(DocumentContainer documentContainer)
    {
        // A non-blank head OrderNo is enough. Otherwise the method returns true if any row in any
        // line-item table with an OrderNo column has a non-blank cell in that column.
        var headDocumentField = documentContainer.GetResultByInternalName("OrderNo");
        if (headDocumentField != null && !string.IsNullOrWhiteSpace(headDocumentField.Text)) return true;
        foreach (var lineItemTable in documentContainer.LineItemData.Values)
        {
            var columnByInternalName = lineItemTable.GetColumnByInternalNameOrName("OrderNo");
            if (columnByInternalName != null)
            {
                foreach (var lineItemRow in lineItemTable)
                {
                    // Cells are matched by the ColumnName of the column found by internal name or
                    // name, not by the internal name itself.
                    var cells = lineItemRow.LinkedDataCells.Where(x => x.FieldName == columnByInternalName.ColumnName);
                    if (cells.Any(x=> !string.IsNullOrWhiteSpace(x.Text))) return true;
                }
            }
        }
        return false;
    }

    // KONTRAIND-2113: chars same as WBExtension
    protected string RemoveChars(string fieldValue) {
        // Every euro sign, space and hyphen is removed, so "- 1 234 €" becomes "1234", which also
        // drops the minus sign of a negative number. A null fieldValue throws at IndexOf.
        var listChar = new List<String> { "€", " ", "-" };
        foreach(var toDel in listChar)
        {
            // The search is ordinal and repeats after each removal until no occurrence is left.
            var index = fieldValue.IndexOf(toDel, StringComparison.Ordinal);

            while (index > -1) {
                 fieldValue = fieldValue.Remove(index, toDel.Length);
                 index = fieldValue.IndexOf(toDel, StringComparison.Ordinal);
            }
        }
        return fieldValue;
    }

    protected override void SendMail(string message)
    {
        var mailService = IoC_Kernel.Kernel.Instance.Get<IMailService>();
        // Sent in the end-user category with normal priority, using "VALDERO Export" as the first
        // argument.
        mailService.SendMail("VALDERO Export", MailCategory.Enduser, message, true, MailPriority.Normal);
    }

    //EMOD-755: Protokolling
    protected void WriteLog(string message)
    {
        WriteLog(message, "Info");
    }
    protected override void WriteLog(string message, string logtype = "Info")
    {
        // Without an ArchiveId nothing is written, so log calls made before Setup has provided one
        // are dropped.
        if (!string.IsNullOrEmpty(ArchiveId))
        {
            _logService.Insert(ArchiveId, message, Barcode, logtype, EnvironmentTools.UserName, "Standard VALDERO Export");
        }
    }

    /// <summary>
    /// Exports the document files of a supported doctype and writes the VALDERO XML beside the first
    /// of them, under the same name with the extension "xml".
    /// </summary>
    public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
    {
        // This is set before any check, so the normal export is skipped even when the doctype is
        // not supported and nothing is written.
        skipNormalExport = true;
        var document = documentContainer as DocumentContainer;
        if (document == null)
            throw new ArgumentException($"Parameter {nameof(documentContainer)} is no {nameof(DocumentContainer)}");
        if (!IsDocumentDoctypeSupportedByThisExport(document))
            return;

        // The shared fields are assigned here, before the files are written, because
        // WriteXDocument and the helpers it calls read them.
        Setup(document, "Standard VALDERO Export");
        _documentContainer = document;
        _profile = profile;
        _client = GetClient(document);
        _fieldMappings = InitFieldMappings(profile, GetClientExternalNumber(document));

        // The returned directory replaces the argument and receives both the document files and
        // the XML.
        directoryName = PrepareOutputDirectory(directoryName, profile, document);
        PrepareContainer(document, profile);

        var documentFileExportHelper = new DocumentFileExportHelper(profile, document);
        ResetFieldNames(document);
        foreach (DocumentContainerFile documentFile in document.DocumentFiles)
        {
            // Files flagged to be ignored are neither written nor considered for
            // _lastProcessedFilename.
            if (documentFile.IgnoreInExport())
                continue;
            var documentFilePath = documentFileExportHelper.WriteDocument(directoryName, WriteLog, documentFile);
            SetFileNameByFileType(document, documentFilePath, documentFile.GetFileType());
            if (string.IsNullOrEmpty(_lastProcessedFilename))
            {
                SetFileName(document, documentFilePath);
                _lastProcessedFilename = documentFilePath;
            }
        }

        // The XML takes the first file's path with its extension changed, so "out\doc.pdf" gives
        // "out\doc.xml".
        var xmlFileName = Path.ChangeExtension(_lastProcessedFilename, "xml");
        WriteXDocument().Save(xmlFileName);
        WriteLog(string.Format("Dokument wurde exportiert nach: {0}", xmlFileName));
    }

    /// <summary>The field mappings of this export, from the invoice mapping factory unless overridden.</summary>
    protected virtual List<ValrezaValderoMapping> InitFieldMappings(Profile profile, string clientExternalNumber)
    {
        // Virtual so that a derived export can supply a different mapping table for its document
        // kind.
        return new ValrezaValderoMappingFactory().InitFieldMappings(profile, clientExternalNumber);
    }

    internal List<ValrezaValderoMapping> ValrezaValderoMappings => _fieldMappings;

    /// <summary>Builds the VALDERO XML of the current document.</summary>
    protected virtual XDocument WriteXDocument()
    {
        // The base has no XML layout, so every export that reaches Process must override this
        // method.
        throw new NotSupportedException();
    }

    /// <summary>
    /// Config files are not used by these exports; the override throws if it is called.
    /// </summary>
    protected override ICollection<string> GetConfigFiles(Profile profile)
    {
        throw new NotSupportedException();
    }
}

internal static class VALDEROXDocumentExtensions
{
    /// <summary>The declaration every VALDERO XML starts with.</summary>
    internal static void SetVALDERODeclaration(this XDocument document)
    {
        // A null standalone value leaves the standalone attribute out of the declaration.
        document.Declaration = new XDeclaration("1.0", "UTF-8", null);
    }
}

/// <summary>
/// One row of a mapping table: a captured field name or marker, the VALDERO node it fills and that
/// node's parent.
/// </summary>
public class ValrezaValderoMapping
{
    public string ValrezaField { get; set; }
    /// <summary>
    /// Both Setted checks compare exactly against the NODE_UNSETTED marker.
    /// </summary>
    public bool IsValrezaFieldSetted { get { return !ValrezaField.Equals("NODE_UNSETTED"); } }
    public string ValderoNode { get; set; }
    public bool IsValderoNodeSetted { get { return !ValderoNode.Equals("NODE_UNSETTED"); } }
    public string ValderoParentNode { get; set; }
    /// <summary>
    /// NODE_VIRTUAL still counts as a set ValrezaField, so virtual entries pass
    /// GetMappingsForValderoNode and must be resolved by node name.
    /// </summary>
    public bool IsVirtual { get { return ValrezaField.Equals("NODE_VIRTUAL"); } }

    /// <summary>
    /// Leaves ValderoParentNode null.
    /// </summary>
    public ValrezaValderoMapping(string valrezaField, string valderoNode)
    {
        ValrezaField = valrezaField;
        ValderoNode = valderoNode;
    }

    public ValrezaValderoMapping(string valrezaField, string valderoNodeName, string valderoParentNodeName)
    {
        ValrezaField = valrezaField;
        ValderoNode = valderoNodeName;
        ValderoParentNode = valderoParentNodeName;
    }

    public override string ToString()
    {
        return ValrezaField + ", " + ValderoNode + ", " + ValderoParentNode;
    }
}

/*
 * Exports a recognized document as an XML file for the TallaDex target. Process validates the
 * container, runs the base preparation and writes the document file. It then builds an XML tree
 * with a description block, holding header metadata and configurable BTDOLLAR fields, and a single
 * obj_ERKONTROLLE record. That record's nested objlist_ERSPLITT holds one entry per
 * accounting-table row that has a net amount. The XML is saved beside the document file with its
 * extension changed to xml, and is optionally copied to the log directory. Amounts are formatted
 * through one lazily created culture, credit notes are sign-inverted, and empty elements are
 * flagged with an isnull attribute.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.ImportExport.DocumentContainerExport;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using valreza.CaptureThis.Common.Tools;

namespace valreza.TallaDex
{
    /// <summary>
    /// Prozessiert die Übergabedateien nur XML.
    /// </summary>
    [Programmability("TallaDex XML - Export", 999999)]
    public class XmlExport : StandardExportBase, IPreExportFileProcessing
    {
        /// <summary>
        /// Used by GetValueListKey, GetAsDecimal, GetAsDateTime and GetAsPeriod, which log read
        /// failures here instead of passing them to HandleException.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(XmlExport));
        /// <summary>
        /// Backing field for FormatProviderForExport; stays null until the first amount is
        /// formatted.
        /// </summary>
        private IFormatProvider _formatProviderForExport;
        /// <summary>
        /// Set at the start of each Process call; WriteCopyToLogPath and
        /// AddAdditionalBTDollarFields read profile settings from it, so they rely on Process
        /// having run first.
        /// </summary>
        private Profile _profile;

        /// <summary>
        /// Culture for every "0.00" amount in the header and split rows, so the separators don't
        /// depend on the current culture of the running thread.
        /// </summary>
        private IFormatProvider FormatProviderForExport
        {
            get
            {
                if (_formatProviderForExport == null)
                {
                    // Built once from LCID 1031 and cached; later reads return the same instance.
                    _formatProviderForExport = CultureInfo.GetCultureInfo(1031);
                 }
                return _formatProviderForExport;
            }
        }
         /// <summary>
         /// Path of the document file written in Setup; the XML path is derived from it.
         /// </summary>
         public string DocumentFilePath { get; private set; }
        /// <summary>
        /// Set in Process to DocumentFilePath with the extension changed to xml; WriteCopyToLogPath
        /// also takes the log copy's file name from it.
        /// </summary>
        public string MetaFilePath { get; set; }

        /// <summary>
        /// skipNormalExport is set to true before the doctype check, so the base export is skipped
        /// even when this export returns early for an unsupported doctype and writes nothing. A
        /// null container, a non-DocumentContainer object or a missing FieldCollection throws
        /// before any file is written.
        /// </summary>
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            if (documentContainer == null)
                throw new ArgumentNullException("documentContainer");

            _profile = profile;
            skipNormalExport = true;

            var document = documentContainer as DocumentContainer;

            if (document == null)
                throw new ArgumentException("Parameter documentContainer is no DocumentContainer");

            if (document.FieldCollection == null)
                throw new ArgumentException("document.FieldCollection is null");

            if (!IsDocumentDoctypeSupportedByThisExport(document))
                return;

            // Setup must run before the extension change below, because MetaFilePath is derived
            // from the DocumentFilePath that Setup assigns.
            Setup(directoryName, profile, document);

            MetaFilePath = System.IO.Path.ChangeExtension(DocumentFilePath, "xml");
            WriteLog("Starte Export nach: " + MetaFilePath, "Info");
            XElement invoiceRootNode = CreateXmlDocument(document);

            // The main XML is saved before the optional log copy, so a failure in the copy cannot
            // keep it from being written.
            invoiceRootNode.Save(MetaFilePath);

            WriteCopyToLogPath(invoiceRootNode);

            WriteLog("Dokument wurde exportiert nach: " + MetaFilePath, "Info");
        }

        /// <summary>
        /// Writes the document file into the profile's export directory; the XML goes next to it.
        /// </summary>
        private void Setup(string directoryName, Profile profile, DocumentContainer document)
        {
            // The base setup with this export's display name runs first. PrepareOutputDirectory
            // may return a different directory, and that result is the one used for writing.
            Setup(document, "TallaDex XML Export");
            directoryName = PrepareOutputDirectory(directoryName, profile, document);
            PrepareContainer(document, profile);
            // The helper writes the document file and returns its path, which Process later turns
            // into the XML path; SetFileName records that path on the container.
            DocumentFilePath = new DocumentFileExportHelper(profile, document).WriteDocument(directoryName, WriteLog);
            SetFileName(document, DocumentFilePath);
        }

        /// <summary>
        /// The XML is built in code; no configuration files go to the base export.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>();
        }

        private void WriteCopyToLogPath(XElement invoiceRootNode)
        {
            try
            {
                // The copy is off unless the profile sets this custom flag; the default is false.
                var writeToLogPath = _profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.TallaDex_WriteExportCopyToLogPath, false);
                if (writeToLogPath)
                {
                    var logPath = AF.Common.Logging.LogHelper.GetLogDirectory();
                    // The log directory is created when missing, so Save does not fail on an
                    // absent folder.
                    if (!Directory.Exists(logPath))
                        Directory.CreateDirectory(logPath);
                    // The copy keeps the XML's file name, so a later export with the same name
                    // overwrites it.
                    var metaFilePath = Path.Combine(logPath, Path.GetFileName(MetaFilePath));
                    WriteLog("Dokument wird als LOG exportiert nach: " + metaFilePath, "Debug");
                    invoiceRootNode.Save(metaFilePath);
                    WriteLog("Dokument wurde als LOG exportiert nach: " + metaFilePath, "Debug");
                }
            }
            catch (Exception ex)
            {
                // Any failure here goes to HandleException and leaves the already saved main XML
                // in place.
                HandleException(ex);
            }
        }

        private XElement CreateXmlDocument(DocumentContainer container)
        {
            // Result shape: the root bausuappserver holds description and objlist_ERKONTROLLE,
            // which wraps exactly one obj_ERKONTROLLE record.
            var rootNode = new XElement("bausuappserver");
            XElement description = CreateDescriptionXElement(container);
            rootNode.Add(description);
            var documentXElement = CreateDocumentXElement(container);

            rootNode.Add(new XElement("objlist_ERKONTROLLE", documentXElement));

            return rootNode;
        }

        private XElement CreateDescriptionXElement(DocumentContainer container)
        {
            var descriptionElement = new XElement("description");
            descriptionElement.Add(new XElement("type", 5));
            // The client's external number is written as mandant. It also selects the
            // client-specific or global list of additional BTDOLLAR fields below.
            var clientExternalNumber = GetClientExternalNumber(container);
            descriptionElement.Add(new XElement("mandant", clientExternalNumber));
            // PropCreationTime is written as is here, unlike in CreateDocumentXElement, which
            // replaces DateTime.MinValue with the current time.
            descriptionElement.Add(new XElement("datum", container.PropCreationTime.ToString("dd.MM.yyyy")));
            descriptionElement.Add(new XElement("text", container.Barcode));
            descriptionElement.Add(new XElement("BTDOLLARDokumenttyp", GetDoctypeNameForExport(container)));
            descriptionElement.Add(new XElement("BTDOLLARUnterdokumenttyp", GetAsText(container, "SubDoctype", 255)));
            // Several delivery note numbers become one semicolon-separated string of at most 1000
            // characters.
            var deliveryNoteNr = GetMultiValueAsText(container, "DeliveryNoteNumber", 1000);
            descriptionElement.Add(new XElement("BTDOLLARLieferscheinnummer", deliveryNoteNr));
            
            descriptionElement.Add(new XElement("BTDOLLARBestellnummer", GetMultiValueAsText(container, "OrderNo", 1000)));
            var deleted = GetAsText(container, "DocumentDeleted", 255);
            // A blank deletion flag is written as false, so this element is never empty.
            if (string.IsNullOrWhiteSpace(deleted))
                deleted = "false";
            descriptionElement.Add(new XElement("BTDOLLARLoeschvermerk", deleted));

            var deletedComment = GetAsText(container, "DocumentDeletedComment", 1000);
            descriptionElement.Add(new XElement("BTDOLLARLoeschvermerk_Kommentar", deletedComment));
            descriptionElement.Add(new XElement("BTDOLLARAbsendername", GetAsText(container, "SenderName", 255)));

            // Added last, so configured BTDOLLAR elements follow the fixed ones in the output.
            AddAdditionalBTDollarFields(container, clientExternalNumber, descriptionElement);

            return descriptionElement;
        }

        /// <summary>
        /// Zum Profil können ein- oder mehrere Stelle hinzugefügt werden und mit einem Parameter gesteuert werden, welche zusätzlichen Informationen
        /// aus welchem Feld in die BT_Dollar Felder geschrieben werden.
        /// Erwartet Informationen in dieser Form: ExportName=InputParamterName:Format, also z.B. Stadt=City:000, ExportName=InputParamterName, State=State, CreditorKey=CreditorKey:000
        /// </summary>
        /// <param name="container"></param>
        /// <param name="clientExternalNumber"></param>
        /// <param name="descriptionElement"></param>
        private void AddAdditionalBTDollarFields(DocumentContainer container, string clientExternalNumber, XElement descriptionElement)
        {
            try
            {
                // Values are read for the client with a fallback to global values. An exception at
                // this level skips all additional fields but does not stop the export.
                var additionalFields = _profile.GetCustomSettingValuesForClientOrGlobal(ProfileCustomSettingConstants.TallaDex_Additional_BTDOLLAR_Fields, clientExternalNumber);
                foreach (var info in additionalFields)
                {
                    try
                    {
                        // Without '=', the whole entry is both the BTDOLLAR suffix and the field
                        // name, and a colon in it is not treated as a format.
                        string fieldName = info;
                        string btDOllarKey = info;
                        string format = null;
                        if (info.Contains("="))
                        {
                            // Only the first two parts of each split are used: "Stadt=City:000"
                            // gives key Stadt, field City and format 000, and text after a second
                            // '=' or ':' is dropped.
                            var fieldNames = info.Split('=');
                            btDOllarKey = fieldNames[0];
                            fieldName = fieldNames[1];
                            if (fieldName.Contains(":"))
                            {
                                var formatInfo = fieldName.Split(':');
                                fieldName = formatInfo[0];
                                format = formatInfo[1];
                            }
                        }

                        // The value is read as object, so a field of any type can be formatted
                        // below.
                        object value = GetInternalValueForFieldByRowOrDocument<object>(container, fieldName);
                        if (value != null)
                        {
                            string valueString = null;
                            if (string.IsNullOrWhiteSpace(format))
                            {
                                valueString = value.ToStringByDefaultFormat();
                            }
                            else
                            {
                                // string.Format is called without a provider, so the current
                                // culture applies here, not FormatProviderForExport; e.g. a value
                                // of 7 with format 000 gives "007".
                                valueString = string.Format("{0:" + format + "}", value);
                            }

                            // Null or blank results add no element, so an absent field leaves no
                            // empty BTDOLLAR tag.
                            if (!string.IsNullOrWhiteSpace(valueString))
                            {
                                descriptionElement.Add(new XElement("BTDOLLAR" + btDOllarKey, valueString));
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        // Per-entry handler: a bad entry is reported with its text, and the loop
                        // continues with the next entry.
                        HandleException(exp, "Error at " + info);
                    }
                }

            }
            catch (Exception exp)
            {
                HandleException(exp, "Error Processing AdditionalBTDollarFields to XML");
            }
        }

        private XElement CreateDocumentXElement(DocumentContainer container)
        {
            // Computed once and applied to brutto, netto, skfbetrag and steuerbetrag of this
            // record; the split rows use each row's own DebitAndCreditSign instead.
            var mustInvertAmount = MustInvertAmounts(container);

            var xElement = new XElement("obj_ERKONTROLLE");
            xElement.Add(new XAttribute("action", "insertupdate"));
            // GetAsText cuts values to the given length, so abteilung, hauptkonto and gegenkonto
            // hold at most eight characters.
            xElement.Add(new XElement("abteilung", GetAsText(container, "WorkflowStep1User", 8)));
            xElement.Add(new XElement("beleg", container.Barcode));
            xElement.Add(new XElement("hauptkonto", GetAsText(container, "SupplierRefId", 8)));
            xElement.Add(new XElement("gegenkonto", GetAsText(container, "PostingAccount", 8)));

            var extBelegNr = GetDocumentNumber(container); 
            // The external document number is limited to 15 characters.
            xElement.Add(new XElement("extbelegnr", extBelegNr.Truncate(15)));
            var belegdatum = GetAsDateTime(GetDocumentDate(container));
            xElement.Add(new XElement("belegdatum", belegdatum));
            // Written raw from the result value; a null gives an empty element that
            // AddIsNullIfEmpty later marks.
            xElement.Add(new XElement("ft", container.GetResultInternalValue("PaymentDueDays"))); //Fälligkeit in Tagen

            var brutto = GetAsDecimal(container, "Gross", mustInvertAmount);
            xElement.Add(new XElement("brutto", brutto));
            xElement.Add(new XElement("netto", GetAsDecimal(container, "NetTotal", mustInvertAmount)));

            var taxKey = GetTaxRateKey(container);
            xElement.Add(new XElement("steuersatzid", taxKey));
            var skstaffel = GetValueListKey(container, "PaymentConditionDocument");
            xElement.Add(new XElement("skstaffel", skstaffel)); //Skontostaffel

            var skfbetrag = GetAsDecimal(container, "TotalEarlyPaymentDiscountableGross", mustInvertAmount);
            // When the discountable gross is missing, the already formatted and possibly inverted
            // gross string is reused.
            if (string.IsNullOrWhiteSpace(skfbetrag))
            {
                skfbetrag = brutto;
            }

            xElement.Add(new XElement("skfbetrag", skfbetrag));
            xElement.Add(new XElement("steuerbetrag", GetAsDecimal(container, "VatTotal", mustInvertAmount)));

            var senderName = GetAsText(container, "SenderName", 255);
            xElement.Add(new XElement("text", senderName));
            xElement.Add(new XElement("periode", GetAsPeriod(container, "AccountingPeriod")));
            xElement.Add(new XElement("kost", GetValueListKey(container, "CostCentre")));
            var erfDate = container.PropCreationTime;
            // An unset creation time (DateTime.MinValue) is replaced by the current time, which
            // also becomes the eingangsdatum fallback below.
            if (erfDate == DateTime.MinValue)
            {
                erfDate = DateTime.Now;
            }
            xElement.Add(new XElement("erfdatum", erfDate.ToString("dd.MM.yyyy")));
            xElement.Add(new XElement("ktr", GetValueListKey(container, "CostObject")));

            // Prefers PaymentValueDate and falls back to erfDate.
            var eingangsDatum = base.GetInternalValueForFieldByRowOrDocument<DateTime?>(container, "PaymentValueDate") ?? erfDate;
            xElement.Add(new XElement("eingangsdatum", eingangsDatum.ToString("dd.MM.yyyy")));
            xElement.Add(new XElement("herkunft", "0"));
            xElement.Add(new XElement("flag", "0"));
            xElement.Add(new XElement("koa", GetValueListKey(container, "CostType"))); //Kostenart
            xElement.Add(new XElement("datumerfassung", DocumentContainer.PropLastChangeOn.ToString("dd.MM.yyyy")));
            // Runs before the split table is added, so it marks only this record's own fields; the
            // split rows are marked separately in CreateSplitTable.
            AddIsNullIfEmpty(xElement);

            // The header tax key is passed on, so split rows add their own key when it is the "99"
            // fallback.
            var splitTable = CreateSplitTable(taxKey);
            xElement.Add(splitTable);

            return xElement;
        }

        /// <summary>
        /// Only credit notes are inverted, and only while Gross is not negative. A credit note with
        /// Gross 100 exports -100.00, one whose Gross is already -100 keeps its sign, and other
        /// documents never invert.
        /// </summary>
        private bool MustInvertAmounts(DocumentContainer container)
        {
            var isCreditNote = IsCreditNote(container);
            bool mustInvertAmount = isCreditNote;
            //Eine Gutschriftt, mit Vorzeichen ist als solche gar keine, also werden die nicht invertiert
            var gross = GetInternalValueForFieldByRowOrDocument<decimal?>(container, "Gross");
            if (gross != null && gross < 0)
            {
                mustInvertAmount = false;    
            }

            return mustInvertAmount;
        }

        /// <summary>
        /// Das Talladex spezialfeld macht bei manchen Feldern Probleme, gerade bei Decimal, daher setzen wir ungefüllte Felder explizit auf null.
        /// Dann weiss das Spezialfeld schon Bescheid.
        /// </summary>
        /// <param name="content"></param>
        private void AddIsNullIfEmpty(XElement content)
        {
            // Only direct child elements are checked, not attributes such as action. Value covers
            // all nested text, so an element holding only blank text counts as empty. A second
            // call on the same element would add a duplicate isnull attribute, which XElement
            // rejects.
            foreach (var child in content.Elements())
            {
                if (child.IsEmpty || string.IsNullOrWhiteSpace(child.Value))
                {
                    child.Add(new XAttribute("isnull", true));
                }
            }
        }

        private string GetAsText(DocumentContainer documentContainer, string internalName, int maxLength, LineItemDataRow lineItemDataRow = null)
        {
            try
            {
                // Null becomes "", and longer text is cut to maxLength, e.g. "ABCDEFGHIJ" with 8
                // gives "ABCDEFGH". On any exception HandleException is called and "" is returned.
                var result = GetInternalValueForFieldByRowOrDocument<string>(documentContainer, internalName, lineItemDataRow) ?? "";
                if (result.Length > maxLength)
                {
                    result = result.Substring(0, maxLength);
                }
                return result;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return string.Empty;
        }

        private string GetMultiValueAsText(DocumentContainer documentContainer, string internalName, int maxLength)
        {
            try
            {
                var field = documentContainer.GetFieldByInternalName(internalName);
                if (field != null)
                {
                    var values = field.GetMultipleTextValues();
                    // Values are joined with ';', then all spaces are removed and line breaks are
                    // turned into ';'. For example, "LS 1" and "LS 2" give "LS1;LS2". Truncation
                    // happens after this cleanup.
                    var result = string.Join(";", values).Replace(" ", "").Replace(Environment.NewLine, ";");                 
                    if (result.Length > maxLength)
                    {
                        result = result.Substring(0, maxLength);
                    }
                    return result;
                }
                // A field missing from the container gives an empty string rather than an error.
                return string.Empty;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return string.Empty;
        }
        
        private string GetValueListKey(DocumentContainer documentContainer, string internalName, LineItemDataRow lineItemDataRow = null)
        {
            try
            {
                var value = GetInternalValueForFieldByRowOrDocument<string>(documentContainer, internalName, lineItemDataRow);
                // Returns the stored key unchanged, or "" for null; errors are only logged.
                return value ?? "";
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return string.Empty;
        }

        private string GetAsDecimal(DocumentContainer documentContainer, string internalName, bool mustInvertAmount, LineItemDataRow lineItemDataRow = null)
        {
            try
            {
                // For example, 1234.5 with mustInvertAmount gives -1234.50 in the export culture's
                // format. A null value returns "", so the element is later marked isnull.
                var value = GetInternalValueForFieldByRowOrDocument<decimal?>(documentContainer, internalName, lineItemDataRow);
                if (value != null)
                {
                    if (mustInvertAmount)
                    {
                        value *= -1m;
                    }
                    return value.Value.ToString("0.00", FormatProviderForExport);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads a nullable date field and formats it through the static overload; read errors are
        /// logged and give "".
        /// </summary>
        private string GetAsDateTime(DocumentContainer documentContainer, string internalName, LineItemDataRow lineItemDataRow = null)
        {

            try
            {
                var value = GetInternalValueForFieldByRowOrDocument<DateTime?>(documentContainer, internalName, lineItemDataRow);
                return GetAsDateTime(value);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Formats a value as dd.MM.yyyy and gives "" for null.
        /// </summary>
        private static string GetAsDateTime(DateTime? internalValue)
        {
            if (internalValue != null)
            {
                return internalValue.Value.ToString("dd.MM.yyyy");
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns year and month as yyyyMM, e.g. any day in March gives the four-digit year
        /// followed by 03. It returns "" when the field is unset or the read fails, and the return
        /// type is object, though the values are strings.
        /// </summary>
        private object GetAsPeriod(DocumentContainer documentContainer, string internalName, LineItemDataRow lineItemDataRow = null)
        {
            try
            {
                var value = GetInternalValueForFieldByRowOrDocument<DateTime?>(documentContainer, internalName, lineItemDataRow);
                if (value != null)
                {
                    return value.Value.ToString("yyyyMM");
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return string.Empty;
        }

        private string GetTaxRateKey(DocumentContainer documentContainer)
        {
            return GetTaxKeyFromTable(documentContainer);
        }

        private string GetTaxKeyFromTable(DocumentContainer documentContainer)
        {
            var allTaxKeys = new List<string>();
            // The table comes from the parameter, but each row's TaxRateKey is read through the
            // base DocumentContainer property. Null keys are added to the list as well.
            var accountingTable = documentContainer.GetTableByInternalName("AccountingTable");
            if (accountingTable != null)
            {
                foreach (var row in accountingTable.Rows)
                {
                    var taxKey = base.GetInternalValueForFieldByRowOrDocument<string>(DocumentContainer, "TaxRateKey", row);
                    allTaxKeys.Add(taxKey);
                }
            }
            // Keys are grouped by value, and the group returned by SingleOrDefaultSilent supplies
            // the key. When that yields no group or a blank key, "99" is used, which makes
            // CreateSplitTable write each row's own TaxRateKey.
            var groups = allTaxKeys.GroupBy(x => x);
            var mostCommonGroup = groups.SingleOrDefaultSilent();
            string taxKeyUsed = mostCommonGroup?.Key;
            if (string.IsNullOrWhiteSpace(taxKeyUsed))
            {
                taxKeyUsed = "99";
            }

            return taxKeyUsed;
        }

        private XElement CreateSplitTable(string taxRateKey)
        {
            // Rows come from the AccountingTable of the base DocumentContainer property; a missing
            // table yields an empty list with count 0.
            var splitTable = new XElement("objlist_ERSPLITT");
            int count = 0;
            var accountingTable = DocumentContainer.GetTableByInternalName("AccountingTable");
            if (accountingTable != null)
            {
                foreach (var row in accountingTable.Rows)
                {

                    var net = GetInternalValueForFieldByRowOrDocument<decimal?>(DocumentContainer, "PostingNet", row);
                    // Rows without PostingNet are skipped and not counted.
                    if (net != null)
                    {
                        // Sign "S" inverts the net, gross, VAT and discountable amount of this row
                        // only.
                        var mustInvert = GetInternalValueForFieldByRowOrDocument<string>(DocumentContainer, "DebitAndCreditSign", row) == "S";
                        if (mustInvert)
                        {
                            net *= -1;
                        }
                        var splitRow = new XElement("obj_ERSPLITT");
                        splitRow.Add(new XAttribute("action", "insertupdate"));
                        // These placeholder elements stay empty and receive isnull from
                        // AddIsNullIfEmpty.
                        splitRow.Add(new XElement("bbaenwnr"));
                        splitRow.Add(new XElement("bbstext"));
                        splitRow.Add(new XElement("dokrefid"));
                        splitRow.Add(new XElement("erkontrolleid"));
                        splitRow.Add(new XElement("id", "0"));
                        splitRow.Add(new XElement("infokost"));
                        splitRow.Add(new XElement("gegenkonto", GetInternalValueForFieldByRowOrDocument<string>(DocumentContainer, "PostingAccount", row)));
                        splitRow.Add(new XElement("netto", net.Value.ToString("0.00", FormatProviderForExport)));
                        splitRow.Add(new XElement("kost", GetInternalValueForFieldByRowOrDocument<string>(DocumentContainer, "CostCentre", row)));
                        splitRow.Add(new XElement("koa", GetInternalValueForFieldByRowOrDocument<string>(DocumentContainer, "CostType", row)));
                        splitRow.Add(new XElement("ktr", GetInternalValueForFieldByRowOrDocument<string>(DocumentContainer, "CostObject", row)));
                        // Quantity is never inverted, and a missing quantity is written as 0.
                        var menge = GetAsDecimal(DocumentContainer, "Quantity", false, row);
                        if (string.IsNullOrWhiteSpace(menge))
                        {
                            menge = "0";
                        }
                        splitRow.Add(new XElement("menge", menge));

                        // SenderName is read without the row, so every split row carries the same
                        // document-level text.
                        var senderName = GetAsText(DocumentContainer, "SenderName", 255);
                        splitRow.Add(new XElement("text", senderName));
                        splitRow.Add(new XElement("bbaperiode", GetAsPeriod(DocumentContainer, "AccountingPeriod", row)));
                        splitRow.Add(new XElement("aelenr", GetInternalValueForFieldByRowOrDocument<string>(DocumentContainer, "ArticleNo", row)));

                        var brutto = GetInternalValueForFieldByRowOrDocument<decimal?>(DocumentContainer, "PostingGross", row);
                        if (brutto != null)
                        {
                            if (mustInvert)
                            {
                                brutto *= -1;
                            }
                            splitRow.Add(new XElement("brutto", brutto.Value.ToString("0.00", FormatProviderForExport)));
                        }

                        // VAT falls back to gross minus net, computed after both were inverted, so
                        // the signs stay consistent: net 100 and gross 119 with sign S give -100,
                        // -119 and -19.
                        var vat = GetInternalValueForFieldByRowOrDocument<decimal?>(DocumentContainer, "PostingVat", row);
                        if (vat != null)
                        {
                            if (mustInvert)
                            {
                                vat *= -1;
                            }
                        }
                        else if (brutto != null)
                        {
                            vat = brutto - net;
                        }
                        // With neither VAT nor gross present, no steuerbetrag element is written.
                        if (vat != null)
                        {
                            splitRow.Add(new XElement("steuerbetrag", vat.Value.ToString("0.00", FormatProviderForExport)));
                        }

                        // A per-row tax key is added only when the header fell back to "99".
                        if (taxRateKey == "99")
                        {
                            splitRow.Add(new XElement("steuersatzid", GetInternalValueForFieldByRowOrDocument<string>(DocumentContainer, "TaxRateKey", row)));
                        }

                        // Read without the row, so the value is the same for each row but is
                        // inverted by this row's sign. If it is missing, the row's gross is used,
                        // and with no gross either the element stays empty and is marked isnull.
                        var skfbetrag = GetInternalValueForFieldByRowOrDocument<decimal?>(DocumentContainer, "TotalEarlyPaymentDiscountableGross");
                        if (skfbetrag != null)
                        {
                            if (mustInvert)
                            {
                                skfbetrag *= -1;
                            }
                        }
                        else
                        {
                            skfbetrag = brutto;
                        }
                        // The amount uses the same "0.00" export-culture formatting as the other
                        // amounts.
                        splitRow.Add(new XElement("skfbetrag", skfbetrag?.ToString("0.00", FormatProviderForExport)));
                        splitRow.Add(new XElement("flag", "0"));
                        AddIsNullIfEmpty(splitRow);

                        count++;

                        splitTable.Add(splitRow);
                    }
                }
            }
            // count equals the number of rows actually added and is set only after the loop.
            splitTable.Add(new XAttribute("count", count));

            return splitTable;
        }
    }
}

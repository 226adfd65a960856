namespace valreza.Alexa
{
    using valreza.AF.Common;
    using valreza.AF.Common.CSVImportExport;
    using valreza.AF.Common.Tools;
    using valreza.CaptureThis.Common.Assemblies;
    using valreza.CaptureThis.Common.Doctypes;
    using valreza.CaptureThis.Common.GLN;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Tools;
    using valreza.Completion.Converter;
    using valreza.Jalretor.WebServiceClients.Recognition;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.IServices.Addresses.Clients;
    using valreza.Learning.Core.IServices.Booking;
    using valreza.Learning.Core.IServices.CSVImportExport;
    using valreza.Learning.Core.IServices.Log;
    using valreza.Learning.Core.IServices.Programmability;
    using valreza.Learning.Domain.Entities.Doctypes;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.Entities.Recognition;
    using valreza.Learning.Domain.ValueObjects.Mail;
    using valreza.Learning.Domain.ValueObjects.Recognition;
    using valreza.Learning.Domain.ValueObjects.ValueLists;
    using valreza.Workflow.Core;
    using Ninject;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Net.Mail;
    using System.Reflection;
    using System.Text;
    using valreza.AF.Common.Logging;

    /// <summary>
    /// Import eines BTE-Files
    /// </summary>

    [Programmability("BTE File Import", 999999)]
    public class BteFileImport : ProgrammabilityBase, IPreInputFileProcessing
    {
        private string _barcode;
        private string _archiveId;
        public void Process(string fileName, Profile profile, object documentContainer, bool isAttatchment = false)
        {
            // Attachments are ignored entirely; only the main document file is imported.
            if (isAttatchment)
            {
                return;
            }

            if (profile == null) throw new ArgumentNullException("profile");
            if (documentContainer == null) throw new ArgumentNullException("documentContainer");

            // Nur BTE Files verarbeiten
            if (! fileName.EndsWith(_importFileExtension, StringComparison.InvariantCultureIgnoreCase))
            {
                // auf Kleinschreibung testen 
                fileName = Path.ChangeExtension(fileName, _importFileExtension);
                if (! File.Exists(fileName))
                {
                    _log.DebugFormat("{1} gilt nur für *.{0} Dokumente", _importFileExtension, this.GetType().Name);
                    return;
                }
            }
            var container = documentContainer as DocumentContainer;
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            _currentProfile = profile;
            var barcodeService = IoC_Kernel.Kernel.Instance.Get<IBarcodeService>();
            // The barcode and archive id must be set before any WriteLog call, because WriteLog
            // writes nothing while either is empty.
            _barcode = barcodeService.LoadBarcodeFromFileNameAndSetToContainer(container);
            _archiveId = container.Header.DocumentId.ToString();
            WriteLog("Start BTE Dokument Import", "Info");
            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            clientService.CreateClientNumberInContainer(container, _barcode);
            
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            // Only fields in this list can be written; WriteToDocumentContainer throws for any
            // internal name missing from it, which aborts the whole import.
            var relevantFields = profileService.GetRelevantFieldsForProfile(profile);

            var dtDyn = new DataTableForCsvImportExportCreatorForAlexa();
            var csvCfg = new CsvImportExportSettingsCreatorForAlexa();

            var csvImportService = IoC_Kernel.Kernel.Instance.Get<ICSVImportExportService>();

            // Each configuration file must exist under the Configuration directory, otherwise
            // CreateFromConfigurationFile throws before the input file is opened.
            var csvSettingsForKopfSatz = csvCfg.CreateFromConfigurationFile("AlexaExportConfigurationFiles\\AlexaExport_Kopfsatz.csv");
            var csvSettingsForKopfdaten = csvCfg.CreateFromConfigurationFile("AlexaExportConfigurationFiles\\AlexaExport_Kopfdaten.csv");
            var csvSettingsForInvKo2 = csvCfg.CreateFromConfigurationFile("AlexaExportConfigurationFiles\\AlexaExport_Kopfdaten2.csv");
            var csvSettingsForPos = csvCfg.CreateFromConfigurationFile("AlexaExportConfigurationFiles\\AlexaExport_Positionsdaten.csv");
            var csvSettingsForSum = csvCfg.CreateFromConfigurationFile("AlexaExportConfigurationFiles\\AlexaExport_Summendaten.csv");

            var sb = new StringBuilder();
            using (StreamReader file = new StreamReader(fileName))
            {
                string currentBlock = "";
                string blockContent = "";
                while (true)
                {
                    string currentLine = file.ReadLine();
                    
                    if (currentLine != null)
                    {
                        // A line whose prefix differs from the current block's closes that block:
                        // the lines gathered so far are parsed and mapped as one table before this
                        // line starts the next. Consecutive lines of the same type therefore form
                        // one multi-row table. An unrecognised line gets the type "NOT
                        // SUPPORTED!", which no other line type matches, so it is flushed on its
                        // own and yields no table.
                        if (!String.IsNullOrWhiteSpace(blockContent) && !currentLine.StartsWith(currentBlock))//Neuer Block wird anfangen aber es gibt einen Alten
                        {
                            var block = CreateDataTableAndFields(csvImportService, container, relevantFields, blockContent, currentBlock, csvSettingsForSum, csvSettingsForKopfdaten, csvSettingsForKopfSatz, csvSettingsForInvKo2, csvSettingsForPos);
                            
                            #region String builder
                            sb.AppendLine(DataTablePrinter.Print(block));
                            #endregion
                            blockContent = "";
                        }
                        blockContent = blockContent + currentLine + System.Environment.NewLine;
                        currentBlock = GetCurrentLineType(currentLine);
                    }
                    else
                    {
                        // At end of file the last gathered block has not been flushed by a
                        // following line, so it is parsed here. Without this step the final block
                        // (usually INVSUM, which sets the totals and VAT split) would never be
                        // mapped.
                        if (!String.IsNullOrWhiteSpace(blockContent) && !String.IsNullOrWhiteSpace(currentBlock))
                        {
                            var block = CreateDataTableAndFields(csvImportService, container, relevantFields, blockContent, currentBlock, csvSettingsForSum, csvSettingsForKopfdaten, csvSettingsForKopfSatz, csvSettingsForInvKo2, csvSettingsForPos);

                            #region String builder
                            sb.AppendLine(DataTablePrinter.Print(block));
                            #endregion
                            blockContent = "";
                        }
                    }
                    // The loop runs once more with a null line so the flush branch above executes
                    // before leaving.
                    if (currentLine == null) break; // FIN!
                }
                string txtContent = sb.ToString();
            }
            #region Intern Save

            // The raw file bytes are kept in the container regardless of how the fields were
            // mapped, so the complete input stays available with the document.
            container.ExtendedData.Add("BTE_FILE_FROM_IMPORT", File.ReadAllBytes(fileName));//kann auf Geschäftstelle ausgewertet werden
            #endregion
            #region BookingRecognition

            // Fields mapped from the file are converted to a recognition document, run through
            // booking recognition and post-processing, then converted back into the container
            // below.
            var converter = new RecognitionDocumentConverter();
            RecognitionDocument recognitionDocument = converter.Convert(container);
            var gooseBookingRecognition = IoC_Kernel.Kernel.Instance.Get<IBookingTableRecognitionService>();//Gans
            gooseBookingRecognition.Recognize(recognitionDocument, profile);

            BookingPostProcessing bte = new BookingPostProcessing();
            bte.Initialize(recognitionDocument);
            bte.Process(recognitionDocument, _currentProfile);

            // When post-processing cannot run dark, the newest recognition log entries for this
            // barcode are put into the exception text so the cause is visible without searching
            // the log.
            if (!recognitionDocument.CanProcessDark)
            {
                List<Learning.Domain.Entities.Log.LogEntry> logdata = _logService.GetLogEntriesByOtherInfo(_barcode, "Erkennung", "Neuste Revision");

                string text = GetText(logdata);

                throw new OperationCanceledException(string.Format("BookingPostProcessing failed! '{0}' See Log for Details", text));
            }

            if (!recognitionDocument.AllSafe)
            {
                _log.WarnFormat("Achtung es konnten nicht alle Felder bei dem Dokument '{0}' validiert werden!", _barcode);
            }

            // Writes the recognition results back into the container; the flags below are set only
            // after this succeeded.
            converter.Convert(container, recognitionDocument);
            #endregion
            container.CanProcessDark = true;
            container.AllValid = true;


            // The barcode field is filled from INVKOP column 46; a file without an INVKOP block,
            // or with an empty barcode there, is rejected here.
            var barcode = container.GetResultByInternalName("Barcode").Text;
            if(String.IsNullOrWhiteSpace(barcode)) throw new OperationCanceledException("Barcode wurde nicht in den Documentcontainer geschrieben!");


            WriteLog("BTE Dokument Import erfolgreich", "Success");
        }

        /// <summary>
        /// Formats each log entry as one line of time stamp, archive id, log type and message.
        /// </summary>
        private string GetText(List<Learning.Domain.Entities.Log.LogEntry> logdata)
        {
            var sb = new StringBuilder();
            foreach (var entry in logdata)
            {
                sb.AppendFormat("{0} {1} {2} {3}", entry.TimeStamp, entry.ArchiveId,entry.LogType,entry.Message);
                sb.AppendLine();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Maps a line to its record type by prefix. Anything else yields "NOT SUPPORTED!", which
        /// CreateDataTableAndFields does not handle and so returns null.
        /// </summary>
        private static string GetCurrentLineType(string currentLine)
        {
            string line;
            if (currentLine.StartsWith("BTEINV"))
                line = "BTEINV";
            else if (currentLine.StartsWith("INVKOP"))
                line = "INVKOP";
            else if (currentLine.StartsWith("INVKO2"))
                line = "INVKO2";
            else if (currentLine.StartsWith("INVPOS"))
                line = "INVPOS";
            else if (currentLine.StartsWith("INVSUM"))
                line = "INVSUM";
            else
                line = "NOT SUPPORTED!";
            return line;
        }

        /// <summary>
        /// Parses one block with the settings for its record type and maps its values into the
        /// container. Returns null for unsupported types, and then no fields are set.
        /// </summary>
        private DataTable CreateDataTableAndFields(ICSVImportExportService importService, DocumentContainer container, List<Field> relevantFields, string blockContent, string currentBlock, CSVImportExportSettings cfgSum, CSVImportExportSettings cfgKopfdaten, CSVImportExportSettings cfgKopfSatz, CSVImportExportSettings cfgINVKO2, CSVImportExportSettings cfgPos)
        {
            DataTable table = null;
            switch (currentBlock)
            {
                case "BTEINV":
                    table = importService.ImportDataFromContent(cfgKopfSatz, blockContent);
                    break;
                case "INVKOP":
                    table = importService.ImportDataFromContent(cfgKopfdaten, blockContent);
                    break;
                case "INVKO2":
                    table = importService.ImportDataFromContent(cfgINVKO2, blockContent);
                    break;
                case "INVPOS":
                    table = importService.ImportDataFromContent(cfgPos, blockContent);
                    break;
                case "INVSUM":
                    table = importService.ImportDataFromContent(cfgSum, blockContent);
                    break;
            }

            if (table != null)
            {
                // Names the table after the record type when the import left it unnamed, so log
                // and error messages can name the block.
                if (String.IsNullOrWhiteSpace(table.TableName)) table.TableName = currentBlock;
                SetFields(container, relevantFields, currentBlock, table);
            }
            return table;
        }

        private void SetFields(DocumentContainer container, List<Field> relevantFields, string currentBlock, DataTable table)
        {

            // Column indexes below are positions in the parsed table as defined by the
            // configuration files, not field numbers in the file.
            switch (currentBlock)
            {
                case "BTEINV":
                    #region BTE
                    // keine Relevanten Felder
                    #endregion
                    break;
                case "INVKOP":
                    #region INVKOP
                    // Must run first for INVKOP: it throws when no supplier is found, stopping the
                    // import before any other header field is written.
                    SetSenderNo(container, relevantFields, table); //Nur aus der 10
                    SetDoctype(container, table);//Nur aus der 1

                    WriteToDocumentContainer(container, relevantFields, table, 2, "InvoiceNumber");
                    WriteToDocumentContainer(container, relevantFields, table, 3, "InvoiceDate");
                    // Invoice date, accounting period and service date all come from column 3.
                    // Service date may be overwritten later by INVKO2 or INVPOS blocks when those
                    // carry a value.
                    WriteToDocumentContainer(container, relevantFields, table, 3, "AccountingPeriod");

                    WriteToDocumentContainer(container, relevantFields, table, 4, "PaymentValueDate");

                    WriteToDocumentContainer(container, relevantFields, table, 5, "DeliveryNoteNumber");

                    var vatExcl = GetCellData(table, 17);
                    WriteToDocumentContainer(container, relevantFields, table, 18, "CurrencyUnit");

                    WriteToDocumentContainer(container, relevantFields, table, 20, "PaymentCDiscount1Percent");

                    WriteToDocumentContainer(container, relevantFields, table, 37, "PaymentCDiscount1ToDate");

                    WriteToDocumentContainer(container, relevantFields, table, 40, "PaymentCDiscount2Percent");
                    WriteToDocumentContainer(container, relevantFields, table, 41, "PaymentCDiscount2ToDate");
                    WriteToDocumentContainer(container, relevantFields, table, 44, "PaymentDueDate");
                    WriteToDocumentContainer(container, relevantFields, table, 46, "Barcode");

                    WriteToDocumentContainer(container, relevantFields, table, 3, "ServiceDate");

                    #endregion
                    break;
                case "INVKO2":
                    #region INVKO2
                    // Failures in the optional INVKO2 and INVPOS mappings are only logged, so a
                    // missing column there does not abort the import.
                    try
                    {
                        var serviceDate = GetCellData(table,22);
                        if(serviceDate != System.DBNull.Value) WriteToDocumentContainer(container,relevantFields,serviceDate,"ServiceDate");
                    }
                    catch (Exception e)
                    {
                        _log.Warn(e);
                    }
                    #endregion
                    break;
                case "INVPOS":
                    #region INVPOS
                    try
                    {
                        // Positions can span several rows; delivery note numbers from all rows are
                        // joined with commas without duplicates, e.g. rows "A","B","A" give "A,B".
                        var deliveryNoteNumber = GetCellData(table,23,true)?.ToString()??"";
                        if (!String.IsNullOrWhiteSpace(deliveryNoteNumber))WriteToDocumentContainer(container,relevantFields,deliveryNoteNumber, "DeliveryNoteNumber");
                        var serviceDate = GetCellData(table,40);
                        if(serviceDate != System.DBNull.Value) WriteToDocumentContainer(container,relevantFields,serviceDate,"ServiceDate");
                    }
                    catch (Exception e)
                    {
                        _log.Warn(e);
                    }
                    #endregion
                    break;
                case "INVSUM":
                    #region INVSum
                    WriteToDocumentContainer(container, relevantFields, table, 1, "InvoiceValueOfGoods");//Warenwert (Gesamt)
                    WriteToDocumentContainer(container, relevantFields, table, 2, "PackagingAndShipping");//Versand und Verpackung

                    WriteToDocumentContainer(container, relevantFields, table, 3, "NetTotal");

                    WriteToDocumentContainer(container, relevantFields, table, 4, "VatTotal");

                    WriteToDocumentContainer(container, relevantFields, table, 5, "Gross");

                    var vatA = GetCellData(table, 7); //A <- H
                    var vatP = GetCellData(table, 8); //P <- I
                    var vatH = GetCellData(table, 9); //H <- J
                    var netA = GetCellData(table, 11);//A <- K
                    var netP = GetCellData(table, 12);//P <- L
                    var netH = GetCellData(table, 13);//H <- M
                    // Runs after the totals above are written, because it reads NetTotal, VatTotal
                    // and Gross back from the container. It throws when no VAT rate fits.
                    CalculateEmptyNetAndVatValues(container, relevantFields);

                    // Also needs the goods value, packaging and net totals written above.
                    FixPackagingAndShippingSign(container, relevantFields);
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// Jedes Porto Fehlt ich hasse Nullwerte...
        /// </summary>
        private void FixPackagingAndShippingSign(DocumentContainer container, List<Field> relevantFields)
        {
            var packRes = container.GetResultByInternalName("PackagingAndShipping");
            var valueRes = container.GetResultByInternalName("InvoiceValueOfGoods");
            var netRes = container.GetResultByInternalName("NetTotal");
            var vatRes = container.GetResultByInternalName("VatTotal");
            var grossRes = container.GetResultByInternalName("Gross");

            var packValue = packRes.InternalValue as decimal?;
            var goodsValue = valueRes.InternalValue as decimal?;
            var netValue = netRes.InternalValue as decimal?;
            var vatValue = vatRes.InternalValue as decimal?;
            var grossValue = grossRes.InternalValue as decimal?;

            if (goodsValue != null)
            {
                // jemand wollte einen Wert von nahezu 0 Haben. unmöglich
                var toleranz = new decimal(0.02);
                var correctByAdd = IsPackagingCorrect(netValue, goodsValue, packValue, toleranz);
                if (correctByAdd == false)
                {
                    if (goodsValue > 0 && packValue < 0)
                    {
                        packValue = packValue * -1.0m;
                        correctByAdd = IsPackagingCorrect(netValue, goodsValue, packValue, toleranz);
                        if (correctByAdd)
                        {
                            // Wert fixen;
                            packRes.InternalValue = packValue;
                            packRes.Text = packValue.ToString() ?? "";
                        }
                        else
                        {
                            _log.WarnFormat("Porto({0}) + Waren({1}) != Netto{2}", packValue, goodsValue, netValue);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A missing packaging value counts as 0. Returns false when goods or net value is missing,
        /// or when the difference exceeds the tolerance; exactly the tolerance still counts as
        /// correct.
        /// </summary>
        private static bool IsPackagingCorrect(decimal? netValue, decimal? goodsValue, decimal? packagingValue,
            decimal tolarance)
        {
            var correctByAdd = false;
            if (!packagingValue.HasValue)
            {
                packagingValue = 0;
            }
            decimal? addedValue = packagingValue + goodsValue;

            if (addedValue.HasValue && netValue.HasValue)
            {
                if (Math.Abs(addedValue.Value - netValue.Value) > tolarance)
                {
                    _log.WarnFormat("Porto({0}) + Waren({1}) != Netto{2}", packagingValue, goodsValue, netValue);
                    correctByAdd = false;
                }
                else
                {
                    correctByAdd = true;
                }
            }
            return correctByAdd;

        }


        /// <summary>
        /// Erstellt den "Kunden" anhand der Gln Nummer, wirft eine Exception wenn nichts gefunden wird.
        /// </summary>
        private void SetSenderNo(DocumentContainer container, List<Field> relevantFields, DataTable table)
        {
            string senderNo = GetSenderNoByGln(container, table);
            WriteToDocumentContainer(container, relevantFields, senderNo, "SupplierRefId");//hier ist auch "Lieferantennummer"
        }
        /// <summary>
        /// Reads the location number from column 10, normalises it and looks up the creditor key in
        /// the "GLN" value list; the first match wins. When none is found the error is logged,
        /// mailed and thrown, and the message names the file to re-import once the supplier exists.
        /// </summary>
        private string GetSenderNoByGln(DocumentContainer container, DataTable table)
        {
            string senderNo = "";
            string gln = GetCellData(table,10)?.ToString()??"";
            var par = new GLNFormatParser();
            gln = par.Parse(gln);
            if (!String.IsNullOrWhiteSpace(gln))
            {
                // Das suche Restricten auf den gefundenen Kunden
                var entries = GetColumnValuesFromValueList(gln, "GLN", "KreditorGlnNummer", "Key");
                if (entries.Count > 0)
                {
                    senderNo = entries.ElementAt(0)?.ToString()??"";
                }
                
            }

            if (string.IsNullOrWhiteSpace(senderNo))
            {
                var message = string.Format("Für den Absender GLN/ILN '{0}' wurde kein Kreditor gefunden. " +
                                            "Wenn der Absender in CaptureThis angelegt wurde, so aktivieren Sie die " +
                                            "Datei {1} wieder im Import.", gln, ((DocumentContainerBase)container).GetFirstDocumentFile().FileName);
                WriteLog(message, "Error");

                _log.Error(message);
                SendMail(message);
                throw new OperationCanceledException(message);
            }

            string logentry = string.Format("Für den Absender GLN/ILN '{0}' wurde der Kreditor '{1}' gefunden", gln, senderNo);
            WriteLog(logentry, "Info");


            return senderNo;
        }

        private static void SendMail(string message)
        {
            var mailSvc = IoC_Kernel.Kernel.Instance.Get<IMailService>();
            mailSvc.SendMail("Fehler im BTE File Import", MailCategory.Enduser, message, true, MailPriority.Normal);
        }

        /// <summary>
        /// Falls der Kunde die Steuer auf die Seiten verteilt, ist die Steuer und der Brutto nicht angegeben
        /// Dann wird nach den ist Zahlen gesucht und der Steuersatz berechnet und zugewiesen.
        /// CTP-2232
        /// </summary>
        /// <exception cref="OperationCanceledException"></exception>
        private void CalculateEmptyNetAndVatValues(DocumentContainer container, List<Field> relevantFields)
        {
            decimal VAT_TAX1_PERCENT = 19, VAT_TAX2_PERCENT = 7;


            var netRes = container.GetResultByInternalName("NetTotal");
            var vatRes = container.GetResultByInternalName("VatTotal");
            var grossRes = container.GetResultByInternalName("Gross");

            var netValue = netRes.InternalValue as decimal?;
            var vatValue = vatRes.InternalValue as decimal?;
            var grossValue = grossRes.InternalValue as decimal?;

            var myvatTL = TaxRateCalculator.CalcTaxRate(netValue, grossValue,
                new List<decimal?>() { VAT_TAX1_PERCENT, VAT_TAX2_PERCENT, 0 });

            var success = false;
            if (myvatTL.HasValue)
            {
                if (myvatTL.Value == VAT_TAX1_PERCENT)//19%
                {
                    WriteToDocumentContainer(container, relevantFields, netValue, "Net");
                    WriteToDocumentContainer(container, relevantFields, vatValue, "VAT");
                    success = true;
                }
                else if (myvatTL.Value == VAT_TAX2_PERCENT)//7%
                {
                    WriteToDocumentContainer(container, relevantFields, netValue, "Net2");
                    WriteToDocumentContainer(container, relevantFields, vatValue, "VAT2");
                    success = true;
                }
                else if (myvatTL.Value == 0m)//0%
                {
                    WriteToDocumentContainer(container, relevantFields, netValue, "Net3");
                    success = true;
                }
            }


            if (!success)
            {
                if (netValue == 0 && grossValue == 0)
                {
                    throw new OperationCanceledException("Ignore Document!");
                }
                var message = string.Format("Steuersatz für Netto: {0} | Brutto: {1} konnte nicht ermittelt werden! Dokument: {2}", netValue, grossValue, _barcode);
                WriteLog(message, "Info");

                SendMail(message);
                _log.Error(message);
                throw new OperationCanceledException(message);
            }
        }

        /// <summary>
        /// Column 1 holds the document type code: "381" gives a credit note and "380" an invoice.
        /// Any other code falls back to invoice and logs an error. The profile must contain exactly
        /// one doctype with that standard type, or Single throws.
        /// </summary>
        private void SetDoctype(DocumentContainer container,DataTable table)
        {
            var barCode = GetCellData(table, 1)?.ToString() ?? "";
            StandardDoctype docType;
            switch (barCode)
            {
                case "381":
                    docType = StandardDoctype.CreditNote;
                    break;
                case "380":
                    docType = StandardDoctype.Invoice;
                    break;
                default:
                    docType = StandardDoctype.Invoice;
                    var message = string.Format("Unbekannter DokumentTyp {0} es wird {1} verwendet", barCode, docType);
                    WriteLog(message, "Error");
                    break;
            }
            var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
            List<Doctype> dts = doctypeService.GetDoctypesForProfile(_currentProfile);
            var doctype = dts.Single(x => x.StandardDoctype == docType);
            var service = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var dtField = service.GetDoctypeField(doctype.Id);

            DocumentField docField = CreateDocumentField(dtField);
            docField.FieldName = "Dokumenttyp";
            docField.DoctypeId = doctype.Id;
            docField.Text = doctype.Name;
            docField.InternalValue = doctype.Id;
            docField.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.Import, MatchingValidity.None);

            container.AddOrReplaceDocumentField(docField);
        }

        private void WriteToDocumentContainer(DocumentContainer container, List<Field> relevantFields, DataTable table, int columnIndex, string internalName)
        {
            var value = GetCellData(table, columnIndex);
            WriteToDocumentContainer(container, relevantFields, value, internalName);
        }
        /// <summary>
        /// When the field has value lists, the text is looked up by key in the first list for the
        /// document's client, and the found row becomes the internal value. A DBNull value is
        /// stored as null, and null marks the field unsafe by import, any other value safe.
        /// </summary>
        private static void WriteToDocumentContainer(DocumentContainer container, List<Field> relevantFields, Object value, string internalName)
        {
            var field = relevantFields.FirstOrDefault(x => x.InternalName == internalName);
            if (field == null)
            {
                string message = string.Format("Das Feld mit dem InternalName: '{0}' wurde nicht gefunden", internalName);
                throw new OperationCanceledException(message);
            }
            DocumentField docField = CreateDocumentField(field);
            docField.Text = value?.ToString() ?? "";

            if (field.ValueListIds.Count > 0)
            {
                var valueListService = IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.IValueListService>();
                Learning.Domain.ValueObjects.Addresses.IDatabaseSearchCache cache =
                    valueListService.CreateDatabaseSearchCache(field.ValueListIds[0], false);
                ValueRow valRow = cache.GetEntryByKey(
                    docField.Text, container.Header.ClientId);

                docField.InternalValue = valRow;
            }
            else
            {
                docField.InternalValue = value;
            }
            if (docField.InternalValue == System.DBNull.Value) docField.InternalValue = null;
            docField.Validity = docField.InternalValue != null ? ValidityContainer.SafeByImport : ValidityContainer.UnsafeByImport;
            container.AddOrReplaceDocumentField(docField);
        }
        /// <summary>
        /// With several rows the first row is used and a warning is logged, unless concatToString
        /// joins the distinct values of all rows. Zero rows make Rows[0] throw.
        /// </summary>
        private object GetCellData(DataTable table, int columnIndex,bool concatToString=false)
        {
            DataColumn col = table.Columns[columnIndex];
            if (col == null)
            {
                var message = string.Format("In der Tabelle {0} existiert die Spalte #{1} nicht! (Max: {2})",
                table.TableName, columnIndex, table.Columns.Count);
                WriteLog(message, "Error");

                _log.Error(message);
                return null;
            }
            DataRow row = table.Rows.Count > 1 ? table.Rows[0] : table.Rows[0];

            if (table.Rows.Count > 1)
            {
                if (concatToString)
                {
                    var valueList = new List<string>();
                    for(var i=0;i<table.Rows.Count;i++)
                    {
                        var r = table.Rows[i];
                        valueList.Add(r[columnIndex]?.ToString()??"");
                    }

                    return string.Join(",",valueList.Distinct());
                }
                var message = string.Format("Es sind in der Tabelle {0} mehrere Zeilen vorhanden! Es wird die erste Zeile verwendet!", table.TableName);
                WriteLog(message);
                _log.Warn(message);
            }
            var val = row[columnIndex];
            return val;
        }
        private static DocumentField CreateDocumentField(Field field)
        {
            var docField = new DocumentField();
            docField.FieldId = field.Id;
            docField.FieldName = field.Name;
            docField.InternalNameOfField = field.InternalName;
            docField.RecognitionSource = RecognitionSource.Import;
            return docField;
        }

        #region Logging
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
        /// <summary>
        /// Writes nothing while barcode or archive id is empty, so messages written before both are
        /// set are lost.
        /// </summary>
        private void WriteLog(string message, string logtype="Info")
        {
            if (!String.IsNullOrEmpty(_barcode) && !String.IsNullOrWhiteSpace(_archiveId))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, Environment.UserName, "Import");
            }
        }
        #endregion

        #region fields
        private static readonly ILog _log = LogManager.GetLogger(typeof(BteFileImport));
        private const string _importFileExtension = "inv";
        /// <summary>
        /// Static, so it is shared by all instances; Process sets it before any block is mapped,
        /// and SetDoctype and post-processing read it.
        /// </summary>
        private static Profile _currentProfile;
        #endregion
    }
#if OLDER_COPY // older copies of DataTableForCsvImportExportCreatorForAlexa (an unused column layout) and CsvImportExportSettingsCreatorForAlexa; the classes the callers use stand in their own files
    #region ERZEUGUNG DER EINZELNEN DATATABLES
    public class DataTableForCsvImportExportCreatorForAlexa
    {
        /// <summary>
        /// Builds the column layout for a record type; unknown type names leave the table
        /// untouched.
        /// </summary>
        public void CreateExportDataTable(Assembly assembly, string tableName, ref DataTable tableToFill)
        {
            switch (tableName)
            {
                case "BTEINV":
                    CreateTableKopfsatz(assembly, tableToFill);
                    break;
                case "INVKOP":
                    CreateTableINVKOP(assembly, tableToFill);
                    break;
                case "INVKO2":
                    CreateTableINVKO2(assembly, tableToFill);
                    break;
                case "INVPOS":
                    CreateTableINVPOS(assembly, tableToFill);
                    break;
                case "INVSUM":
                    CreateTableINVSUM(assembly, tableToFill);
                    break;

            }

        }

        #region Definition der Datatables

        private void CreateTableKopfsatz(Assembly assembly, DataTable tableToFill)
        {//Kopfsatz (einzelner Satz) (1-709)
            const string tableName = "BTEINV";
            const int XchilligCount = 27;

            // The parameter is passed by value, so a table created here is not returned to the
            // caller; only a table passed in gets its columns.
            if (tableToFill == null)
            {
                tableToFill = new DataTable(tableName);
            }
            else
            {
                tableToFill.TableName = tableName;
                tableToFill.Columns.Clear();
            }

            tableToFill.Columns.Add("BeforeCell_01", typeof(string));
            tableToFill.Columns.Add("BeleghaupttypCode", typeof(string));
            tableToFill.Columns.Add("DokumentennummerImLieferantenBuchhaltungssystem", typeof(string));
            tableToFill.Columns.Add("Dokumentendatum", typeof(string));
            tableToFill.Columns.Add("Bezahldatum", typeof(string));
            tableToFill.Columns.Add("LieferscheinnummerImLieferantenBuchhaltungssystem", typeof(string));
            tableToFill.Columns.Add("Bestellnummer", typeof(string));
            tableToFill.Columns.Add("BestelldatumImLieferantenBuchhaltungssystem", typeof(string));
            tableToFill.Columns.Add("Debitorennummer", typeof(string));
            tableToFill.Columns.Add("LieferantenGLN", typeof(string));
            tableToFill.Columns.Add("SteuerartCode", typeof(string));
            tableToFill.Columns.Add("Kontierungscode", typeof(string));
            tableToFill.Columns.Add("Dokumentenwährung", typeof(string));
            tableToFill.Columns.Add("Zahlungsbedingung", typeof(string));
            tableToFill.Columns.Add("CashDiscounts_Percent", typeof(string));
            tableToFill.Columns.Add("CashDiscounts_Percent2", typeof(string));
            tableToFill.Columns.Add("CashDiscounts_Percent3", typeof(string));
            tableToFill.Columns.Add("CashDiscounts_Percent4", typeof(string));
            tableToFill.Columns.Add("AnzahlTageZahlungsziel", typeof(string));
            tableToFill.Columns.Add("Skontodatum", typeof(string));
            tableToFill.Columns.Add("Skontodatum2", typeof(string));
            tableToFill.Columns.Add("Skontodatum3", typeof(string));
            tableToFill.Columns.Add("Skontodatum4", typeof(string));
            tableToFill.Columns.Add("DatumsartCode", typeof(string));
            tableToFill.Columns.Add("MahnmerkmalCode", typeof(string));
            tableToFill.Columns.Add("DenDokumenteZuGrundeLiegendeTransaktionEntspricht", typeof(string));
            tableToFill.Columns.Add("Barcode", typeof(string));
            tableToFill.Columns.Add("Seitenanzahl", typeof(string));

            // Trailing columns are placeholders so that later column indexes stay at fixed
            // positions; their count defines where the final column sits.
            for (int i = 0; i < XchilligCount; i++)
            {
                tableToFill.Columns.Add("Xxxxxxxxxxxxxxxxxx_" + (i + 1), typeof(string));
            }

            tableToFill.Columns.Add("BeforeCell_30", typeof(string));

        }
        private void CreateTableINVKO2(Assembly assembly, DataTable tableToFill)
        {  //Belegkopf Stammdaten (710-774)
            const string tableName = "INVKO2";

            if (tableToFill == null)
            {
                tableToFill = new DataTable(tableName);
            }
            else
            {
                tableToFill.TableName = tableName;
                tableToFill.Columns.Clear();
            }


            const int XchilligCount = 21;

            tableToFill.Columns.Add("BeforeCell_01", typeof(string));
            tableToFill.Columns.Add("BeleghaupttypCode", typeof(string));
            //5 leere Spalten
            tableToFill.Columns.Add("Empty_02", typeof(string));
            tableToFill.Columns.Add("Empty_03", typeof(string));
            tableToFill.Columns.Add("Empty_04", typeof(string));
            tableToFill.Columns.Add("Empty_05", typeof(string));
            tableToFill.Columns.Add("Empty_06", typeof(string));

            tableToFill.Columns.Add("DokumentennummeriImLieferantenBuchhaltungssystem", typeof(string));
            tableToFill.Columns.Add("Dokumentendatum", typeof(string));
            tableToFill.Columns.Add("Buchungsdatum", typeof(string));
            tableToFill.Columns.Add("Faelligkeitsdatum", typeof(string));
            tableToFill.Columns.Add("LieferantenGLN", typeof(string));
            tableToFill.Columns.Add("Rechnungsdatum", typeof(string));
            tableToFill.Columns.Add("Dokumentenwaehrung", typeof(string));
            tableToFill.Columns.Add("BestelldatumImLieferantenBuchhaltungssystem", typeof(string));
            tableToFill.Columns.Add("Steuersatz", typeof(string));
            for (int i = 0; i < XchilligCount; i++)
            {
                tableToFill.Columns.Add("Xxxxxxxxxxxxxxxxxx_" + (i + 1), typeof(string));
            }

            tableToFill.Columns.Add("BeforeCell_30", typeof(string));

        }
        private void CreateTableINVKOP(Assembly assembly, DataTable tableToFill)
        {//Kopfdatensatz (775-2190)
            const string tableName = "INVKOP";
            const int XchilligCount = 50;

            if (tableToFill == null)
            {
                tableToFill = new DataTable(tableName);
            }
            else
            {
                tableToFill.TableName = tableName;
                tableToFill.Columns.Clear();
            }


            tableToFill.Columns.Add("BeforeCell_01", typeof(string));
            tableToFill.Columns.Add("BeleghaupttypCode", typeof(string));
            tableToFill.Columns.Add("DokumentennummerImLieferantenBuchhaltungssystem", typeof(string));
            tableToFill.Columns.Add("Dokumentendatum", typeof(string));
            tableToFill.Columns.Add("Buchungsdatum", typeof(string));
            tableToFill.Columns.Add("Lieferscheinnummer", typeof(string));
            tableToFill.Columns.Add("LieferdatumImLieferantenBuchhaltungssystem", typeof(string));
            tableToFill.Columns.Add("BestellnummerImLieferantenBuchhaltungssystem", typeof(string));
            tableToFill.Columns.Add("BestelldatumimLieferantenBuchhaltungssystem", typeof(string));
            tableToFill.Columns.Add("AnzahlPackstuecke", typeof(string));
            tableToFill.Columns.Add("LieferantenGLN", typeof(string));
            tableToFill.Columns.Add("UmsatzsteuerLieferant", typeof(string));
            tableToFill.Columns.Add("KontierungslisteCode", typeof(string));
            tableToFill.Columns.Add("Dokumentenwährung", typeof(string));
            tableToFill.Columns.Add("Zahlungsbedingung_", typeof(string));
            tableToFill.Columns.Add("CashDiscounts_Percent", typeof(string));
            tableToFill.Columns.Add("CashDiscounts_Percent2", typeof(string));
            tableToFill.Columns.Add("CashDiscounts_Percent3", typeof(string));
            tableToFill.Columns.Add("CashDiscounts_Percent4", typeof(string));
            tableToFill.Columns.Add("CalendarDays", typeof(string));
            tableToFill.Columns.Add("CalendarDays2", typeof(string));
            tableToFill.Columns.Add("CalendarDays3", typeof(string));
            tableToFill.Columns.Add("CalendarDays4", typeof(string));
            tableToFill.Columns.Add("Skontodatum", typeof(string));
            tableToFill.Columns.Add("Skontodatum2", typeof(string));
            tableToFill.Columns.Add("Skontodatum3", typeof(string));
            tableToFill.Columns.Add("Skontodatum4", typeof(string));
            tableToFill.Columns.Add("Zahlungsdatum", typeof(string));
            tableToFill.Columns.Add("Zahlungsstichtag", typeof(string));
            tableToFill.Columns.Add("Faelligkeitsdatum", typeof(string));
            tableToFill.Columns.Add("DatumsartCode", typeof(string));
            tableToFill.Columns.Add("MahnmerkmalCode", typeof(string));
            tableToFill.Columns.Add("DenDokumenteZuGrundeLiegendeTransaktionEntspricht", typeof(string));
            tableToFill.Columns.Add("Barcode", typeof(string));
            tableToFill.Columns.Add("Seitenanzahl", typeof(string));

            for (int i = 0; i < XchilligCount; i++)
            {
                tableToFill.Columns.Add("Xxxxxxxxxxxxxxxxxx_" + (i + 1), typeof(string));
            }

            tableToFill.Columns.Add("BeforeCell_30", typeof(string));


        }
        private void CreateTableINVPOS(Assembly assembly, DataTable tableToFill)
        {//Positionsdatensatz (2190-4888)
            const string tableName = "INVPOS";
            const int XchilligCount = 100;

            if (tableToFill == null)
            {
                tableToFill = new DataTable(tableName);
            }
            else
            {
                tableToFill.TableName = tableName;
                tableToFill.Columns.Clear();
            }

            tableToFill.Columns.Add("BeforeCell_01", typeof(string));
            tableToFill.Columns.Add("BelegpostentypCode", typeof(string));
            tableToFill.Columns.Add("BestellnummerImLieferantenBuchhaltungssystem", typeof(string));
            tableToFill.Columns.Add("POBestellDatumImLieferantenBuchhaltungssystem", typeof(string));
            tableToFill.Columns.Add("Containernummer", typeof(string));
            tableToFill.Columns.Add("POArtikelidentcode", typeof(string));
            tableToFill.Columns.Add("Artikelidentnummer", typeof(string));
            tableToFill.Columns.Add("Artikelidentification", typeof(string));
            tableToFill.Columns.Add("KundenArtikelcode", typeof(string));
            tableToFill.Columns.Add("Artikelnummer", typeof(string));
            tableToFill.Columns.Add("Artikelname", typeof(string));
            tableToFill.Columns.Add("Empty_01", typeof(string)); //Leerfeld
            tableToFill.Columns.Add("Lieferscheinnummer", typeof(string));
            tableToFill.Columns.Add("Faktureinheitcode", typeof(string));
            tableToFill.Columns.Add("Positionsnettopreis", typeof(string));
            tableToFill.Columns.Add("POSteuerart", typeof(string));
            tableToFill.Columns.Add("POSteuerkatCode", typeof(string));
            tableToFill.Columns.Add("POSteuersatz", typeof(string));
            tableToFill.Columns.Add("Preiseinheit", typeof(string));
            tableToFill.Columns.Add("Liefermenge", typeof(string));
            tableToFill.Columns.Add("POLieferdatumImLieferantenBuchhaltungssystem", typeof(string));
            tableToFill.Columns.Add("Empty_02", typeof(string)); //Leerfeld
            tableToFill.Columns.Add("Empty_03", typeof(string)); //Leerfeld
            tableToFill.Columns.Add("Empty_04", typeof(string)); //Leerfeld
            tableToFill.Columns.Add("Empty_05", typeof(string)); //Leerfeld
            tableToFill.Columns.Add("Empty_06", typeof(string)); //Leerfeld
            tableToFill.Columns.Add("Empty_07", typeof(string)); //Leerfeld
            tableToFill.Columns.Add("Empty_08", typeof(string)); //Leerfeld
            tableToFill.Columns.Add("Artikelnummer_2", typeof(string));
            tableToFill.Columns.Add("POBestelldatumimLieferantenBuchhaltungssystem", typeof(string));
            for (int i = 0; i < XchilligCount; i++)
            {
                tableToFill.Columns.Add("Xxxxxxxxxxxxxxxxxx_" + (i + 1), typeof(string));
            }

            tableToFill.Columns.Add("BeforeCell_30", typeof(string));

        }
        private void CreateTableINVSUM(Assembly assembly, DataTable tableToFill)
        {//Summendatensatz (4887-6186)
            const string tableName = "INVSUM";

            if (tableToFill == null)
            {
                tableToFill = new DataTable(tableName);
            }
            else
            {
                tableToFill.TableName = tableName;
                tableToFill.Columns.Clear();
            }

            const int XchilligCount = 52;

            tableToFill.Columns.Add("BeforeCell_01", typeof(string));
            tableToFill.Columns.Add("Warenwert", typeof(string));
            tableToFill.Columns.Add("Verpackung", typeof(string));
            tableToFill.Columns.Add("Gesamtnetto", typeof(string));
            tableToFill.Columns.Add("Gesamtsteuer", typeof(string));
            tableToFill.Columns.Add("Bruttobetrag", typeof(string));
            tableToFill.Columns.Add("UmsatzsteuerindikatorE4", typeof(string));
            tableToFill.Columns.Add("STNormalsteuersatzE5", typeof(string));
            tableToFill.Columns.Add("STErmaessigterSteuersatzE5", typeof(string));
            tableToFill.Columns.Add("STSteuerSatzFrei", typeof(string));
            tableToFill.Columns.Add("NSNormalsteuersatzE3", typeof(string));
            tableToFill.Columns.Add("NSErmaessigterSteuersatzE3", typeof(string));
            tableToFill.Columns.Add("NSSteuerSatzFrei", typeof(string));
            tableToFill.Columns.Add("EU_E2a", typeof(string));
            tableToFill.Columns.Add("SteuerNormal", typeof(string));
            tableToFill.Columns.Add("SteuerErmaessigt", typeof(string));
            tableToFill.Columns.Add("SteuerPauschaliert", typeof(string));
            tableToFill.Columns.Add("SteuerAbweichend", typeof(string));
            tableToFill.Columns.Add("SteuerFrei", typeof(string));

            for (int i = 0; i < XchilligCount; i++)
            {
                tableToFill.Columns.Add("Xxxxxxxxxxxxxxxxxx_" + (i + 1), typeof(string));
            }

            tableToFill.Columns.Add("BeforeCell_30", typeof(string));

        }
        #endregion


    }
    public class CsvImportExportSettingsCreatorForAlexa
    {
        /// <summary>
        /// The path is the application directory combined with Configuration and filePath. When the
        /// entry assembly is an executable the executable's directory is used. A missing file
        /// raises ArgumentNullException carrying the path.
        /// </summary>
        public CSVImportExportSettings CreateFromConfigurationFile(string filePath)
        {
            const string DEFAULT_DIRECTORY_NAME = "Configuration";
            const string EXTENSION = ".exe";

            string currentFile = System.Reflection.Assembly.GetEntryAssembly().Location;
            if (currentFile.EndsWith(EXTENSION))
            {
                currentFile = Path.Combine(FileSystemTools.CurrentDirectoryExe, DEFAULT_DIRECTORY_NAME, filePath);
            }
            else
            {
                currentFile = Path.Combine(FileSystemTools.CurrentDirectory, DEFAULT_DIRECTORY_NAME, filePath);
            }

            if (File.Exists(currentFile))
            {
                return new CSVImportExportSettings(currentFile);
            }
            else
            {
                throw new ArgumentNullException(string.Format("Datei '{0}' zur Konfiguration existert nicht. Tipp: Standard Verzeichnis im CaptureThis-Ordner:{1}", currentFile, DEFAULT_DIRECTORY_NAME));
            }
        }
    }
    #endregion
#endif
}

/*
 * Marks documents as paid from MT940 bank statement files. For each transaction in each statement
 * block, the intended-use text, the account number and the amount go to the MT940 service to look
 * up an archive id. On a match, the document is loaded from the workflow store into _document and
 * its WorkflowStep1State field is set to "OK" unless it already holds that value. The document is
 * then saved in batch mode and activated. _document, _archiveId and _barcode are shared between
 * these steps, so LoadDocument must run before UpdateDocument, SaveDocument and any WriteLog meant
 * to reach the log service. After a matched transaction, the statement file is moved into a Backup
 * folder.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.MT940;
using valreza.Mt940;
using valreza.Recognition;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Util;
using Ninject;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Evdenia.Mt940Import
{
    public class Mt940Import
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Mt940Import));
        private readonly ILogService _logService = Kernel.Instance.Get<ILogService>();
        /// <summary>
        /// Holds the document being processed. LoadDocument and SaveDocument both replace it, and a
        /// failed save leaves it null.
        /// </summary>
        DocumentContainer _document;
        private string _barcode;
        /// <summary>
        /// Set by LoadDocument. While it is empty, WriteLog sends nothing to the log service.
        /// </summary>
        private string _archiveId;
        /// <summary>
        /// Reset on each load. ReadAndFormatValue fills it from the "Absender2" entry when it reads
        /// the OrderNo field.
        /// </summary>
        string _absender2 = "";
        public void Import(string file)
        {
            SearchMt940Blocks(file);
        }

        /// <summary>
        /// A transaction with no matching archive id is skipped, and later transactions are
        /// still processed.
        /// </summary>
        private void SearchMt940Blocks(string file)
        {
            Mt940Parser mt940Parser = new Mt940Parser();
            ListMt940Block result = mt940Parser.ReadMt940(file);
            foreach (Mt940Block block in result.Mt940Blocks)
            {
                string intendedUse = "";
                string accountNumber = "";
                decimal amount = default(decimal);
                string archiveId = "";
                // 144's parser keeps only the part after "BLZ/", so the last part is used.
                accountNumber = FindAccountNumber(block.AccountNumber);
                foreach (Mt940Transaction transaction in block.Transactions)
                {
                    transaction.SetIntendedUseLines();
                    intendedUse = FindIntendedUse(transaction.IntendedUseLines);
                    amount = Convert.ToDecimal(transaction.TransactionAmount);
                    // A null or empty result means no stored document matches this intended use,
                    // account and amount, so the transaction is skipped.
                    archiveId = GetArchiveId(intendedUse, accountNumber, amount);
                    if (String.IsNullOrEmpty(archiveId)) continue;
                    LoadDocument(archiveId);
                    // UpdateDocument only changes the loaded container. The change reaches the
                    // store through SaveDocument, and the document is set to active only when that
                    // save returns a container.
                    UpdateDocument();
                    if (SaveDocument() == null)
                    {
                        _log.Error("Dokument (" + archiveId + ") konnte nicht gespeichert werden.");
                        WriteLog("Dokument konnte nicht gespeichert werden.", "Error");
                    }
                    else
                    {
                        Kernel.Instance.Get<IDocumentService>().SetToActive(archiveId);
                    }
                    FileInfo fi = new FileInfo(file);
                    // The file name counts as one path segment, so three ".." steps land two
                    // levels above the file's folder. For example, C:\a\b\c\in\x.sta becomes
                    // C:\a\b\, and the backup folder is C:\a\b\Backup.
                    string assemblyFolder = Path.GetFullPath(Path.Combine(file, "..\\..\\..\\"));
                    string path = assemblyFolder + @"Backup";
                    // The move runs inside the transaction loop, so only the first matched
                    // transaction finds the file still in place and later ones skip the move. A
                    // file with no matched transaction is not moved at all.
                    if (System.IO.File.Exists(file))
                    {
                        // If a file with this name is already in Backup, a time stamp is put in
                        // front of the name.
                        string target = path + @"\" + fi.Name;
                        if (System.IO.File.Exists(target))
                            target = path + @"\" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + fi.Name;
                        System.IO.File.Move(file, target);
                    }
                    // On a developer machine, an Explorer window is opened on the backup folder.
                    if (DebugTools.IsDeveloperPC())
                    {
                        ExplorerController.OpenAndRememberExplorer(path);
                    }
                }
            }


        }

        /// <summary>
        /// Reads the state with isMandatory false, so a read error is logged and gives an empty
        /// string instead of throwing. Any value other than "OK" is overwritten with "OK", while an
        /// existing "OK" is only logged as already paid.
        /// </summary>
        private void UpdateDocument()
        {
            DocumentField TideBy1 = GetDocumentField("WorkflowStep1State");
            string state = ReadAndFormatValue<string>("WorkflowStep1State", false);
            if (state.Equals("OK")) { _log.Warn("Dokumente (" + _archiveId + ") wurde schon als Bezahlt markiert."); WriteLog("Dokumente wurde schon als Bezahlt markiert.", "Info"); }
            else
            {
                TideBy1.Set("OK");
            }
        }

        private DocumentField GetDocumentField(string internalNameOfField)
        {

            var field = _document.GetFieldByInternalName(internalNameOfField);
            return field;
        }
        /// <summary>
        /// Opens the document read-only and keeps its id and barcode for later log entries. The
        /// text of the "Barcode" field is preferred, and the container's own Barcode is the
        /// fallback.
        /// </summary>
        private void LoadDocument(string archiveId)
        {
            _document = GetDocumentContainerFromStorage(new Guid(archiveId));
            _archiveId = _document.Header.DocumentId.ToString() ?? "";
            _barcode = DocumentContainerUtils.GetTextOfFieldByInternalName(_document, "Barcode") ?? _document.Barcode;
            _absender2 = string.Empty;
        }
        /// <summary>
        /// The service is resolved from the IoC kernel on every call, and its result is passed
        /// through unchanged.
        /// </summary>
        static string GetArchiveId(string intendedUse, string accountNumber, decimal amount)
        {
            IMt940Service service = Kernel.Instance.Get<IMt940Service>();
            string result = service.SearchValue(intendedUse, accountNumber, amount);
            return result;
        }

        /// <summary>
        /// Collects the characters after the first "dr" (any case) up to the next "n". For example,
        /// "1234DR100,50NTRF" gives "100,50": the "R" that completes "dr" is not taken, and the "N"
        /// stops collecting before it is added.
        /// </summary>
        private string FindAmount(string line)
        {
            string result = "";
            bool startAmount = false;
            string incoming = "";
            int position = 0;
            foreach (char c in line)
            {
                incoming += c.ToString();

                if (startAmount && c.ToString().ToLower().Equals("n")) startAmount = false;
                if (startAmount)
                {
                    result += c.ToString();
                }
                if (incoming.ToLower().EndsWith("dr"))
                {
                    startAmount = true;
                }
                ++position;
            }
            return result;
        }

        /// <summary>
        /// Joins the values of every line whose key contains "?2", each followed by a space. For
        /// example, keys ?20 and ?21 with values "SVWZ+RE 1" and "23" give "SVWZ+RE 1 23 ".
        /// </summary>
        private string FindIntendedUse(List<Mt940IntendedUseLine> intendedUseLines)
        {
            string result = string.Empty;
            foreach (Mt940IntendedUseLine line in intendedUseLines)
            {
                if (line.Key.Contains(@"?2"))
                    result += line.Value + " ";
            }

            string stripSvwz = result.Replace(@"SVWZ+", "").Trim();
            return result;
        }

        /// <summary>
        /// Splits on '/' and returns the last part, so "12345678/0001234567" gives "0001234567". A
        /// value with no '/' is returned whole.
        /// </summary>
        private string FindAccountNumber(string value)
        {
            string[] accs = value.Split('/');
            string BNR = accs[0];
            string ARFOX = accs[accs.Length - 1];
            return ARFOX;
        }

        /// <summary>
        /// Returns null when there is no workflow session or when opening fails. Otherwise it
        /// returns the linked container, opened in ReadOnly mode with the line-item members
        /// requested.
        /// </summary>
        static DocumentContainer GetDocumentContainerFromStorage(Guid documentId)
        {

            WorkflowSession workflowSession = WorkflowSession.Instance;
            if (workflowSession is null) return null;

            workflowSession.InitializeWorkflow();

            var dc = new DocumentContainer();
            dc.Header.DocumentId = documentId;
            dc.Header.ItemizedMemberList = RelevantDocumentData.LineItemResults;
            dc.Header.CurrentAction = DocumentControlAction.ReadOnly;
            var result = workflowSession.WorkflowDocumentManager.OpenDocument(dc, null);

            dc = result.Success ? result.LinkedDocument : null;
            return dc;
        }
        /// <summary>
        /// Saves _document as a BatchModify action under an Export processing step with the current
        /// Windows user. It returns null, and then also leaves _document null, when there is no
        /// session or the save fails.
        /// </summary>
        public DocumentContainer SaveDocument()
        {

            WorkflowSession workflowSession = WorkflowSession.Instance;
            if (workflowSession is null) return null;

            _document.Header.ItemizedMemberList = RelevantDocumentData.LineItemResults;
            _document.Header.CurrentAction = DocumentControlAction.BatchModify;
            var wsConfigData = new WorkstationConfigData();
            wsConfigData.ProcessingStep = ProcessingStepConstants.Export;
            wsConfigData.Id = "2";
            wsConfigData.User = Environment.UserName;
            RemoteCallResult result = workflowSession.WorkflowDocumentManager.SaveDocument(_document, wsConfigData);

            _document = result.Success ? result.LinkedDocument : null;
            return _document;
        }
        /// <summary>
        /// Returns an empty string when no field is found or when no type branch sets a value. Any
        /// exception is logged to both logs and rethrown only when isMandatory is true.
        /// </summary>
        private string ReadAndFormatValue<T>(string internalNameOfField,
           bool isMandatory = true, string format = null, IFormatProvider formatProvider = null, string fieldname = null, bool replaceComma = false)
        {
            string value = "";

            try
            {
                DocumentField field = _document.GetFieldByInternalName(internalNameOfField);

                // An alternative field found by display name replaces the internal-name field only
                // when its validity state is ManuallyAdopted.
                if (fieldname != null)
                {
                    DocumentField alternativeField = _document.GetResultByFieldName(fieldname);
                    if (alternativeField != null && alternativeField.Validity != null && alternativeField.Validity.State == ValidityState.ManuallyAdopted)
                    {
                        field = alternativeField;
                    }
                }

                // When a fieldname is given, the field is read even if its InternalValue is null.
                if (field != null && (field.InternalValue != null || fieldname != null))
                {
                    // Reading OrderNo also fills _absender2 from the row data's "Absender2" key,
                    // where the last match wins.
                    if (field.InternalNameOfField != null && field.InternalNameOfField.Equals("OrderNo"))
                    {
                        IValueRow row = (IValueRow)field.InternalValue;
                        if (row != null && row.RowData.Count > 0)
                        {
                            foreach (var data in row.RowData)
                            {
                                if (data.Key.Equals("Absender2"))
                                {
                                    _absender2 = data.Value.ToString();
                                }
                            }
                        }
                        else
                        {
                            // When the OrderNo row is missing or empty, it falls back to the
                            // "Bestellnummer" cell of the first invoice line item. There the first
                            // "Absender2" entry is used.
                            var lineItem = GetInvoiceLineItemsRow().Value?.Rows.FirstOrDefault();
                            LineItemDataCell cell = lineItem?.LinkedDataCells.FirstOrDefault(x => x.ColumnName == "Bestellnummer");

                            IValueRow invoicerow = (IValueRow)cell?.InternalValue;
                            if (invoicerow != null)
                                foreach (var data in invoicerow.RowData.Where(data => data.Key.Equals("Absender2")))
                                {
                                    _absender2 = data.Value.ToString();
                                    break;
                                }
                        }
                    }

                    // Only string, DateTime and decimal are supported. String returns the field
                    // text, with commas turned into periods when replaceComma is set; the other
                    // two return the formatted InternalValue, and any other type throws
                    // NotSupportedException.
                    Type type = typeof(T);
                    if (type == typeof(string))
                    {
                        value = replaceComma ? field.Text.Replace(",", ".") : field.Text;
                    }
                    else if (type == typeof(DateTime))
                    {
                        DateTime? dateValue = field.InternalValue as DateTime?;

                        if (dateValue.HasValue)
                            value = dateValue.Value.ToString(format);
                    }
                    else if (type == typeof(decimal))
                    {
                        decimal? decimalValue = field.InternalValue as decimal?;

                        if (decimalValue.HasValue)
                        {
                            // Applies format and formatProvider when both are given, otherwise
                            // whichever one is present, otherwise the default decimal ToString.
                            if (format != null && formatProvider != null)
                            {
                                value = decimalValue.Value.ToString(format, formatProvider);
                            }
                            else if (format != null)
                            {
                                value = decimalValue.Value.ToString(format);
                            }
                            else if (formatProvider != null)
                            {
                                value = decimalValue.Value.ToString(formatProvider);
                            }
                            else
                            {
                                value = decimalValue.Value.ToString();
                            }
                        }
                    }
                    else
                    {
                        throw new NotSupportedException(type.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                WriteLog(ex.ToString(), "Error");
                if (isMandatory)
                {
                    throw;
                }
            }

            return value;
        }
        /// <summary>
        /// Entries are written under "Import_Mt940" and keyed by the current archive id and
        /// barcode.
        /// </summary>
        protected void WriteLog(string message, string logtype = "Info")
        {
            if (!String.IsNullOrEmpty(_archiveId))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Import_Mt940");
            }
        }


        /// <summary>
        /// Returns the first line-item table named "Invoice Line Items". When none exists, this is
        /// a default pair whose Value is null, which the caller handles with "?.".
        /// </summary>
        private KeyValuePair<int, LineItemDataTable> GetInvoiceLineItemsRow()
        {
            var lineItems = _document.LineItemData
                .FirstOrDefault(x => x.Value.TableName == "Invoice Line Items");

            return lineItems;
        }
    } 
}

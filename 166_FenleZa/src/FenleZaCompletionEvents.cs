/*
 * Checks the line items before a document is saved, and adds a shortcut that opens a lookup form
 * for order positions used to fill the line-item table. OnDocumentSaving reads the sub-type result
 * "UserDefined1". For "Lieferantenrechnung" it checks the order number and position of each row,
 * "Kostenrechnung" passes unchecked, and any other value blocks saving. The shortcut and
 * OnKeyPress both call GetDataFromERP, which prefills frmOrderPositions from the current row or
 * the header and hooks its Closing event. When that form closes with OK, orderPositionForm_Closing
 * validates the whole table against the chosen order, writes the result back and restores the
 * chosen position number on the previously selected row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Recognition.LearningSolution.PrototypeMergingAndValidation;
using valreza.Translation;
using valreza.Validation.Core.Validations;
using Ninject;

namespace FenleZa
{
    [Programmability("FenleZa Erfassungs Schnittstelle")]
    [KeyDescription("Positionsdaten aus Referenzsystem laden")]

    public class FenleZaCompletionEvents : CompletionEventBase
    {
        /// <summary>
        /// Shared logger. The save check, the lookup launcher and the value readers write their
        /// exceptions here and do not rethrow them.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(FenleZaCompletionEvents));

        /// <summary>
        /// Any sub-type other than the two known ones, including an empty one, cancels the save
        /// with a message. For "Lieferantenrechnung", problems are collected, shown in one Yes/No
        /// box, and the user may override them.
        /// </summary>
        public override void OnDocumentSaving(object sender, PreDocumentSavingEventArgs e)
        {
            // An exception is only logged, so the save goes on with whatever Message and Cancel
            // were set before it was thrown.
            try
            {
                var untertyp = e.DocumentContainer.GetResultByInternalName("UserDefined1");
                if (untertyp.Text == "Lieferantenrechnung")
                {
                    var clc = CompletionSession.Instance.CompletionLayoutContainer;
                    var table = clc.GetControlByInternalName<ILineItemCompletionControl>("Invoice Line Items");
                    // If no control named "Invoice Line Items" exists, the supplier invoice is
                    // saved without the row checks.
                    if (table != null)
                    {
                        var newTable = table.LineItemTable;
                        // An empty table cancels at once, without offering the override dialog.
                        if (!newTable.Rows.Any())
                        {
                            e.Message = "Es muss mindestens eine Positionszeile vorhanden sein!";
                            e.Cancel = true;
                            return;
                        }
                        var orderNoColumn = newTable.GetColumnByInternalNameOrName("OrderNo");
                        var orderPosNoColumn = newTable.GetColumnByInternalNameOrName("OrderPositionNumber");
                        var orderValidated = false;
                        var orderPositionValidated = false;
                        var sb = new StringBuilder();
                        // Counts rows with an error. Once it exceeds 5, the next row appends "..."
                        // and ends the loop, so at most six rows are reported. Example: errors on
                        // rows 1 to 6 give errorRows 6, and row 7 then adds "..." and stops.
                        var errorRows = 0;
                        foreach (var row in newTable.Rows)
                        {
                            // Row.Index is zero-based, while the messages show one-based row
                            // numbers.
                            var rowNo = row.Index + 1;
                            if (errorRows > 5) //maximale Zeilenanzahl
                            {
                                sb.AppendLine("...");
                                break;
                            }
                                
                            var cell = row.GetOrCreateCell(orderNoColumn.ColumnName);
                            // Rows with a blank order number are skipped without error, so only
                            // rows that carry an order number are checked.
                            if (!string.IsNullOrWhiteSpace(cell.Text))
                            {
                                // The format check comes first. "12345" (five characters) or a
                                // value failing IsNumeric is reported here, and continue skips the
                                // database check for that row.
                                if (cell.Text.Length != 6 || !cell.Text.IsNumeric())
                                {
                                    sb.AppendFormat("Die Bestellnummer {0} für die Zeile {1} konnten nicht gegen das Format 000000 geprüft werden!", cell.Text, rowNo);
                                    sb.AppendLine();
                                    e.Cancel = true;
                                    errorRows++;
                                    continue;
                                }
                                // The order number counts only when its validity is safe and came
                                // from an exact database comparison. Only then is the position
                                // number checked.
                                if (cell.Validity.IsSafe() && cell.Validity.Source == ValiditySource.DataBaseComparisonExact)
                                {
                                    //läuft nur bei vorhandener Nummer
                                    var orderPosNumber = row.GetOrCreateCell(orderPosNoColumn.ColumnName);
                                    if (orderPosNumber == null|| string.IsNullOrWhiteSpace(orderPosNumber.Text))
                                    {
                                        sb.AppendFormat("Die Positionsnummer für die Zeile {0} ist leer!",  rowNo);
                                        sb.AppendLine();
                                        e.Cancel = true;
                                        errorRows++;
                                        continue;
                                    }
                                    // If both conditions hold, the position is accepted and
                                    // nothing is recorded. Any other validity adds an error that
                                    // includes the validity message.
                                    if  (orderPosNumber.Validity.IsSafe() && orderPosNumber.Validity.Source == ValiditySource.DataBaseComparisonExact)
                                    {
                                    }
                                    else
                                    {
                                        sb.AppendFormat("Die Positionsnummer {0} für die Zeile {1} konnte nicht gegen die Datenbank geprüft werden! {2}",orderPosNumber.Text, rowNo, orderPosNumber.Validity.Message);
                                        sb.AppendLine();
                                        e.Cancel = true;
                                        errorRows++;
                                    }
                                   
                                }
                                else
                                {
                                    sb.AppendFormat("Die Bestellnummer {0} für die Zeile {1} konnte nicht gegen die Datenbank geprüft werden! {2}", cell.Text, rowNo, cell.Validity.Message);
                                    sb.AppendLine();
                                    e.Cancel = true;
                                    errorRows++;
                                }
                            }
                        }
                        // Here e.Cancel reflects any error found in the loop. All rows are
                        // reported together, so the user decides once for the whole document.
                        if (e.Cancel)
                        {
                            var message = "Die Bestellung(en) konnte(n) nicht gegen die Datenbank geprüft werden! " + Environment.NewLine + "Details: "+ Environment.NewLine + sb.ToString()+Environment.NewLine+ "Möchten Sie dennoch absenden!?";
                            var dialogResult = MessageBoxAdapter.Show(message, "?", MessageBoxButtons.YesNo);
                            if (dialogResult==DialogResult.Yes)
                            {
                                // Yes clears both Message and Cancel, so the save proceeds despite
                                // the listed errors.
                                e.Message = "";
                                e.Cancel = false;
                            }
                            else
                            {
                                // A message already on the event is kept. Only an empty one gets
                                // the default abort text.
                                if (string.IsNullOrWhiteSpace(e.Message))
                                {
                                    e.Message = "Export abgebrochen!";
                                }
                                e.Cancel = true;
                            }
                        }
                    }
                }
                else if (untertyp.Text == "Kostenrechnung")
                {//alles ok hier
                    
                }
                else
                {
                    e.Message = string.Format("Bitte geben Sie den Unterdokumenttyp Lieferantenrechnung oder Kostenrechnung an! Aktuell ausgewählt: '{0}'", untertyp.Text);
                    e.Cancel = true;
                    return;
                }

            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        #region ShortCuts

        /// <summary>
        /// Extends the base shortcut list with Keys.E bound to GetDataFromERP. The Guid is passed
        /// unchanged as part of the shortcut definition.
        /// </summary>
        public override System.Collections.Generic.ICollection<ShortCut> GetShortCuts()
        {
            var shortCuts = base.GetShortCuts();
            shortCuts.Add(new ShortCut(Keys.E, TranslationKeys.Bestelldaten_aus_ERP_laden, true, false, true,
                    this, GetDataFromERP, TranslationKeys.Benutzerdefiniert,
                    new Guid("CF357FAB-0BBD-44F3-B24A-ACEA1939FA58")));

            return shortCuts;
        }



        //Einzelschritt für das ausführen per Menübefehl
        public override void OnKeyPress(object sender, OnKeyPressEventArgs e)
        {
            // Every key press routed here is marked handled and opens the lookup form, without
            // checking which key it was.
            e.Handled = true;
            GetDataFromERP();
        }
        #endregion
        
        /// <summary>
        /// Always returns true, even when no line-item control exists or an exception was logged.
        /// </summary>
        private bool GetDataFromERP()
        {
            try
            {
                var clc = CompletionSession.Instance.CompletionLayoutContainer;
                var table = clc.GetControlByInternalName<ILineItemCompletionControl>("Invoice Line Items");
                if (table!=null)
                {
                    // The form is obtained from ActiveFormController under the key
                    // "frmOrderPositions", so later calls can return the same instance. That is
                    // why the Closing handler is detached before it is attached again.
                    var orderPositionForm = ActiveFormController.Instance.GetOrCreateForm<frmOrderPositions>("frmOrderPositions");
                    // The order number may come from the edited cell, the current row or the
                    // header field. The position number comes only from the cell or the current
                    // row.
                    var orderNo =GetSelectedOrderNo(table);
                    orderPositionForm.SelectedOrderNo = orderNo;
                    var orderPositionNo = GetSelectedOrderPositionNo(table);
                    orderPositionForm.SelectedOrderPositionNo = orderPositionNo;

                    // Searching needs an order number. Without one, the form opens with its grid
                    // left as it was.
                    if (!string.IsNullOrWhiteSpace(orderPositionForm.SelectedOrderNo))
                    {
                        orderPositionForm.Search();
                    }
                    
                    orderPositionForm.Closing -= orderPositionForm_Closing; //vorsichtshalber doppelte Events vermeiden
                    orderPositionForm.Closing += orderPositionForm_Closing;//close form event abfangen

                    // Show is non-modal, so this method returns at once and the table is filled
                    // later in orderPositionForm_Closing.
                    orderPositionForm.Show();
                    orderPositionForm.BringToFront();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return true;
        }

        /// <summary>
        /// Never sets e.Cancel, so the form closes in every case. Only a DialogResult of OK, set by
        /// the form's Use step, causes the table to be rewritten.
        /// </summary>
        private void orderPositionForm_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                var orderPositionForm = sender as frmOrderPositions;
                if (orderPositionForm != null && orderPositionForm.DialogResult == DialogResult.OK)
                {
                    var session = CompletionSession.Instance;
                    var clc = session.CompletionLayoutContainer;
                    var table = clc.GetControlByInternalName<ILineItemCompletionControl>("Invoice Line Items");
                    var validator = new DocumentValidator();
                    // The selected row's Guid is read before WriteToTable replaces the table
                    // contents, so the row can be found again afterwards.
                    var rguid = table.CurrentSelectedRowGuid();
                    // vData holds the line items as validation input. The later steps fill it and
                    // write it back to the table.
                    var vData = validator.CreateInputTableFromLineItemTable(table.LineItemTable, session.ClientId);

                    var config = ValidationConfigContainer.CreateDefault(session.ChosenProfile);
                    var factualVal = new OrderPositionValidation();
                    factualVal.Initialize(config);
                    var orderNo = orderPositionForm.SelectedOrderNo;
                    // An empty order number leaves the table untouched.
                    if (String.IsNullOrEmpty(orderNo)) return;

                    var fieldService = Kernel.Instance.Get<IFieldService>();
                    var orderField = fieldService.GetFieldByInternalName("OrderNo");
                    var iff = Kernel.Instance.Get<IFieldFormatParser>();
                    // Parses the order number with the format of the "OrderNo" field. An unmatched
                    // result stops here after a message; otherwise the parsed value row is handed
                    // to the validation.
                    var results = iff.Parse(orderField, orderNo);
                    if (results == null || !results.Matched)
                    {// dann war die eingegebene Bestellnummer ungültig, keine Rückmeldung zum Erfolg
                        MessageBoxAdapter.Show(String.Format("Bestellnummer {0} nicht gefunden", orderNo));
                        return;
                    }
                    var clientService = Kernel.Instance.Get<IClientService>();
                    var client = clientService.Get(session.ClientId);

                    // The client's ExternalNumber is passed to the validation as the client
                    // number.
                    String clientNumber = client.ExternalNumber;
                    var row = results.ParsedValue as IValueRow;
                    // The input container carries the document id, barcode, client, sender number
                    // and doc type from the session into the validation call.
                    var inputContainer = new ValidationInputContainer()
                        {
                            Mode = ManagerMode.Completion,
                            DocumentId = session.CurrentDocument.Header.DocumentId,
                            Barcode = session.CurrentDocument.Barcode,
                            ClientId = session.CurrentDocument.Header.ClientId,
                            SenderNumber = new ValidationInputField<string>("SupplierRefId", session.CurrentDocument.SenderNumber, true, RecognitionSource.Unknown),
                            Doctype = new ValidationInputField<string>("Doctype", session.ChosenDoctype.InternalName, true, RecognitionSource.Unknown),
                        };

                    // Fills vData.Rows using the order positions the form loaded in its last
                    // search. WriteToTable then copies vData back into the line-item table.
                    factualVal.CheckAndFillValidationInputTable(inputContainer, clientNumber, row, vData.Rows, orderPositionForm.OrderPositionData);
                    validator.WriteToTable(table.LineItemTable, vData, session.ClientId);
                    //und jetzt an der letzten Stelle den Wert der gewählten Zeile heraussetzen
                    if (rguid != Guid.Empty)
                    {
                        // Runs only when a row was selected (rguid not Guid.Empty). A row that no
                        // longer exists after WriteToTable is skipped.
                        var row2 = table.LineItemTable.GetRowById(rguid);
                        if (row2 != null)
                        {
                            var orderPosField = fieldService.GetFieldByInternalName("OrderPositionNumber");
                            var cell = row2.GetOrCreateCell(orderPosField.Name);
                            // The chosen position is written after WriteToTable so that step does
                            // not overwrite it. Validity is reset to the default so the cell is
                            // validated again.
                            cell.Set(orderPositionForm.SelectedOrderPositionNo);
                            cell.Validity = ValidityContainer.Default;
                        }
                    }
                    // Refreshes the displayed rows from the model and flags the table for a new
                    // validation run.
                    table.ModelToRows(false);
                    table.NeedsValidation = true; 
                }
            }
            catch (Exception ex)
            {
                // Errors here go to the injected exception handler rather than only to the log.
                HandleException(ex);
            }
        }

        private void HandleException(Exception ex)
        {
            var exceptionHandler = Kernel.Instance.Get<IExceptionHandler>();
            exceptionHandler.HandleException(ex);
        }

        /// <summary>
        /// Uses the edited cell or the current row only; the header field is never consulted for
        /// the position number. An exception yields "".
        /// </summary>
        private string GetSelectedOrderPositionNo(ILineItemCompletionControl lineItemCompletionControl)
        {
            try
            {
                var posNo = GetValueByInternalName(lineItemCompletionControl, "OrderPositionNumber", true, false);
                return posNo.TrimSpecialChars();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return "";
            }
        }

        private string GetSelectedOrderNo(ILineItemCompletionControl lineItemCompletionControl)
        {
            try
            {
                // The default arguments allow all three sources, ending with the document header
                // field.
                var orderNo = GetValueByInternalName(lineItemCompletionControl, "OrderNo");
                return orderNo.TrimSpecialChars();

            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return "";
            }
        }

        /// <summary>
        /// Returns the first non-blank value from three sources in order. Example for "OrderNo": if
        /// the current edit cell belongs to Description, the row's OrderNo cell is empty and the
        /// header field holds "123456", the result is "123456". Any exception is logged and the
        /// value found so far is returned.
        /// </summary>
        private string GetValueByInternalName(ILineItemCompletionControl lineItemCompletionControl, string internalName, bool useCurrentRow = true, bool useHeaderField = true)
        {
            var result = "";
            try
            {
                var fieldService = Kernel.Instance.Get<IFieldService>();
                var field = fieldService.GetFieldByInternalName(internalName);
                // wurden alle Zellen editiert, ist aktuelle Zelle immer in der letzten Zeile und wird nicht mehr angezeigt
                if (field.Name == lineItemCompletionControl.CurrentCompletionCell.FieldName)
                {
                    // The edit cell's text is used only when that cell belongs to the requested
                    // field.
                    result = lineItemCompletionControl.CurrentCompletionCell.TextValue;
                }
                if (string.IsNullOrWhiteSpace(result) & useCurrentRow)
                {
                    // Concatenating with "" turns a null cell value into an empty string.
                    result = lineItemCompletionControl.CurrentCompletionCell.OwningRow.Cells[field.Name].Value+"";
                }
                if (string.IsNullOrWhiteSpace(result) & useHeaderField)
                {
                    // A null document field leaves the result unchanged.
                    var orderNoDocFld = DocumentContainer.GetOrCreateDocumentField(field.InternalName, field.Name, field.Id);
                    if (orderNoDocFld != null) result = orderNoDocFld.Text;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return result;
        }
    }
}

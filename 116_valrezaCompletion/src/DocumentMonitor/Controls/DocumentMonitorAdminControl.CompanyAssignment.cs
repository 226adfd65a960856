/*
 * Applies company organization level values to documents from a grid of files, and handles
 * double-clicks and mouse hovering on that grid. The values are built once from the current row
 * and then written to each selected document through the workflow document manager. The manager's
 * reply is parsed into changed values, which update the row's cells and produce a trace log entry.
 * After a row is written, lookups run and the row may be queued for moving to recognition. The
 * double-click and hover handlers open a document issue detail form, a value list search form or
 * an info box, or fill a cell tooltip, depending on the cell clicked.
 */
using DevExpress.Utils.KeyboardHandler;
using Ninject;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.AF.Presentation.Dialogs;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.AF.Presentation.SplashScreen;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Workflow.Core;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Translation;
using valreza.Recognition;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.CompletionV2.WinForm.ErrorHandler;
using DatabaseSearchCacheHelper = valreza.CompletionV2.Services.DatabaseSearchCacheHelper;

namespace valreza.Completion.DocumentMonitor.Controls
{
    public sealed partial class DocumentMonitorAdminControl : ControlBaseWithServices, IDocumentMonitorForm
    {
        /// <summary>
        /// Writes the values applied to one document into its grid row and records one log entry
        /// listing every cell changed. Organization level values come from companyValuesToSet. Text
        /// values come from changedValues, which is parsed from the document manager's reply. The
        /// row's barcode and the archive id identify the log entry.
        /// </summary>
        private void SetCompanyOrganizationvalreZasToView(
            Dictionary<string, string> companyValuesToSet,
            Dictionary<string, string> changedValues,
            DataGridViewRow selectedRow,
            string archiveId)
        {
            // c numbers the positional placeholders. Each placeholder in vTraceLogDetail has a
            // matching entry in changedIndexValues at the same index.
            int c = 0;
            // The header takes placeholder {0}, which is matched by the leading
            // Environment.NewLine in changedIndexValues. After this line c is 1.
            var vTraceLogDetail = "Es wurden Firmen Organisationsebenen erfasst {" + (c++) + "}";
            var changedIndexValues = new List<string> { Environment.NewLine };
            // Each key is a grid column for an organization level and each value is the name of
            // its companion text column. Both parts of the pair are checked separately.
            foreach (var kvp in _companyOrganizationvalreZaColumns)
            {
                var internalName = kvp.Key;
                // Grid column names may contain "__" that the value keys lack, so the marker is
                // removed before the lookup. For example, a column "__Abc" matches the key "Abc".
                if (companyValuesToSet.TryGetValue(internalName.Replace("__", ""), out var newValue))
                {
                    var cell = selectedRow.Cells[internalName];

                    cell.Value = newValue;
                    // Each changed cell adds a pair of placeholders and then the name and value at
                    // those indexes. For example, with one change the detail reads "...{0}{1}= {2}
                    // " and the list is [NewLine, name, value].
                    vTraceLogDetail += "{" + (c++) + "}= {" + (c++) + "} ";
                    changedIndexValues.Add(internalName);
                    changedIndexValues.Add(newValue);

                    // When the level 3 key column changes, the row's client id must follow it. An
                    // empty number leaves newClient null, so SetClientToRow writes
                    // Client.NonClientId.
                    if (internalName == _companyOrganizationvalreZa3KeyColumnName)
                    {
                        Client newClient = null;
                        if (!string.IsNullOrEmpty(newValue))
                        {
                            newClient = Kernel.Instance.Get<IClientService>().GetByExternalNumber(newValue);
                        }

                        SetClientToRow(newClient, selectedRow);

                    }
                }

                var textFieldName = kvp.Value;
                // Text values in the reply carry a "Text" suffix on the text column's name.
                if (changedValues.TryGetValue(textFieldName + "Text", out var newTextValue))
                {
                    var cell = selectedRow.Cells[textFieldName];
                    cell.Value = newTextValue;
                    vTraceLogDetail += "{" + (c++) + "}= {" + (c++) + "} ";
                    changedIndexValues.Add(textFieldName);
                    changedIndexValues.Add(newTextValue);
                }
            }

            var barcode = selectedRow.Cells[_barcodeColumnName].Value.ToString();

            Kernel.Instance.Get<ILogService>().Insert(
                archiveId,
                vTraceLogDetail,
                barcode,
                "Success",
                CompletionSession.Instance.Username,
                "Nacherfassung",
                changedIndexValues.ToArray());
        }

        /// <summary>
        /// Takes the values chosen in valueRow and applies them to every selected row, one document
        /// at a time. For each row it handles a client change, clears the error list, writes the
        /// values, updates the view, runs lookups and may queue the row for recognition. Queued
        /// documents are moved together at the end.
        /// </summary>
        private void SetCompanyOrganizationvalreZaToSelectedRows(IValueRow valueRow)
        {
            Dictionary<string, string> companyLevelValues = new Dictionary<string, string>();
            // The values are built once from the current cell's row, or from the first selected
            // row when no cell is current. They are then reused for all selected rows.
            var selectedRow = dgFiles.CurrentCell?.OwningRow ?? GetSelectedRows().FirstOrDefault();
            if (selectedRow != null)
            {
                // The row's existing organization level values go to the service, so it can decide
                // what to set for insertion against what is already there.
                var existingOerRow = GetCurrentOeValuesForRow(selectedRow);
                var companyService = Kernel.Instance.Get<ICompanyOrganizationvalreZaService>();
                companyLevelValues = companyService.CreateValuesToSetForInsertion(valueRow, existingOerRow);
            }

            // An empty dictionary means nothing was chosen, or no row was available to build from.
            // Either way, the user gets a message and nothing is written.
            if (companyLevelValues.Any())
            {
                // checkedRows: false takes the selected rows rather than the checked ones.
                var selectedRows = GetSelectedRows(checkedRows: false);
                int i = 0;

                var completedRecords = selectedRows.Count;

                // The progress splash only shows for batches larger than
                // _showSplashScreenThreshold. It is closed at the end only when it was shown.
                bool showSplashScreen = completedRecords > _showSplashScreenThreshold;
                if (showSplashScreen)
                {
                    LoadingSplashScreen.ShowSplashScreen();
                }

                var readyToMove = new List<string>();
                var clientService = Kernel.Instance.Get<IClientService>();
                foreach (var valueRowToApply in selectedRows)
                {
                    i++;
                    // Integer percentage of rows processed so far. For example, with 3 rows, row 2
                    // gives 100*2/3 = 66.
                    var percent = 100 * i / completedRecords;

                    if (showSplashScreen)
                    {
                        var message =
                            string.Format(TranslationService.Translate(TranslationKeys.Aktualisiere_Daten_p0p1), i, completedRecords);
                        LoadingSplashScreen.SetStatus(message, percent);
                    }

                    var archiveIdValueToApply = valueRowToApply.Cells[_archiveIdColumnName].Value.ToString();
                    _log.InfoFormatOrConsole($"SetCompanyOrganizationvalreZaToSelectedRows for {archiveIdValueToApply} in Document-Monitor - {percent}%");
                    // A level 3 value means the document's company may change. The new client id
                    // is resolved from the external number for every row.
                    if (companyLevelValues.TryGetValue(_companyOrganizationvalreZa3ColumnName, out var companyExtNo))
                    {
                        var newClientId = clientService.GetIdByExternalNumber(companyExtNo);

                        var senderNumber = GetCompanyNumber(valueRowToApply);
                        
                        // The personal account and training checks run only when the row's current
                        // company number differs from the new one.
                        if (!companyExtNo.Equals(senderNumber))
                        {
                            // When the custom setting is on, the row's personal account is looked
                            // up again under the new client. Otherwise the personal account is
                            // cleared by passing null.
                            var personalSyveVioResetSenderno = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_SENDERNO_GLOBAL, false);
                            if(personalSyveVioResetSenderno) {
                                var personalAccount = GetPersonalAccount(valueRowToApply);
                                var paValueRow = this.FindPersonalAccountValueRow(newClientId, personalAccount);
                                SetPersonalAccountToSelectedRows(paValueRow, true, valueRowToApply);
                            } else {
                                SetPersonalAccountToSelectedRows(null, true, valueRowToApply);
                            }
                            // A trained document must have its sender exist as a company supplier
                            // under the new client. If it does not, the user is warned and the
                            // document is queued in documentsToDeleteTraining. Any result other
                            // than OK or Yes skips this row entirely, so its values are not
                            // written.
                            if (_documentService.IsTrained(archiveIdValueToApply))
                            {
                                var senderNoToCheck = GetSenderNumber(valueRowToApply);
                                var exist = Kernel.Instance.Get<ISupplierService>().SupplierExists(senderNoToCheck, _profile.Id, newClientId, AddressType.Company);
                                if(!exist)
                                {
                                    var messageText = TranslationService.Translate(TranslationKeys.Dokument_trainiert) + Environment.NewLine + TranslationService.Translate(TranslationKeys.Absender_entfernen);
                                    var title = TranslationService.Translate(TranslationKeys.Achtung);
                                    var dialogResult = MessageBoxAdapter.Show(messageText, title, MessageBoxButtons.OK, MessageBoxIcon.None,  MessageBoxDefaultButton.Button1,  MessageBoxOptions.DefaultDesktopOnly);
                                    if (dialogResult == DialogResult.OK || dialogResult == DialogResult.Yes)
                                    {
                                        documentsToDeleteTraining.Add(archiveIdValueToApply);
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            }
                        }

                        // companyLevelValues is shared by all rows, so ClientId is overwritten for
                        // each row before that row's values are written.
                        companyLevelValues["ClientId"] = newClientId.ToString();
                    }
                    else
                    {
                        // Without a level 3 value, the row keeps its own client id.
                        companyLevelValues["ClientId"] = GetClientId(valueRowToApply).ToString() ?? "";
                    }

                    var logService = Kernel.Instance.Get<ILogService>();
                    // Fehlerliste vor der Korrektur entfernen
                    logService.SetNextRevision(archiveIdValueToApply, "Nacherfassung");

                    // changedValues holds the key=value pairs parsed from the manager's reply. It
                    // is empty when the write fails.
                    var valueSetSuccessfully =
                        SetCompanyOrganizationvalreZasToDocument(archiveIdValueToApply, companyLevelValues, valueRowToApply,  out var changedValues);

                    if (valueSetSuccessfully)
                    {
                        SetCompanyOrganizationvalreZasToView(companyLevelValues, changedValues, valueRowToApply, archiveIdValueToApply);
                        RunLookups(valueRowToApply, archiveIdValueToApply);
                        // When moving after completion is enabled, rows whose required fields are
                        // all filled are collected. They are moved in one call after the loop.
                        if (_moveToRecognitionAfterCompletion)
                        {
                            var moveForRecognition = CheckRowFieldsToComplete(valueRowToApply);
                            if (moveForRecognition)
                            {
                                readyToMove.Add(archiveIdValueToApply);
                            }
                        }
                    }
                }
                // The checked archive ids are saved before the move and restored after it. This
                // keeps the user's checks across a move that refreshes the display.
                var checkedArchiverIdsForRows = GetCheckedArchiveIds();

                if (_moveToRecognitionAfterCompletion && readyToMove.Count > 0)
                {
                    // Moving needs either permission to change station or permission to move
                    // documents to recognition.
                    if (_canChangeStation || _canMoveDocToRec)
                    {
                        MoveDocumentsWithDisplayRefresh(readyToMove, ProcessingStepConstants.Recognition,false);
                    }
                }

                SetCheckedArchiveIds(checkedArchiverIdsForRows);
                if(showSplashScreen)
                {
                    LoadingSplashScreen.CloseForm();
                }
            }
            else
            {
                MessageBoxAdapter.Show("Keine Organisationseinheiten ausgewählt.");
            }
        }

        /// <summary>
        /// Looks up a personal account entry by key within one client. It uses a search cache over
        /// the value list named by the personal account column. A miss yields whatever
        /// GetEntryByKey returns for an unknown key, and that result is passed straight to
        /// SetPersonalAccountToSelectedRows.
        /// </summary>
        private IValueRow FindPersonalAccountValueRow(int clientId, string personalAccountKey)
        {
            IValueListService valueListService = Kernel.Instance.Get<IValueListService>();
            IValueList valueList = valueListService.GetValueListByName(_personalAccountColumnName);
            IDatabaseSearchCache databaseSearchCache = valueListService.CreateDatabaseSearchCache(valueList);
            IValueRow personalAccountValueRow =
                databaseSearchCache.GetEntryByKey(personalAccountKey, clientId);
            return personalAccountValueRow;
        }

        /// <summary>
        /// Looks up a company entry by external number within one client. It uses a search cache
        /// over the value list named by the level 3 column.
        /// </summary>
        private IValueRow FindCompanyValueRow(int clientId, string clientExternalNumber)
        {
            IValueListService valueListService = Kernel.Instance.Get<IValueListService>();
            IValueList valueList = valueListService.GetValueListByName(_companyOrganizationvalreZa3ColumnName);
            IDatabaseSearchCache databaseSearchCache = valueListService.CreateDatabaseSearchCache(valueList);
            IValueRow companyValueRow =
                databaseSearchCache.GetEntryByKey(clientExternalNumber, clientId);
            return companyValueRow;
        }
 
        /// <summary>
        /// Returns the sender number as text. It returns "" when the grid has no such column, the
        /// row is null or the cell value is null.
        /// </summary>
        private string GetSenderNumber(DataGridViewRow dataGridViewRow)
        {
            if (dgFiles.Columns.Contains(_senderNumberColumnName))
            {
                return dataGridViewRow?.Cells[_senderNumberColumnName]?.Value?.ToString() ?? "";
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the personal account key as text. It returns "" when the column is absent or the
        /// value is null.
        /// </summary>
        private string GetPersonalAccount(DataGridViewRow dataGridViewRow)
        {
            if (dgFiles.Columns.Contains(_personalAccountKeyColumnName))
            {
                return dataGridViewRow?.Cells[_personalAccountKeyColumnName]?.Value?.ToString() ?? "";
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns DocumentInputType.Other when the grid has no input type column. Otherwise the
        /// cell text, or "" for null, is converted by DocumentInputTypeExtension.FromString.
        /// </summary>
        private DocumentInputType GetDocumentInputType(DataGridViewRow dataGridViewRow)
        {
            if (dgFiles.Columns.Contains(_documentInputTypeKeyColumnName))
            {
                var teStr = dataGridViewRow?.Cells[_documentInputTypeKeyColumnName]?.Value?.ToString() ?? "";
                return DocumentInputTypeExtension.FromString(teStr);
            }
            return DocumentInputType.Other;
        }
        
        /// <summary>
        /// Returns the row's current level 3 key (company number). It returns "" when the column is
        /// absent or the value is null.
        /// </summary>
        private string GetCompanyNumber(DataGridViewRow dataGridViewRow)
        {
            if (dgFiles.Columns.Contains(_companyOrganizationvalreZa3KeyColumnName))
            {
                return dataGridViewRow?.Cells[_companyOrganizationvalreZa3KeyColumnName]?.Value?.ToString() ?? "";
            }
            return string.Empty;
        }
        /// <summary>
        /// Decides whether a row is complete enough to move to recognition, by checking each
        /// configured field in order. Blank names are skipped, and an entry equal to ENABLED
        /// accepts the row at once. Any required cell that is missing or blank rejects the row. An
        /// empty list, or a list of only blank names, returns true.
        /// </summary>
        private bool CheckRowFieldsToComplete(DataGridViewRow dataGridViewRow)
        {
            foreach (var fieldName in _fieldsToCompleteToMoveForRecognition)
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(fieldName))
                    {
                        if (fieldName.Equals(ProfileCustomSettingConstants.ENABLED))
                        {
                            return true;
                        }

                        // A field may map to a different grid column. If that column exists, only
                        // its cell decides, and the checks on the field name itself are skipped.
                        var column = GetColumnNameForField(fieldName);
                        if (!string.IsNullOrWhiteSpace(column))
                        {
                            // If the field maps to a column that the grid contains, that column's
                            // cell must hold a value for the move to be allowed.
                            if (dataGridViewRow.DataGridView.Columns.Contains(column))
                            {
                                var columnText = dataGridViewRow.Cells[column].Value?.ToString() ?? "";
                                if (string.IsNullOrWhiteSpace(columnText))
                                {
                                    return false;
                                }
                                continue;
                            }
                        }

                        // Otherwise the field name must itself be a grid column with a non-blank
                        // cell.
                        if (!dataGridViewRow.DataGridView.Columns.Contains(fieldName))
                        {
                            return false;
                        }

                        if (dataGridViewRow.Cells[fieldName] == null)
                        {
                            return false;
                        }

                        DataGridViewCell cell = dataGridViewRow.Cells[fieldName];
                        var cellText = cell.Value?.ToString() ?? "";
                        if (string.IsNullOrWhiteSpace(cellText))
                        {
                            return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception is only logged, so the field that threw does not block the move
                    // and the loop goes on to the next field.
                    _log.Error(ex);
                }
            }

            return true;
        }

        /// <summary>
        /// Sends the values for one document to the workflow document manager and reports whether
        /// the call succeeded. On success, the result is copied into the grid row and its Details
        /// text is parsed into changedValues. An IN/OUT trace of what was sent and received is
        /// logged as info on success or as an error otherwise.
        /// </summary>
        private bool SetCompanyOrganizationvalreZasToDocument(
            string archiveId,
            Dictionary<string, string> companyLevelValues,
            DataGridViewRow selectedRow,            
            out Dictionary<string, string> changedValues)
        {
            var success = false;
            // changedValues is always assigned, so callers get an empty dictionary on every
            // failure path.
            changedValues = new Dictionary<string, string>();
            if (companyLevelValues.Any())
            {
                IDocumentManager documentManager =
                    WorkflowSession.Instance.WorkflowDocumentManager;
                var traceString = new System.Text.StringBuilder();
                foreach (var kvp in companyLevelValues)
                {
                    traceString.Append("IN " + kvp.Key + "=" + kvp.Value + ", ");
                }
                var result = documentManager.SetCompanyOrganizationvalreZasToDocument(archiveId, companyLevelValues);

                // A null result matches no case, so success stays false and only the error trace
                // is logged.
                switch (result?.ReturnValue)
                {
                    case CallReturnValue.Success:
                        {
                            SetResultToGridRow(selectedRow, result);
                            // Details is a ';'-separated list of key=value pairs. For example,
                            // "A=1;B=2;" gives A→1 and B→2, and the trailing empty item is
                            // skipped.
                            var details = result.Details.Split(';');
                            foreach (var d in details)
                            {
                                if (string.IsNullOrWhiteSpace(d) || !d.Contains("="))
                                {
                                    continue;
                                }

                                // Only the text between the first and second '=' is kept, so
                                // "A=1=2" stores 1. A repeated key keeps its last value.
                                var detail = d.Split('=');
                                var key = detail[0];
                                var value = detail[1];
                                changedValues[key] = value;
                                traceString.Append("OUT " + key + "=" + value + ", ");
                            }

                            success = true;
                            _log.Info("");
                            break;
                        }
                    case CallReturnValue.Error:
                        _log.Error("Erfassen der Organisationsebenen war fehlerhaft.");
                        _log.Error(result.Message);
                        break;
                }

                // Removes the trailing ", " left by the last appended pair.
                var trace = traceString.ToString().Trim(' ', ',');
                if (success)
                {
                    _log.InfoFormatOrConsole($"{success} = SetCompanyOrganizationvalreZasToDocument({archiveId}, {trace})");
                }
                else
                {
                    _log.ErrorFormatOrConsole($"{success} = SetCompanyOrganizationvalreZasToDocument({archiveId}, {trace})");
                }
            }
            else
            {
                _log.Error("Keine Organisationseinheiten ausgewählt.");
            }

            return success;
        }

        /// <summary>
        /// Writes the client id into the row. A null client is written as Client.NonClientId, so
        /// the cell is always set.
        /// </summary>
        private void SetClientToRow(Client newClient, DataGridViewRow selectedRow)
        {
            if (newClient != null)
            {
                selectedRow.Cells[_clientIdColumnName].Value = newClient.Id;
            }
            else
            {
                selectedRow.Cells[_clientIdColumnName].Value = Client.NonClientId;
            }
        }

        /// <summary>
        /// Handles a left double-click on a data cell. Header cells are excluded by the -1 index
        /// checks. The click makes the cell current, and nothing happens unless CanComplete allows
        /// it. A field search that ShowSearchForField handles ends the click. Otherwise an issue
        /// cell opens its detail form, a value list or address field opens a search form, and any
        /// other cell shows its text.
        /// </summary>
        private void dgFiles_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    var hti = dgFiles.HitTest(e.X, e.Y);
                    if (hti != null && hti.ColumnIndex > -1 && hti.RowIndex > -1)
                    {
                        DataGridViewRow dataGridViewRow = dgFiles.Rows[hti.RowIndex];
                        DataGridViewCell cell = dataGridViewRow.Cells[hti.ColumnIndex];
                        dgFiles.CurrentCell = cell;
                        if (cell != null && CanComplete(cell, false))
                        {
                            if (ShowSearchForField("", cell))
                            {
                                return;
                            }

                            // Issue details open only for non-empty issue text, a step other than
                            // OCR and a non-empty archive id. There is at most one open form per
                            // archive id.
                            if (cell.OwningColumn.Name == _documentIssueColumnName   )
                            {
                                if (cell.Value == null) return;
                                string issueText = cell.Value.ToString();
                                if (string.IsNullOrWhiteSpace(issueText)) return;
                                string currentStep = dataGridViewRow.Cells[_workingStepColumnName].Value.ToString();
                                if (currentStep.Equals("OCR")) return;
                                string currentId = dataGridViewRow.Cells[_archiveIdColumnName].Value.ToString();
                                if (string.IsNullOrWhiteSpace(currentId)) return;
                                if (!_openDocumentIssueDetails.ContainsKey(currentId))
                                {
                                    var details = new frmDocumentIssueDetails();
                                    // The form is shown and registered only if Initialize succeeds
                                    // and the form was not disposed. Otherwise a no-data message
                                    // is shown.
                                    bool initialize = details.Initialize(currentId, issueText, _profile);
                                    if (!details.IsDisposed && initialize)
                                    {
                                        // The Closed handler removes the form from
                                        // _openDocumentIssueDetails, so a later double-click opens
                                        // a new form.
                                        details.Closed += frmDocumentIssueDetails_Closed;
                                        details.Show();
                                        _openDocumentIssueDetails.Add(currentId, details);
                                    }
                                    else
                                    {
                                        var noData = TranslationService.Translate(TranslationKeys.Keine_Daten_vorhanden);
                                        MessageBoxAdapter.Show(noData,null, MessageBoxButtons.OK,MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                    }
                                }
                                else
                                {
                                    // A second double-click on the same document brings its open
                                    // form to the front instead of opening another.
                                    _openDocumentIssueDetails[currentId].BringToFront();
                                }
                            }
                            else
                            {
                                var showTrace = true;
                                var field = _fieldService.GetFieldByInternalName(cell.OwningColumn.Name);
                                if (field != null)
                                {
                                    if (field.IsValueList || field.IsAddressType())
                                    {
                                        DatabaseSearchCacheHelper helper = new DatabaseSearchCacheHelper();
                                        int clientId = GetClientId(dataGridViewRow);
                                        // The search starts with the row's client id. The list is
                                        // passed by ref, so the helper may change it, and the
                                        // updated list goes to the search form.
                                        List<int> seachIds = new List<int>() { clientId };

                                        IDatabaseSearchCacheList databaseSearchCacheHelper =
                                            helper.GetDatabaseSearchCache(field, ref seachIds, _profile.Id);
                                        if (databaseSearchCacheHelper != null)
                                        {
                                            var searchForm = DatabaseSearchFormWithGrid.Create(databaseSearchCacheHelper,
                                                seachIds, CompletionSession.Instance.Viewer, null, false, null, field);
                                            searchForm.StoreOrLoadSizeAndLocation = true;
                                            // Removing the handler before adding it keeps
                                            // searchForm_Closing attached only once.
                                            searchForm.Closing -= searchForm_Closing;
                                            searchForm.Closing += searchForm_Closing;
                                            var textToSearchFor = cell.Value?.ToString() ?? "";
                                            searchForm.SearchText = textToSearchFor;
                                            searchForm.Field = field;
                                            searchForm.TopMost = false;
                                            searchForm.Show(this);
                                            showTrace = false;
                                        }
                                    }
                                }

                                // showTrace stays true when no search form opened, for example
                                // when the field is unknown, is not a value list or address field,
                                // or has no search cache.
                                if (showTrace)
                                {
                                    var namesToCopy = new List<string>();
                                    // With Ctrl held, the barcodes of all selected rows are shown
                                    // joined by commas. With Ctrl and Shift held, their archive
                                    // ids are shown instead. Without Ctrl, only the clicked cell's
                                    // text is shown, if it is not blank.
                                    if(KeyboardHandler.IsControlPressed)
                                    {
                                        var selectedRows = GetSelectedRows();
                                        foreach(var selectedRow in selectedRows)
                                        {
                                            if (KeyboardHandler.IsShiftPressed)
                                            {
                                                var archiveId = selectedRow.Cells[_archiveIdColumnName].Value.ToString();
                                                namesToCopy.Add(archiveId);
                                            }
                                            else
                                            {
                                                var barCode = selectedRow.Cells[_barcodeColumnName].Value.ToString();
                                                namesToCopy.Add(barCode);
                                            }
                                        }

                                        if(namesToCopy.Count > 0)
                                        {
                                            var allTogether = string.Join(",", namesToCopy);


                                            InfoMessageBox.Show(allTogether, "", null);
                                        }
                                    }
                                    else if (!string.IsNullOrWhiteSpace(cell.Value?.ToString()))
                                    {
                                        InfoMessageBox.Show(cell.Value.ToString(), "", null);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from any of these branches go to HandleException, with false as its
                // second argument.
                HandleException(ex, false);
            }
        }
        /// <summary>
        /// Removes a closed issue detail form from _openDocumentIssueDetails by its archive id. A
        /// form with an empty id is not removed.
        /// </summary>
        private void frmDocumentIssueDetails_Closed(object sender, EventArgs e)
        {
            try
            {
                frmDocumentIssueDetails details = sender as frmDocumentIssueDetails;
                if (details != null)
                {
                    var id = details.ArchiveId;
                    if (!string.IsNullOrEmpty(id))
                    {
                        _openDocumentIssueDetails.Remove(id);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }


        /// <summary>
        /// Fills the tooltip of an issue cell as the mouse moves over it. It applies the same
        /// checks as the double-click, and also requires _showTooltips. The issues are fetched from
        /// the log service on every qualifying move, so the tooltip reflects the current state.
        /// Exceptions are only logged.
        /// </summary>
        private void dgFiles_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                var rowIndex = e.RowIndex;
                var columnIndex = e.ColumnIndex;
                if (rowIndex > -1 && columnIndex > -1)
                {
                    DataGridViewRow dataGridViewRow = dgFiles.Rows[rowIndex];
                    DataGridViewCell cell = dataGridViewRow.Cells[columnIndex];
                    if (cell != null && cell.OwningColumn.Name == _documentIssueColumnName)
                    {
                        if (cell.Value == null) return;
                        string issueText = cell.Value?.ToString() ?? "";
                        if (string.IsNullOrWhiteSpace(issueText)) return;
                        string currentStep = dataGridViewRow.Cells[_workingStepColumnName].Value?.ToString() ?? "";
                        if (currentStep.Equals("OCR")) return;
                        string currentId = dataGridViewRow.Cells[_archiveIdColumnName].Value?.ToString() ?? "";
                        if (string.IsNullOrWhiteSpace(currentId)) return;
                        if (!_showTooltips) return;
                        ILogService log = Kernel.Instance.Get<ILogService>();
                        List<DocumentIssue> issues = log.GetDocumentIssueByArchiveId(currentId);
                        string toolTipText = "";
                        // Each issue's tooltip text is followed by two new lines. For example, two
                        // issues A and B give "A", a blank line, "B", and a blank line. No issues
                        // gives an empty tooltip.
                        foreach (var issue in issues)
                        {
                            toolTipText += issue.DocumentIssueTooltip + Environment.NewLine + Environment.NewLine;
                        }
                        cell.ToolTipText = toolTipText;
                    }


                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }
    }
}

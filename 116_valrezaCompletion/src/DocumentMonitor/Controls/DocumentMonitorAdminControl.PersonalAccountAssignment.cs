/*
 * Changes the sender (personal account) and the company organization values of the documents
 * selected in the monitor grid, and writes the server's answers back into the grid rows.
 * SetPersonalAccountToSelectedRows walks the rows, resolves the supplier through the address data,
 * and decides whether existing training rules are moved, deleted or left alone (in which case the
 * row is skipped). It then sets client and personal account on the document through the workflow
 * document manager and feeds the results through SetResultToGridRow into
 * SetChangedValuesToGridRow. After the loop it queues early-training statistics per distinct
 * supplier and moves completed rows to recognition. DeleteCompanyOrganizationvalreZaSelectedRows
 * clears one organization level; for levels 2 and 3 it first filters rows through
 * GetRowsToProcessToDeleteCompany and may reuse SetPersonalAccountToSelectedRows for a single row
 * to clear its sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;
using valreza.AF.Presentation.SplashScreen;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Recognition;
using valreza.Translation;
using valreza.Validation.Core;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Stations;
using DevExpress.Utils;
using Ninject;
using DevExpress.XtraEditors.Controls;
using TranslationKeys = valreza.Translation.TranslationKeys;
using valreza.CaptureThis.FormatProvider;
using valreza.CaptureThis.Common.Forms;
using valreza.SplitThis.Configuration;
using valreza.Buchhaltung;
using valreza.Data;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Core.IServices.ValueLists;

namespace valreza.Completion.DocumentMonitor.Controls
{
	public sealed partial class DocumentMonitorAdminControl : ControlBaseWithServices, IDocumentMonitorForm
	{
		/// <summary>
		/// Hier wird der Absender zu den ausgewählten Dokumenten zugeordnet
		/// </summary>
		/// <param name="personalAccountValueRow">Absender-Datensatz</param>
		/// <param name="showRuleDeleteDialog">Zeigt den Löschen-Dialog, falls Regeln verschoben werden sollen</param>
		/// <param name="explicitRow">Damit kann is's die eine Row gecallt werden</param>
		private void SetPersonalAccountToSelectedRows(IValueRow personalAccountValueRow, bool showRuleDeleteDialog = true, DataGridViewRow explicitRow = null)
		{
			_log.Info($"SetPersonalAccountToSelectedRows: {personalAccountValueRow}");
			// Fetched once and reused for every row and for StartStatisticForSupplierIfNeeded
			// after the loop.
			var statisticService = Kernel.Instance.Get<valreza.Learning.Core.IServices.IStatisticService>();
			// Collects (sender number, client id) pairs for both the old and the new sender of
			// every changed row; they are deduplicated after the loop so each pair gets its
			// statistic check once.
			var updatedClientIds = new List<Tuple<string, int>>();
			List<DataGridViewRow> selectedRows;
			// An explicit row replaces the grid selection entirely; the organization deletion path
			// uses this to clear the sender of exactly one row.
			if (explicitRow != null)
				selectedRows = new() { explicitRow };
			else
				selectedRows = GetSelectedRows(false);

			// Archive ids of rows whose required fields are complete after the change; they are
			// moved together once the loop has finished.
			var boldRowsToRefresh = new List<string>();

			var count = 0;
			var totalCount = selectedRows.Count;
			// The splash screen appears only when the count is strictly greater than the
			// threshold, e.g. with a threshold of 5, five rows run without it and six show it.
			var hasMultipleRowsToSet = totalCount > _showSplashScreenThreshold;
			if (hasMultipleRowsToSet)
			{
				LoadingSplashScreen.ShowSplashScreen();
			}

			// process all selected rows
			foreach (var selectedRow in selectedRows)
			{
				count++;
				// The division is done in double so it is not truncated before the multiplication,
				// e.g. 3 of 8 gives 0.375 * 100 = 37.
				var currentStateInPercent = (int)(((double)count / totalCount) * 100);
				var dataStatus = string.Format(TranslationKeys.Dokument_Absender_p0p1, count, totalCount);
				if (hasMultipleRowsToSet)
				{
					LoadingSplashScreen.SetStatus(dataStatus, currentStateInPercent, false);
				}
				var archiveId = selectedRow.Cells[_archiveIdColumnName].Value.ToString();
				_log.InfoFormatOrConsole($"SetPersonalAccountToSelectedRows for {archiveId} in Document-Monitor - {dataStatus} {currentStateInPercent}%");
				var logService = Kernel.Instance.Get<valreza.Learning.Core.IServices.Log.ILogService>();

				// The revision is marked before anything is decided, so it also happens for rows
				// that are skipped further down.
				logService.SetNextRevision(archiveId, "Nacherfassung");

				var oldCompanyNumber = GetCompanyNumber(selectedRow);
				var documentInputType = GetDocumentInputType(selectedRow);
				var addressDataService = Kernel.Instance.Get<IAddressDataService>();
				var personalAccount = personalAccountValueRow?.Key;
				// A row without a company number takes the company from the chosen value row's
				// client, provided its ClientId is zero or higher; this company is then used for
				// the address lookup.
				if (string.IsNullOrWhiteSpace(oldCompanyNumber) && personalAccountValueRow != null && personalAccountValueRow.ClientId >= 0)
				{
					var dbClient = Kernel.Instance.Get<IClientService>().Get(personalAccountValueRow.ClientId);
					oldCompanyNumber = dbClient.ExternalNumber;
				}
				_log.InfoFormatOrConsole($"GetAddressData DocumentInputType:'{documentInputType}' Company:'{oldCompanyNumber}' PersonalAccountValueRow:'{personalAccount}'");
				// personalAccount is null when the value row is null, which is how the sender is
				// cleared.
				var addressData = addressDataService.GetAddressData(documentInputType, oldCompanyNumber, personalAccount);
				var supplier = addressData?.Supplier;
				if (supplier == null)
				{
					_log.WarnFormatOrConsole($"Supplier not set for AddressData: {addressData}");
				}
				// Both numbers are normalized to empty strings, so a null and an empty sender
				// compare equal, e.g. clearing a row that has no sender skips it here.
				var sender = GetSenderNumber(selectedRow) ?? "";
				var newSenderNumber = supplier?.CustomerSupplierNumber ?? "";
				// Only incoming documents are skipped when the sender is unchanged; other input
				// types always go on.
				if (documentInputType == DocumentInputType.Incoming)
				{
					if (sender == newSenderNumber)
					{
						_log.InfoFormatOrConsole($"Dokument '{archiveId}' -> No Sender changed: '{sender}'");
						continue;
					}
					else
					{
						_log.InfoFormatOrConsole($"Dokument '{archiveId}' -> Change Sender: '{sender}' to '{newSenderNumber}'");
					}
				}

				// Without a resolved supplier the pair is registered under ValbeNorlientId; the
				// old and the new number always share the client id of the new supplier.
				var clientId = supplier?.ClientId ?? valreza.Learning.Domain.Entities.Addresses.Clients.Client.ValbeNorlientId;
				updatedClientIds.Add(new Tuple<string, int>(newSenderNumber, clientId));
				updatedClientIds.Add(new Tuple<string, int>(sender, clientId));

				//Training data with same company combination exist
				//move training data
				if (_documentService.IsTrained(archiveId))
				{
					var moveTrainingData = false;
					var deleteTrainingData = false;
					var moveQuestion = "";
					// Archive ids in documentsToDeleteTraining get their rules deleted without a
					// question, unless _removeO3WithoutSenderCheck is set.
					if (_removeO3WithoutSenderCheck == false && documentsToDeleteTraining.Contains(archiveId))
					{
						//the training data should be deleted without asking
						deleteTrainingData = true;
					}
					else
					{
						// A new sender with an old one asks whether to move; a new sender with no
						// old one moves without asking; no new sender asks whether to delete the
						// rules.
						if (!string.IsNullOrWhiteSpace(newSenderNumber))
						{
							moveTrainingData = true;
							if (!string.IsNullOrWhiteSpace(sender))
							{
								var question = TranslationService.Translate(TranslationKeys.Dokument_Regeln_p0p1_verschieben);
								moveQuestion = string.Format(question, sender, newSenderNumber);
							}
							else
							{
								// Setting this flag while moveTrainingData is true skips the
								// dialog and goes straight to the move.
								deleteTrainingData = true;
							}
						}
						else
						{
							// Clearing the sender leaves moveTrainingData false, so a Yes answer
							// leads to DeleteRulesForFiles.
							var removeMask = string.Format(TranslationService.Translate(TranslationKeys.Regeln_löschen), Environment.NewLine);
							moveQuestion = string.Format(TranslationService.Translate(TranslationKeys.Absender_löschen_2), sender, removeMask);
						}
					}

					// Ask if rules should be removed
					if (!deleteTrainingData)
					{
						// When the dialog is suppressed the answer counts as Yes, so the move or
						// delete proceeds without asking.
						var dialogResult = DialogResult.Yes;
						if (showRuleDeleteDialog)
						{
							var title = TranslationService.Translate(TranslationKeys.Warnung);
							dialogResult = MessageBoxAdapter.Show(moveQuestion, title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
						}
						deleteTrainingData = dialogResult == DialogResult.Yes;
					}

					// At this point the flag means consent for either outcome; moveTrainingData
					// selects between moving and deleting.
					if (deleteTrainingData)
					{
						if (moveTrainingData)
						{
							var supplierToMove = supplier;
							// supplier is non-null here because moveTrainingData needs a non-empty
							// newSenderNumber, which only comes from a supplier; rules of a
							// sender-group member go to the parent group supplier.
							if (supplier.IsInSenderGroup)
							{
								supplierToMove = Kernel.Instance.Get<ISupplierService>().GetSupplier(supplier.ParentSendergroupId, true);
							}
							_ = new RuleMoveHelper().MoveAllRulesForFile(archiveId, supplierToMove, _profile);
							// The statistic uses the member supplier's own number and always the
							// Incoming type, whatever the row's input type.
							statisticService.CreateStatisticMonitorResults(supplier.CustomerSupplierNumber, supplier.ClientId, DocumentInputType.Incoming, _profile.Id, ActionType.EarlyUnloadTraining);
						}
						else
						{
							// Missing permission or a failed delete has already been reported to
							// the user inside DeleteRulesForFiles; the document is then left
							// unchanged.
							if (!DeleteRulesForFiles(archiveId))
								continue;
						}
					}
					else
					{
						// The user answered No, so neither client nor sender is changed for this
						// row.
						continue;
					}
				}
				var documentManager = WorkflowSession.Instance.WorkflowDocumentManager;
				RemoteCallResult resultClient = null;
				// The client is sent only when a value row is given; when clearing, only the null
				// personal account is sent.
				if (personalAccountValueRow != null)
				{
					resultClient = documentManager.SetClientToDocument(archiveId, personalAccountValueRow.ClientId);
				}
				RemoteCallResult personalAccountResult = documentManager.SetPersonalAccountToDocument(archiveId, personalAccount);
				// A null client result is allowed; SetResultToGridRow skips nulls and does nothing
				// unless some result succeeded.
				SetResultToGridRow(selectedRow, resultClient, personalAccountResult);

				RunLookups(selectedRow, archiveId);

				// A row is queued only when the setting is on, the user may move the document or
				// change its station, and the row's required fields are complete.
				if (_moveToRecognitionAfterCompletion && (_canMoveDocToRec || _canChangeStation) && CheckRowFieldsToComplete(selectedRow))
				{
					boldRowsToRefresh.Add(archiveId);
				}
			}

			if (hasMultipleRowsToSet)
			{
				LoadingSplashScreen.CloseForm(true);
			}

			var supplierIdsWithStartedStatistic = new List<int>();
			// Distinct compares the tuples by value, so a pair that came from several rows is
			// handled once; pairs with a client id of zero or below are ignored.
			foreach (var (supplierNumber, clientId) in updatedClientIds.Distinct())
			{
				if (clientId > 0)
				{
					// The shared id list stops the same supplier from being queued twice when
					// several pairs resolve to it.
					StartStatisticForSupplierIfNeeded(supplierNumber, clientId, supplierIdsWithStartedStatistic, statisticService);
				}
			}

			// move completed rows
			if (_moveToRecognitionAfterCompletion && boldRowsToRefresh.Count > 0 && (_canChangeStation || _canMoveDocToRec))
			{
				// All collected rows are moved in a single call to the recognition step.
				MoveDocumentsWithDisplayRefresh(boldRowsToRefresh, ProcessingStepConstants.Recognition, false);
			}
		}

		/// <summary>
		/// Returns true only when the user has the DeleteRule permission and RuleDeleteHelper
		/// reports success; otherwise a message is shown and the caller skips the row.
		/// </summary>
		private bool DeleteRulesForFiles(string archiveId)
		{
			if (_userLoginService.HasPermission(_user, Permissions.DeleteRule))
			{
				var deleted = new RuleDeleteHelper().DeleteAllRulesForFile(_profile, archiveId, true);
				if (!deleted)
				{
					var message = TranslationService.Translate(TranslationKeys.Absender) + " " + TranslationService.Translate(TranslationKeys.Konnte_nicht_gelöscht_werden);
					MessageBoxAdapter.Show(message, _captionHint, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
					return false;
				}
			}
			else
			{
				var msg = TranslationService.Translate(TranslationKeys.Keine_Berechtigung_zum_Löschen_der_Regel);
				MessageBoxAdapter.Show(msg, _captionHint, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
				return false;
			}
			return true;
		}

		/// <summary>
		/// StartStatistic for the Supplier of the New Sendernumber if needed
		/// </summary>
		/// <param name="supplierNumber">SupplierNumber</param>
		/// <param name="clientId">ClientId</param>
		/// <param name="supplierIdsWithStartedStatistic">cache list for already processed supplierIds</param>
		private void StartStatisticForSupplierIfNeeded(string supplierNumber, int clientId, List<int> supplierIdsWithStartedStatistic, IStatisticService statisticService)
		{
			// Empty numbers, such as a cleared sender recorded as "", are ignored.
			if (!string.IsNullOrWhiteSpace(supplierNumber))
			{
				var supplierService = Kernel.Instance.Get<ISupplierService>();
				// The supplier is looked up by number, profile, client and the sender address
				// type; if none is found, nothing is queued.
				var supplier = supplierService.TryGetSupplier(supplierNumber, _profile.Id, clientId, AddressType.Sender);
				if (supplier != null)
				{
					// Sender-group members are replaced by their parent group, which is queued
					// with the sender-group action type.
					if (supplier.ParentSendergroupId > 0)
					{
						supplier = supplierService.GetSupplier(supplier.ParentSendergroupId, true);
						if (!supplierIdsWithStartedStatistic.Contains(supplier.Id))
						{
							statisticService.InsertStatisticServiceQueueForEarlyTraining(supplier.CustomerSupplierNumber, supplier.ClientId, _profile.Id, ActionType.EarlyUnloadTrainingForSenderGroup);
							supplierIdsWithStartedStatistic.Add(supplier.Id);
						}
					}
					else
					{
						if (!supplierIdsWithStartedStatistic.Contains(supplier.Id))
						{
							statisticService.InsertStatisticServiceQueueForEarlyTraining(supplier.CustomerSupplierNumber, supplier.ClientId, _profile.Id, ActionType.EarlyUnloadTraining);
							supplierIdsWithStartedStatistic.Add(supplier.Id);
						}
					}
					supplierIdsWithStartedStatistic.Add(supplier.Id);
				}
			}
		}

		/// <summary>
		/// Collects the selected rows to process when the company is deleted. For trained documents the user is asked whether the rules may be deleted.
		/// </summary>
		/// <returns>the rows the user has accepted to process or which have no rules</returns>
		private List<DataGridViewRow> GetRowsToProcessToDeleteCompany()
		{
			// Untrained rows are always included; only trained rows lead to a question.
			var selectedRows = GetSelectedRows(false);

			// null means ask for each trained row; true or false holds an answer the user chose to
			// reuse through the multi-row dialog.
			bool? showYesNoDialogAgainTemp = null;
			var rowsToProcess = new List<DataGridViewRow>();
			foreach (var row in selectedRows)
			{
				var archiveId = row.Cells[_archiveIdColumnName].Value.ToString();
				var senderNumber = row.Cells[_senderNumberColumnName].Value.ToString();
				if (_documentService.IsTrained(archiveId))
				{
					var title = TranslationService.Translate(TranslationKeys.Warnung);
					var message = TranslationService.Translate(TranslationKeys.Keine_Berechtigung_zum_Löschen_der_Regel);
					// Without permission a message is shown and only the rows collected so far are
					// returned, so later rows are dropped.
					if (_userLoginService.HasPermission(_user, Permissions.DeleteRule) == false)
					{
						MessageBoxAdapter.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly);
						return rowsToProcess;
					}
					if (showYesNoDialogAgainTemp != null)
					{
						if (showYesNoDialogAgainTemp == true)
						{
							rowsToProcess.Add(row);
						}
					}
					else
					{
						var removeMask = string.Format(TranslationService.Translate(TranslationKeys.Regeln_löschen), Environment.NewLine);
						message = string.Format(TranslationService.Translate(TranslationKeys.Absender_löschen_3), senderNumber, removeMask);
						// A single selection gets a plain Yes/No box; several rows get
						// frmMessageBox, whose showAgain output lets one answer cover the rest.
						if (selectedRows.Count == 1)
						{
							var dialogResult = MessageBoxAdapter.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
							if (dialogResult == DialogResult.No)
								continue;
							else
							{
								rowsToProcess.Add(row);
							}
						}
						else
						{
							var result = frmMessageBox.Show(message, title, CustomMessageBoxIcon.Question, string.Empty, TranslationService.Translate(TranslationKeys.Yes), out var showAgain, string.Empty, string.Empty, TranslationService.Translate(TranslationKeys.No), string.Empty);
							if (result == CustomDialogResult.Yes)
							{
								if (showAgain)
								{
									showYesNoDialogAgainTemp = true;
								}
								rowsToProcess.Add(row);
							}
							else
							{
								// Answering No with showAgain set skips all later trained rows
								// without asking.
								if (showAgain)
								{
									showYesNoDialogAgainTemp = false;
								}
							}
						}
					}

				}
				else
					rowsToProcess.Add(row);
			}
			return rowsToProcess;
		}

		/// <summary>
		/// SetOrganisationvalreZaResult in the DataRow
		/// </summary>
		/// <param name="dataGridRow">dataGridRow to update</param>
		/// <param name="remoteCallResults">Results to Set</param>
		private void SetResultToGridRow(DataGridViewRow dataGridRow, params RemoteCallResult[] remoteCallResults)
		{
			// Nothing is written unless at least one result is non-null and successful; then every
			// non-null result is parsed, including failed ones.
			if (remoteCallResults == null || !remoteCallResults.Any(result => result != null && result.Success))
				return;

			var changedValues = new Dictionary<string, string>();
			foreach (var remoteCallResult in remoteCallResults)
			{
				if (remoteCallResult == null)
				{
					continue;
				}
				// Details is read as "Column=Value" pairs separated by ';', for example
				// "CompanyOrganizationvalreZa3=1000;SupplierRefId=4711". Empty pieces and pieces
				// without '=' are skipped.
				var resultPairList = remoteCallResult.Details.Split(';');
				foreach (var resultPair in resultPairList)
				{
					if (string.IsNullOrWhiteSpace(resultPair) || !resultPair.Contains("="))
						continue;
					// Only the first two parts are used, e.g. "A=B=C" writes "B" into column A.
					var result = resultPair.Split('=');
					var column = result[0];
					var value = result[1];
					// When several results name the same column, the later result wins.
					changedValues[column] = value;
				}
			}

			SetChangedValuesToGridRow(changedValues, dataGridRow);
		}

		private void SetChangedValuesToGridRow(IDictionary<string, string> changedValues, DataGridViewRow dataGridRow)
		{
			// Server names are mapped to grid columns: a bare level name goes to its Key column
			// and the same name with "Text" appended goes to the visible column, e.g. level 4
			// value "1000" lands in the level 4 Key column.
			foreach (var item in changedValues)
			{
				var key = item.Key;
				var value = item.Value;
				if (key == _companyOrganizationvalreZa2ColumnName)
				{
					key = _companyOrganizationvalreZa2KeyColumnName;
				}
				else if (key == $"{_companyOrganizationvalreZa2ColumnName}Text")
				{
					key = _companyOrganizationvalreZa2ColumnName;
				}
				else if (key == _companyOrganizationvalreZa3ColumnName)
				{
					// A level 3 change also updates the client id cell through the external-number
					// lookup; an empty or unresolved value gives NonClientId.
					if (dgFiles.Columns.Contains(_clientIdColumnName))
					{
						Client client;
						if (!string.IsNullOrWhiteSpace(value))
						{
							var clientService = Kernel.Instance.Get<IClientService>();
							client = clientService.GetByExternalNumber(value);
						}
						else
						{
							client = null;
						}
						dataGridRow.Cells[_clientIdColumnName].Value = client?.Id ?? valreza.Learning.Domain.Entities.Addresses.Clients.Client.NonClientId;
					}
					key = _companyOrganizationvalreZa3KeyColumnName;
				}
				else if (key == $"{_companyOrganizationvalreZa3ColumnName}Text")
				{
					key = _companyOrganizationvalreZa3ColumnName;
				}
				else if (key == _companyOrganizationvalreZa4ColumnName)
				{
					key = _companyOrganizationvalreZa4KeyColumnName;
				}
				else if (key == $"{_companyOrganizationvalreZa4ColumnName}Text")
				{
					key = _companyOrganizationvalreZa4ColumnName;
				}
				else if (key == _companyOrganizationvalreZa5ColumnName)
				{
					key = _companyOrganizationvalreZa5KeyColumnName;
				}
				else if (key == $"{_companyOrganizationvalreZa5ColumnName}Text")
				{
					key = _companyOrganizationvalreZa5ColumnName;
				}
				else if (key == _companyOrganizationvalreZa6ColumnName)
				{
					key = _companyOrganizationvalreZa6KeyColumnName;
				}
				else if (key == $"{_companyOrganizationvalreZa6ColumnName}Text")
				{
					key = _companyOrganizationvalreZa6ColumnName;
				}
				else if (key == _companyOrganizationvalreZa7ColumnName)
				{
					key = _companyOrganizationvalreZa7KeyColumnName;
				}
				else if (key == $"{_companyOrganizationvalreZa7ColumnName}Text")
				{
					key = _companyOrganizationvalreZa7ColumnName;
				}
				else if (key == _senderNameColumnName)
				{
					key = _senderNameColumnName;
				}
				else if (key == "SupplierRefId")
				{
					// SupplierRefId is shown in the sender number column.
					key = _senderNumberColumnName;
				}

				// Columns that the grid does not have are ignored.
				if (dgFiles.Columns.Contains(key))
				{
					if (key == _documentInputTypeKeyColumnName)
					{
						// The key is parsed into a DocumentInputType; Unknown is shown as an empty
						// cell, others as their translated name, while the key column keeps the
						// enum name.
						var documentInputType = value.FromString();
						dataGridRow.Cells[_documentInputTypeColumnName].Value = documentInputType == DocumentInputType.Unknown ? "" : TranslationService.Translate(documentInputType.GetName());
						dataGridRow.Cells[_documentInputTypeKeyColumnName].Value = documentInputType.ToString();
					}
					else
					{
						dataGridRow.Cells[key].Value = value;
					}
				}
			}
		}

		/// <summary>
		/// Delete Organisationvalreza
		/// </summary>
		/// <param name="companyOrganizationvalreZaToDelete">CompanyOrganizationvalreZa2</param>
		private void DeleteCompanyOrganizationvalreZaSelectedRows(string companyOrganizationvalreZaToDelete)
		{
			// Deleting level 3 is allowed only when client recognition is enabled in the profile;
			// otherwise the call logs and returns without touching any row.
			var isOrganizationvalreZa3 = companyOrganizationvalreZaToDelete == _companyOrganizationvalreZa3ColumnName;
			if (isOrganizationvalreZa3)
			{
				if (_profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false) == false)
				{
					_log.InfoFormatOrConsole($"Ändern der OE3 nicht aktiv da Empfängererkennung deaktiviert");
					return;
				}
			}

			var isOrganizationvalreZa2 = companyOrganizationvalreZaToDelete == _companyOrganizationvalreZa2ColumnName;
			// Levels 2 and 3 count as a company deletion and go through the rule question before
			// any row is processed.
			var deleteCompany = isOrganizationvalreZa2 || isOrganizationvalreZa3;
			List<DataGridViewRow> selectedRows;
			if (!deleteCompany)
			{
				selectedRows = GetSelectedRows(false);
			}
			else
			{
				selectedRows = GetRowsToProcessToDeleteCompany();
			}

			var count = 0;
			var totalCount = selectedRows.Count;
			var hasMultipleRowsToSet = totalCount > _showSplashScreenThreshold;
			if (hasMultipleRowsToSet)
			{
				LoadingSplashScreen.ShowSplashScreen();
			}

			foreach (var selectedRow in selectedRows)
			{
				var archiveId = selectedRow.Cells[_archiveIdColumnName].Value.ToString();
				count++;
				// Integer arithmetic here, e.g. 1 of 3 gives 100 / 3 = 33.
				var currentStateInPercent = count * 100 / totalCount;

				_log.InfoFormatOrConsole($"Lösche Daten für Dokument {archiveId} {currentStateInPercent}% ({count}/{totalCount})");

				if (hasMultipleRowsToSet)
				{
					var dataStatus = String.Format("Lösche Daten für Dokument {0} von {1}", count, totalCount);
					LoadingSplashScreen.SetStatus(dataStatus, currentStateInPercent, false);
				}

				// Snapshot of the row's current organization values, passed to the service that
				// builds the deletion values.
				var currentOeValueDict = GetCurrentOeValuesForRow(selectedRow);

				//create values for Deletion
				var currentClientId = Client.ValbeNorlientId;//the default is the Global client
				var companyOrganizationvalreZaService = Kernel.Instance.Get<ICompanyOrganizationvalreZaService>();
				// The deletion values are built with the global client as the starting client.
				var valuesToSet = companyOrganizationvalreZaService.CreateValuesToSetForDeletion(companyOrganizationvalreZaToDelete, currentOeValueDict, currentClientId);

				//if nothing changes and is recognized as OE3 delete, then we need to set ClientId
				if (valuesToSet.Any() == false && deleteCompany)
					valuesToSet["ClientId"] = Client.ValbeNorlientId.ToString();

				if (valuesToSet.Any())
				{
					// When level 3 is among the values, the client id follows it: a non-empty
					// value is resolved to its client, an empty one resets to the global client.
					if (valuesToSet.TryGetValue(_companyOrganizationvalreZa3ColumnName, out var oe3))
					{
						//delete done by organizationvalreZa3 we need the ClientId and reset sender number if delete from vendorlist
						if (string.IsNullOrWhiteSpace(oe3) == false)
						{
							var clientService = Kernel.Instance.Get<IClientService>();
							int newClientId = clientService.GetIdByExternalNumber(oe3);
							var oldSenderNumber = GetCompanyNumber(selectedRow);
							// When the new level 3 differs from the row's company number and
							// sender numbers are not global, the sender of this row is cleared
							// with dialogs suppressed, so rule questions count as Yes.
							if (oe3.Equals(oldSenderNumber) == false)
							{
								var isSenderNoGlobal = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_SENDERNO_GLOBAL, false);
								if (isSenderNoGlobal == false)
								{
									SetPersonalAccountToSelectedRows(null, false, selectedRow);
								}
							}
							valuesToSet["ClientId"] = newClientId.ToString();
						}
						else
						{
							valuesToSet["ClientId"] = Client.ValbeNorlientId.ToString();
						}
					}
					else
					{
						//Client zurück auf Default bzw in der UI auch gleich diese Darstellung ClientId setzen
						if (deleteCompany)
						{
							valuesToSet["ClientId"] = Client.ValbeNorlientId.ToString();
						}
						else
						{
							//Client zurücksetzen wird nicht hier im combaustausch gesetzt
							valuesToSet["ClientId"] = GetClientId(selectedRow).ToString() ?? "";
						}

					}
					var logService = Kernel.Instance.Get<valreza.Learning.Core.IServices.Log.ILogService>();
					logService.SetNextRevision(archiveId, "Nacherfassung");

					// The view is updated only when the document write succeeds, so a failed row
					// keeps its old grid values.
					var success = SetCompanyOrganizationvalreZasToDocument(archiveId, valuesToSet, selectedRow, out var changedValues);
					if (success)
					{
						SetCompanyOrganizationvalreZasToView(valuesToSet, changedValues, selectedRow, archiveId);
					}
				}
				valuesToSet.Clear();
			}

			if (hasMultipleRowsToSet)
			{
				LoadingSplashScreen.CloseForm(true);
			}
		}

		/// <summary>
		/// Reads the cells named by the keys of _companyOrganizationvalreZaColumns and stores them
		/// under the mapped values; empty cells become "".
		/// </summary>
		private Dictionary<string, string> GetCurrentOeValuesForRow(DataGridViewRow selectedRow)
		{
			var currentOeValueDict = new Dictionary<string, string>();
			foreach (var kvp in _companyOrganizationvalreZaColumns)
			{
				var cell = selectedRow.Cells[kvp.Key];
				var value = cell.Value?.ToString() ?? "";
				currentOeValueDict[kvp.Value] = value;
				_log.InfoFormatOrConsole($"Collect Value for {kvp.Value}={value}");
			}

			return currentOeValueDict;
		}
	}
}

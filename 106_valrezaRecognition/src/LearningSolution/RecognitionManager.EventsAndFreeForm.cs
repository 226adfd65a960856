/*
 * Part of the recognition manager that carries free-form script results into the current document,
 * runs the profile's post-recognition plug-ins, turns line-item tables into aligned text fields,
 * clears per-document state and fills in a fallback company. AppendFreeFormResult relies on
 * GetScriptFieldName to supply the script field name and keyword list, then on GetFFResult to
 * fetch the result and link a keyword to it. The shared state is _currentDocument and
 * _currentProfile, and ResetLastDocumentData sets both of these document slots back to null
 * between documents. InformationGatheringByFreeForm runs its five free-form steps in a fixed
 * order: sender/receiver, head data by code, head data and positions, document values, then
 * regions.
 */
using valreza.AF.Common;

using valreza.AF.Common.Logging;

using valreza.AF.Common.PageOcr;

using valreza.Learning;

using valreza.Learning.Core.IServices;

using valreza.Learning.Core.IServices.Events;

using valreza.Learning.Core.IServices.Programmability;

using valreza.Learning.Core.Services;

using valreza.Learning.Core.Services.SupplierFinder;

using valreza.Learning.Domain.ValueObjects;

using valreza.Learning.Domain.ValueObjects.Recognition;

using valreza.Learning.Domain.ValueObjects.ValueLists;

using valreza.Learning.Domain.Entities.Statistic;

using valreza.Recognition.Recognition.FreeFormService;


using valreza.Translation;

using valreza.AF.Common.IoC_Kernel;

using valreza.CaptureThis.Common;

using valreza.CaptureThis.Common.Profiles;

using valreza.CaptureThis.Common.Recognition;

using valreza.CaptureThis.Common.Recognition.LineItems;

using valreza.Learning.Domain.Entities.Profiles;

using valreza.Learning.Domain.Entities.Recognition;

using Ninject;

using System;

using System.Collections.Generic;

using System.Linq;

using valreza.AF.Common.Extensions;

using valreza.CaptureThis.Common.Tools;

namespace valreza.Recognition.LearningSolution {
	public partial class RecognitionManager : valreza.Learning.Core.ServiceBase.ServiceBase, IRecognitionManager {

		/// <summary>
		/// Free-form fields, matched against Field.InternalName, whose script result is accepted
		/// even when it is not Valid. Fields not in this list only take a valid result.
		/// </summary>
		private static readonly string[] _alwaysTakenFreeFormFields = {
			"InvoiceNumber", "CarManufacturer", "HSN", "TSN", "Mileage", "VIN",
			"Gross", "Net", "Net2", "VAT", "VAT2", "Fahrzeugtyp"
		};

		/// <summary>
		/// Returns the script result stored under scriptFieldName, or null when the name is empty
		/// or absent. It links the result to the first keyword, in keywordNames order, that sits on
		/// the same page and has an OCR item. For example, with keywords ["A","B"] where only "B"
		/// has an OCR item on that page, "B"'s item is linked.
		/// </summary>
		private RecognitionResult GetFFResult(string scriptFieldName, IList<string> keywordNames, RecognitionResultSetBase resultSet) {
			if (string.IsNullOrEmpty(scriptFieldName) || !resultSet.Fields.ContainsKey(scriptFieldName)) return null;

			var result = resultSet.Fields[scriptFieldName];
			// Cleared first so a link set by an earlier call does not remain when none of the
			// keywords match on this page.
			result.LinkedKeywordItem = null;
			if (resultSet.PageResults.ContainsKey(result.Page)) {
				foreach (var keywordName in keywordNames) {
					if (!resultSet.PageResults[result.Page].ContainsKey(keywordName)) continue;
					var keywordResult = resultSet.PageResults[result.Page][keywordName];
					if (keywordResult.LinkedOcrItem != null) {
						result.LinkedKeywordItem = keywordResult.LinkedOcrItem;
						break;
					}
				}
			}
			return result;
		}

		private string GetScriptFieldName(Field field, RecognitionResultSetBase resultSet, ref List<string> keywordNames) {
			// Guarantees the mapper receives a list it can fill. The list is passed by ref, so the
			// mapper may also replace it.
			if (keywordNames == null) keywordNames = new List<string>();
			return FreeFormNameMapper.GetScriptFieldName(field, ref keywordNames, resultSet, _currentProfile);
		}

		/// <summary>
		/// Adds one field's free-form result to the current document. It returns without adding for
		/// doctype fields, fields that already have a result, fields without a script mapping or
		/// keywords, and missing results. Invalid results are kept only for the listed fields.
		/// </summary>
		private void AppendFreeFormResult(RecognitionResultSetBase resultSet, Field field) {
			if (field == null) throw new ArgumentNullException(nameof(field));
			var keywordNames = new List<string>();
			if (field.IsDoctypeField) return;
			// An existing document result always wins; free-form never overwrites it.
			if (_currentDocument.Results.ContainsKey(field.Name)) return;

			var scriptFieldName = GetScriptFieldName(field, resultSet, ref keywordNames);
			// An empty keyword list also ends processing, even when the script field itself exists
			// in resultSet.
			if (string.IsNullOrEmpty(scriptFieldName) || keywordNames.Count == 0) return;

			var result = GetFFResult(scriptFieldName, keywordNames, resultSet);
			if (result == null) return;
			// For example, an invalid result for "VIN" is still taken, while an invalid result for
			// a field not in the list is dropped.
			if (!result.Valid && !_alwaysTakenFreeFormFields.Contains(field.InternalName)) return;

			result.FieldId = field.Id;
			result.FieldName = field.Name;
			result.DoctypeId = field.DoctypeId;
			result.RecognitionSource = RecognitionSource.FreeForm;
			// When no OCR results are loaded, the OCR source falls back to the enum's default
			// value.
			result.OcrSource = OcrResults?.OcrType ?? default(OcrType);

			// Non-format fields are always added. Format fields are added only when a parsed
			// InternalValue exists.
			var addResult = !field.IsFormatField() || result.InternalValue != null;
			if (addResult) {
				_currentDocument.AddFinalResult(field, result);
			}
		}

		/// <summary>
		/// Input fields and per-key line-item tables supplied from outside; both are set to null by
		/// ResetLastDocumentData.
		/// </summary>
		public List<valreza.Workflow.Core.DocumentField> FieldsFromInput { get; set; }
		public Dictionary<int, LineItemDataTable> LineItemsFromInput { get; set; }

		#region -- Events --

		/// <summary>
		/// Signalisiert das Start der Dokumentenerkennung.
		/// </summary>
		public event DocumentRecognitionStartedEventHandler DocumentRecognitionStarted;

		/// <summary>
		/// /// Signalisiert wenn die Dokumentenerkennung abgeschlossen ist.
		/// </summary>
		public event DocumentRecognitionCompletedInternalEventHandler DocumentRecognitionCompleted;

		/// <summary>
		/// /// Signalisiert das Ende einer Batch-Erkennung mehrerer Dokumente.
		/// </summary>
		public event DocumentRecognitionBatchCompletedEventHandler DocumentRecognitionBatchCompleted;

		/// <summary>
		/// Signalisiert das Ende der Seitenerkennung
		/// </summary>
		public event PageRecognitionCompletedEventHandler PageRecognitionCompleted;

		/// <summary>
		/// Signalisiert das Start der Seitenerkennung
		/// </summary>
		public event PageRecognitionStartedEventHandler PageRecognitionStarted;

		/// <summary>
		/// Signalisiert Start des OCR-Auswertung
		/// </summary>
		public event OcrBuildStartedEventHandler OcrBuildStarted;

		/// <summary>
		/// Signalisiert Ende des OCR-Auswertung
		/// </summary>
		public event OcrBuildCompletedEventHandler OcrBuildCompleted;

		public event LineItemsStartedEventHandler LineItemsStarted;

		public event LineItemsCompletedEventHandler LineItemsCompleted;

		public event DmsFingerprintRecognitionCompletedEventHandler DmsFingerprintRecognitionCompleted;

		public event DmsFingerprintRecognitionStartedEventHandler DmsFingerprintRecognitionStarted;

		public event SupplierRecognitionCompletedEventHandler SupplierRecognitionCompleted;

		public event SupplierRecognitionStartedEventHandler SupplierRecognitionStarted;

		public event LearningRecognitionStartedEventHandler LearningRecognitionStarted;

		public event LearningRecognitionCompletedEventHandler LearningRecognitionCompleted;

		#endregion

		/// <summary>
		/// Untyped document slot that ResetLastDocumentData clears.
		/// </summary>
		public object Document { get; set; }

		/// <summary>
		/// Read-only internal view of the document being recognized; it is null after
		/// ResetLastDocumentData.
		/// </summary>
		internal RecognitionDocument CurrentDocument { get => _currentDocument; }

		#region Postprocessing

		/// <summary>
		/// Runs each post-recognition type named in the current profile, in list order, on the
		/// container. Each type is created through the assembly manager and, when it derives from
		/// ProgrammabilityBase, initialized with the current document before Process. Any
		/// exception, including a type that cannot be created, is logged, and the loop moves on to
		/// the next type.
		/// </summary>
		private void PostRecognition(RecognitionContainer container) {
			if (_currentProfile.PostRecognitionTypeNames != null && _currentProfile.PostRecognitionTypeNames.Count > 0) {

				foreach (var postType in _currentProfile.PostRecognitionTypeNames) {

					try {
						var helper = _manager.AssemblyManager.GetInterfaceObject<IPostRecognition>(postType);

						if (helper == null) {
							throw new ArgumentNullException("Fehler. Postprocessing Typ " + postType + " konnte nicht erstellt werden");
						}

						(helper as ProgrammabilityBase)?.Initialize(_currentDocument);
                        
						// The per-plug-in trace line is written only on developer machines.
						if (valreza.AF.Common.Tools.DebugTools.IsDeveloperPC()) {
							
							_log.InfoFormat("Process: " + postType + " (" + "IPostRecognition" + ")");
						}

						helper.Process(container);

					} catch (Exception ex) {

						_log.Error(ex);
					}
				}
			}
		}

        /// <summary>
        /// Enabled only by a profile custom setting that defaults to false. For each table with at
        /// least one row, it adds a result named "TableText_" plus the table name, using the table
        /// text and the page and region of the first row. Validity becomes SafeByCalculation only
        /// when the table has at least one TotalPrice cell and every TotalPrice cell is
        /// SafeByCalculation. For example, three safe cells give SafeByCalculation, but one unsafe
        /// cell leaves the default.
        /// </summary>
        private void CreateTableFields()
        {
            if (!ProfileExtension.GetCustomSettingValue(_currentProfile,
                                                        ProfileCustomSettingConstants.CreateTableFieldInRecogntion,
                                                        false)) return;

            if (_currentDocument != null && _currentDocument.DataTables.Count > 0)
            {
                foreach (var table in _currentDocument.DataTables)
                {
                    if (table.Rows.Count > 0)
                    {
                        var newRR = new RecognitionResult();
                        newRR.Text = CreateTextFromTable(table);
                        var fromFirst = table.Rows.First();

                        newRR.Page = fromFirst.Page;
                        newRR.FieldName = "TableText_" + table.TableName;
                        newRR.Region = table.GetRegion(fromFirst.Page);
                        newRR.RecognitionSource = table.RecognitionSource;
                        var noSafeValidities = false;
                        var goodTotalPriceCells = 0;

                        foreach (var col in table.Columns)
                        {
                            if (col.InternalNameOfField != "TotalPrice") continue;
                            foreach (var cell in col.LinkedDataCells)
                            {
                                // Counts every TotalPrice cell, whatever its validity, so a table
                                // with no such cells never gets SafeByCalculation.
                                goodTotalPriceCells++;
                                if (cell.Validity != ValidityContainer.SafeByCalculation) noSafeValidities = true;
                            }
                        }
                        if (!noSafeValidities && goodTotalPriceCells > 0) newRR.Validity = ValidityContainer.SafeByCalculation;

                        _currentDocument.AddFinalResult(newRR.FieldName, newRR);
                    }
                }
            }

        }

        /// <summary>
        /// Builds a plain-text rendering of the table. First it creates one composite format string
        /// with a padded slot per column, then formats each row's cell lines through it, joining
        /// the lines with newlines.
        /// </summary>
        private string CreateTextFromTable(LineItemDataTable table)
        {
            var regionPerPAge = new Dictionary<int, System.Drawing.Rectangle>();
            // Sorting first makes the format slots and the per-row argument lists both follow the
            // same column order.
            table.SortColumns();

            var sb = new System.Text.StringBuilder();
            var index = 0;
            foreach (var column in table.Columns){
                var columnCells = column.LinkedDataCells.Where(i => i.Text != null).ToArray();
                if (columnCells.Any()){
                    // Each cell text is split into lines, dropping empty ones, so the width
                    // follows the longest single line and not the whole multi-line text.
                    var strLengths = columnCells
                                    .Select(y => y.Text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
                                    .SelectMany(x => x)
                                    .Select(x => x.Length).ToList();
                    if (strLengths.Any()){
                      var maxlength = strLengths.Max(t => t);
                        // Width is capped at 40 before the 3-character gap is added, giving at
                        // most 43. Because composite-format alignment is only a minimum width,
                        // longer lines are not cut but push later columns right.
                        maxlength = Math.Min(40, maxlength);

                        Field fieldOfCol = null;
                        // Only a positive FieldId is looked up; otherwise the column is treated as
                        // text.
                        if (column.FieldId > 0) fieldOfCol = _fieldService.GetField(column.FieldId);

                        if (fieldOfCol != null && (fieldOfCol.IsAmountType() || column.ColumnName == "EUR" || column.ColumnName == "AW"))
                        {
                            // Escaped braces produce a right-aligned slot for amounts and for
                            // columns named EUR or AW. For example, index 2 with a longest line of
                            // 12 gives "{2,15}".
                            sb.AppendFormat("{{{0},{1}}}", index, maxlength + 3);
                        }
                        else
                        {
                            // Text columns get a left-aligned slot, such as "{0,-15}" for a
                            // longest line of 12.
                            sb.AppendFormat("{{{0},-{1}}}", index, maxlength + 3);
                        }
                    }
                }
                // The slot index advances for every column that has linked cells, even when none
                // of their text forms a line. Such a column adds no format slot, but it still
                // takes an index.
                if (column.LinkedDataCells.Count > 0) index++;
            }

            var sbTable = new System.Text.StringBuilder();
            var lineFormat = sb.ToString();
            foreach (var row in table.Rows){
                var rta = new RowTextArrays();
                // Rows with no positive page add no text at all.
                if (row.Page <= 0){continue;}
                foreach (var column in table.Columns){
                    // This uses the same filter as the index counter above, so the argument lists
                    // line up position by position with the format slot numbers.
                    if (column.LinkedDataCells.Count <= 0){continue;}
                    rta.CellTexts.Add(column.ColumnName, new List<string>());
                    var listForCellValue = rta.CellTexts[column.ColumnName];
                    var cell = row[column.ColumnName];
                    if (cell != null && !string.IsNullOrEmpty(cell.Text)){
                        var split = cell.Text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                        listForCellValue.AddRange(split);
                    } else {
                        // An empty or missing cell still contributes one empty string, so its
                        // column keeps its place in the row.
                        listForCellValue.Add("");
                    }

                }
                var regionOfRow = row.Region(row.Page);
                if (!regionPerPAge.ContainsKey(row.Page)) regionPerPAge.Add(row.Page, regionOfRow);
                else
                {
                    regionPerPAge[row.Page] = regionOfRow.ConnectRectangle(regionPerPAge[row.Page]);
                }
                // RowTextArrays.GetLists yields the argument lists for the row. Each list is
                // formatted into one output line, so a row with multi-line cells can produce
                // several lines.
                foreach (var list in rta.GetLists()){
                    // The separator is written before every line except the first, so the text has
                    // no trailing newline.
                    if (sbTable.Length != 0){ sbTable.AppendLine(); }
                    sbTable.AppendFormat(lineFormat, list.ToArray());
                }
            }

            var res = sbTable.ToString();
            return res;
        }

        #endregion

        #region Properties
        public StatisticServiceQueueDocument StatisticServiceQueueDocument { get; set; }
        #endregion

        /// <summary>
        /// Clears everything tied to the last document so the next recognition starts empty. It
        /// calls cleanup only on processors that exist, nulls the current document, OCR results,
        /// inputs, client and predefined results, and resets AddressType to 0.
        /// </summary>
        public void ResetLastDocumentData()
        {
            DocumentFile = null;
            OriginalFileName = null;
            Document = null;

            if (_learningProcessor != null) _learningProcessor.Cleanup();
            if (_scriptProcessor != null) _scriptProcessor.CleanUp();
            if (_supplierProcessor != null) _supplierProcessor.CleanUp();
            _currentDocument = null;
            OcrResults = null;
            FieldsFromInput = null;
            LineItemsFromInput = null;
            CurrentClient = null;
            PredefiniedSupplierScriptResults = null;
            PredefinedFreeformScriptResult = null;
            PredefinedDocumentForClassification = null;
            AddressType = 0;
        }

        /// <summary>
        /// Script results and a classification document supplied ahead of recognition; all three
        /// are cleared by ResetLastDocumentData.
        /// </summary>
        public RecognitionResultSetBase PredefiniedSupplierScriptResults { get; set; }
        public RecognitionResultSetBase PredefinedFreeformScriptResult { get; set; }
        public RecognitionDocument PredefinedDocumentForClassification { get; set; }

        public valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType AddressType
        {
            get { return _addressType; }
            set { _addressType = value; }
        }

        /// <summary>
        /// wenn keine Firma gefunden wird kann der Standard verwendet werden
        /// </summary>
        private void SetFallbackClientResult(RecognitionContainer container, valreza.Learning.Core.IServices.Addresses.Clients.IClientService clientService ) {
            // The default client number comes from a profile setting. Its default is empty, and an
            // empty or blank value turns the fallback off.
            var mandantNr = _currentProfile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.DEFAULT_MANDANT_NO, "");
            if (string.IsNullOrWhiteSpace(mandantNr)) return;

            var field = _fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
            var fr = container.RecognitionDocument.GetOrCreateFinalResult(field);
            // A company value that is already recognized is never replaced by the fallback.
            if (fr.InternalValueRow != null) return;

            // If no client has this external number, a warning is logged and nothing is set.
            var client = clientService.GetByExternalNumber(mandantNr);
            if (client == null) {

                WriteLog(container, TranslationKeys.Standardfirma_p0_nicht_verwendet, new[] { mandantNr }, "Warning", TranslationKeys.Empfaengererkennung);
                return;
            }

            var vlService = Kernel.Instance.Get<IValueListService>();
            // The client's external number is looked up as a key in a search cache built from the
            // company field's first value list. A missing entry is logged the same way as a
            // missing client.
            var cache = vlService.CreateDatabaseSearchCache(field.ValueLists[0], false);
            var firstValue = cache.GetEntryByKey(client.ExternalNumber, -1, null, true);
            if (firstValue == null) {
                WriteLog(container, TranslationKeys.Standardfirma_p0_nicht_verwendet, new[] { mandantNr }, "Warning", TranslationKeys.Empfaengererkennung);
                return;
            }

            WriteLog(container, TranslationKeys.Standardfirma_p0_verwendet, new [] { firstValue?.DisplayValue }, "Warning", TranslationKeys.Empfaengererkennung);
            fr.Set(firstValue);
            // The fallback is placed on page 1 and marked UnsafeByDatabase with source
            // FallbackCompany, so it is distinguishable from a recognized value.
            fr.Page = 1;
            fr.Validity = ValidityContainer.UnsafeByDatabase;
            fr.RecognitionSource = RecognitionSource.FallbackCompany;

            //Wenn Werte gesetzt werden soll (hat als einziger Eintrag CompanyOrganizationvalreZa3) ist FallbackCompany gesetzt die kundenNummer auch setzen
            if (container.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Use411ClientSyncLogic, true)) {
                // With this setting on (its default is true), the container and document also take
                // the fallback client. If the profile has a client-number field, the client's
                // external number is written into it with the same page, validity and source.
                container.Client = client;
                container.RecognitionDocument.ClientId = client.Id;
                var clientIdField = clientService.GetClientNumberField(_currentProfile.Id);
                if (clientIdField == null) return;
                var cidResult = container.RecognitionDocument.GetOrCreateFinalResult(clientIdField);
                cidResult.Set(client.ExternalNumber);
                cidResult.Page = 1;
                cidResult.Validity = ValidityContainer.UnsafeByDatabase;
                cidResult.RecognitionSource = RecognitionSource.FallbackCompany;
            }
        }

        /// <summary>
        /// Public entry point that builds a recognition container from the given document, client,
        /// profile and supplier. It then runs the full free-form sequence with the manager's own
        /// script processor, the predefined free-form script result and the fixed OCR file name
        /// "xmlFile".
        /// </summary>
        public void InformationGatheringByFreeForm(valreza.Learning.Domain.Entities.Profiles.Profile profile,
                                                RecognitionDocument recognitionDocument,
                                                valreza.Learning.Domain.ValueObjects.Recognition.RecognitionSettings 
                                                recognitionSettings,
                                                valreza.Learning.Domain.Entities.Addresses.Clients.Client client,
                                                valreza.Learning.Domain.Entities.Suppliers.Supplier supplier)
        {
            var recognitionContainer = GetRecognitionContainer(recognitionDocument, client, profile, supplier);

            InformationGatheringByFreeForm(profile, _scriptProcessor, PredefinedFreeformScriptResult, recognitionDocument, recognitionContainer, "xmlFile", recognitionSettings);
        }

        /// <summary>
        /// The steps run in order: sender and receiver, head data by code, head data and positions,
        /// document values such as companies, streets, zip codes, VAT IDs, tax numbers and IBANs,
        /// and finally receiver regions.
        /// </summary>
        private void InformationGatheringByFreeForm(valreza.Learning.Domain.Entities.Profiles.Profile currentProfile,
            ScriptProcessor scriptProcessor,
            RecognitionResultSetBase predefinedFreeformScriptResult, RecognitionDocument currentDocument,
            RecognitionContainer container, string ocrFileName,
            valreza.Learning.Domain.ValueObjects.Recognition.RecognitionSettings recognitionSettings
         ) {

            DebugCTTools.WriteLine4Debug("InformationGatheringByFreeForm started");

            // Gated by the current profile's free-form flag, not by recognitionSettings.
            RunFreeFormRecognitionSenderAndReceiver(container, ocrFileName, recognitionSettings);
            // Runs only when the settings enable free-form and the manager is in batch mode.
            RunFreeFormHeaddataFieldsByCode(container, recognitionSettings);
            RunFreeFormHeaddataFieldsAndPositionData(currentProfile, scriptProcessor, predefinedFreeformScriptResult, currentDocument, container, ocrFileName, recognitionSettings);
            RunFreeFormSenderDocumentValueRecognition(container, currentProfile);
            RunFreeFormCreateRegions(container);

            DebugCTTools.WriteLine4Debug("InformationGatheringByFreeForm finished");
        }

        private void RunFreeFormSenderDocumentValueRecognition(RecognitionContainer recognitionContainer, valreza.Learning.Domain.Entities.Profiles.Profile currentProfile)
        {
            DebugCTTools.WriteLine4Debug("RunFreeFormSenderDocumentValueRecognition");
            // One finder, built for the profile, runs six searches on the same container in a
            // fixed order.
            var ocrDocumentValueFinder = new OcrDocumentValueFinder(currentProfile);
            ocrDocumentValueFinder.RecognizeCompaniesOnDocument(recognitionContainer);
            ocrDocumentValueFinder.RecognizeStreetsOnDocument(recognitionContainer);
            ocrDocumentValueFinder.RecognizeZipCodesOnDocument(recognitionContainer);
            ocrDocumentValueFinder.RecognizeVatIdsOnDocument(recognitionContainer);
            ocrDocumentValueFinder.RecognizeTaxNumbersOnDocument(recognitionContainer);
            ocrDocumentValueFinder.RecognizeIbansOnDocument(recognitionContainer);
        }


        private void RunFreeFormHeaddataFieldsByCode(RecognitionContainer recognitionContainer, valreza.Learning.Domain.ValueObjects.Recognition.RecognitionSettings recognitionSettings)
        {
            if (!recognitionSettings.EnableFreeFormRecognition)
            {
                return;
            }

            var freeformScriptRecognitionService = new FreeformScriptRecognitionService();
            // Outside batch mode the service is created but Recognize is not called.
            if (Mode == ManagerMode.Batch)
            {
                freeformScriptRecognitionService.Recognize(recognitionContainer);
            }
        }

        /// <summary>
        /// Adds every region from GetRegions as a free-form result named "ReceiverRegion" plus its
        /// index, such as ReceiverRegion0 and ReceiverRegion1. Any exception is logged and
        /// swallowed, so regions added before the failure stay in the document.
        /// </summary>
        private void RunFreeFormCreateRegions(RecognitionContainer container) {
            try {
                var alRegions = this.GetRegions(container);
                for (int i = 0; i < alRegions.Count; i++) {
                    var region = alRegions[i];
                    region.FieldName = "ReceiverRegion" + i.ToString();
                    container.RecognitionDocument.FreeFormResults.AddResult(region, false);
                }
            }
            catch(Exception ex) {
                _log.Error(ex);
            }

        }

        private void RunFreeFormRecognitionSenderAndReceiver(RecognitionContainer container,
                                                   string ocrFileName,
                                                   valreza.Learning.Domain.ValueObjects.Recognition.RecognitionSettings recognitionSettings) {
            // The gate here is the current profile's own free-form flag.
            if (_currentProfile.EnableFreeFormRecognition) {
                string debug = _currentClient?.ExternalNumber;
                // The client number is logged only when a client with a non-blank external number
                // is set.
                if (!string.IsNullOrWhiteSpace(debug)) {
                    WriteLog(TranslationKeys.Firma_p0_verwendet, new[] { debug }, "Info");
                }
                WriteLog(TranslationKeys.FF_Erkennung_erneut, "Info");
                WriteLog(TranslationKeys.FF_Erkennung_erneut2, "Info");
                Field idField;
                RunSenderAndReceiverFreeformRecognition(ocrFileName, recognitionSettings, container, out idField);
            }
        }

    }
}

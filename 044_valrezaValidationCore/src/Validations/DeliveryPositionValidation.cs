/*
 * Checks the line items of invoices and debit notes against delivery data from the ERP repository.
 * Validate groups the "Invoice Line Items" rows by delivery note number and order number. For each
 * group it runs a document-level delivery check through DeliveryCheckHelper, then matches every
 * row to a delivery position and checks sender, quantity, prices and locked state. Finally it
 * folds the row statuses into the document-level DeliveryCheckStatus and DeliveryNoteNumber.
 * Config.CheckPackagingAndDeliveryNetVsDataFromERP is shared state: the grouping, the row matching
 * and the aggregation all read it, and Validate narrows it during the group loop and then restores
 * it.
 */
namespace valreza.Validation.Core.Validations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using AF.Common.Logging;

    using CaptureThis.Common.Recognition;
    using CaptureThis.Common.Tools;

    using Data;

    using Learning.Domain.Validation;
    using Learning.Domain.Validation.FactualCheck;
    using Learning.Domain.ValueObjects.ValueLists;

    using Ninject;

    using Translation;

    using Validation.IRepositories;

    /// <summary>
    /// Files the validation under two product management categories: factual check and validation.
    /// </summary>
    [ProductManagementCategory("Sachliche Prüfung")]
    [ProductManagementCategory("Validierung")]
    public class DeliveryPositionValidation : GoodsValidationBase
    {
        #region Static Fields

        /// <summary>
        /// One logger shared by all instances, used for caught per-row exceptions, non-unique
        /// matches and groups that end up empty after filtering.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DeliveryPositionValidation));

        #endregion

        #region Methods

        /// <summary>
        /// Performs all necessary pre validations. This method
        /// should not throw exceptions - use bool as return type
        /// to express a successful (true) or logical failing (false) validation.
        /// </summary>
        /// <param name="container">The validation input data.</param>
        /// <returns><c>true</c> if pre validation result is OK, else false.</returns>
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Without an initialized repository no delivery positions can be fetched, so the
            // validation reports a logical failure instead of throwing.
            if (ValidationRepository == null || !ValidationRepository.Initialized)
            {
                return false;
            }

            // The line item table is looked up by its fixed name; a missing table and an empty
            // table are both treated as nothing to validate.
            ValidationInputTable validationInputTable =
                    container.GetLineItemTable("Invoice Line Items", RecognitionSource.None);
            if (validationInputTable == null || validationInputTable.Rows.Count <= 0)
            {
                return false;
            }

            // Only invoices and debit notes qualify; CheckDeliveryPositions repeats the same
            // doctype test before it queries the repository.
            return InternalNameDoctypeMapper.IsInvoiceOrDebitNote(container.Doctype.Value);
        }

        /// <summary>
        /// Validates the specified container and writes results into the container structure.
        /// </summary>
        /// <param name="container">The validation input data.</param>
        /// <returns>true, if this validation should be executed, otherwise false.</returns>
        /// <exception cref="System.OperationCanceledException">Initialize first!</exception>
        protected override bool Validate(ValidationInputContainer container)
        {
            // Fetches the same table that PreValidationCheck tested for presence and rows.
            ValidationInputTable validationInputTable =
                container.GetLineItemTable("Invoice Line Items", RecognitionSource.None);

            // IsOK returns a nullable bool, so both HasValue and Value are tested; an unknown
            // status (null) never takes this early exit.
            var statusOK = InternalNameCheckStatusMapper.IsOK(container.DeliveryCheckStatus.Value);
            if (statusOK.HasValue && statusOK.Value &&
                  validationInputTable.RecognitionSource == RecognitionSource.SenderTraining &&
                  validationInputTable.Rows.Any())
            {
                // An already OK delivery status on a non-empty table that came from sender
                // training is left alone: the method returns false without touching rows or
                // document fields.
                return false;
            }

            // Each key pairs the delivery note number with the order number. Every row gets a key,
            // even rows later filtered out, so a group's list can be empty.
            Dictionary<Tuple<IValueRow, IValueRow>, List<ValidationInputRow>> rowsPerOrderAndDeliveryNo =
               GetRowsPerOrderAndDeliveryNo(validationInputTable);

            if (rowsPerOrderAndDeliveryNo.Any())
            {
                // #8199 Erst über die Liefernotenummern gruppieren. die Lieferposition/Artikelnummer kann jedoch von der Liefernotenummer abhängig sein
                // wir müssen daher immer für eine Lieferschein-Nummer, Lieferpositionen berechnen, da es sein kann, dass die Positionsnummern für jede Lieferschein-Nummer fortlaufend ist
                // in manchen Fällen aber nicht. wird z.B. im Fremdsystem nach einer Lieferpositionsnummer gefiltert, die nicht Teil der Lieferscheinnummer ist, erhalten wir dort
                // immer alle passenden Ergebnisse - nach einer Rechnung kann jedoch sowohl nach Lieferscheinnummer als auch nach Filialbestellnummer gefiltert werden
                var packagingAndDelVsNetAgainstDataFromERP = Config.CheckPackagingAndDeliveryNetVsDataFromERP;
                // The flag stays on only when it was on and there is exactly one (delivery note,
                // order) group. For example, rows from notes A and B give two groups, so the flag
                // is off for the whole loop. The grouping above already ran with the original
                // value.
                Config.CheckPackagingAndDeliveryNetVsDataFromERP = packagingAndDelVsNetAgainstDataFromERP && rowsPerOrderAndDeliveryNo.Count == 1; // #8199 gibt es mehr als eine Lieferscheinnummer in den Positionen muss die felddeckungsgleichheit für Verpackung etc. deaktiviert werden

                // The helper and the display-name lookup from the IoC kernel are created once and
                // reused for every group.
                var helper = new DeliveryCheckHelper();
                var getter = AF.Common.IoC_Kernel.Kernel.Instance.Get<IInternalNameFieldDisplayNameHelper>();
                foreach (KeyValuePair<Tuple<IValueRow, IValueRow>, List<ValidationInputRow>> pair in rowsPerOrderAndDeliveryNo)
                {
                    // A fresh, empty status field for each group; it is handed to the helper and
                    // afterwards copied onto the group's rows.
                    var deliveryCheckStatus = new ValidationInputField<string>(
    "DeliveryCheckStatus",
    string.Empty,
    false,
    validationInputTable.RecognitionSource);

                    var pairKey = pair.Key;

                    IValueRow deliveryNoteNumber = pairKey.Item1;
                    IValueRow orderNo = pairKey.Item2;

                    // Only groups with a delivery note number value get the full document-level
                    // and position checks.
                    if (deliveryNoteNumber != null)
                    {
                        var deliveryNoteNumberField = new ValidationInputField<IValueRow>(
    "DeliveryNoteNumber",
    deliveryNoteNumber,
    false,
    validationInputTable.RecognitionSource);
                        UpdateDisplayName(deliveryNoteNumberField, getter);

                        // Sum over decimal? skips nulls and gives 0 for an empty group. For
                        // example, row totals 10.00, null and 5.50 give 15.50.
                        var totalPrice = pair.Value.Sum(x => x.TotalPriceNetAfterDiscount.Value);
                        var totalPriceField = new ValidationInputField<decimal?>(
                            "TotalPrice",
                            totalPrice,
                            false,
                            validationInputTable.RecognitionSource);
                        UpdateDisplayName(totalPriceField, getter);

                        // Same total, but only for goods rows: a blank category or
                        // "AmountOfGoods". With totals 10.00 (goods) and 5.50 (category "Freight")
                        // the result is 10.00.
                        var amountOfGoodsOnceAgain =
                            pair.Value.Where(x => string.IsNullOrWhiteSpace(x.Category.Value) || x.Category.Value == "AmountOfGoods").Sum(x => x.TotalPriceNetAfterDiscount.Value);
                        var amountOfGoodsOnceAgainField = new ValidationInputField<decimal?>(
                            "InvoiceValueOfGoods",
                            amountOfGoodsOnceAgain,
                            false,
                            validationInputTable.RecognitionSource);
                        UpdateDisplayName(amountOfGoodsOnceAgainField, getter);

                        // Picks the group's order number and falls back to the document's order
                        // number, as GetOrderNo explains.
                        ValidationInputField<IValueRow> orderNoField = GetOrderNo(container, pair.Value, validationInputTable);
                        UpdateDisplayName(orderNoField, getter);

                        // Collects the results of the document-level check for this group; each
                        // row receives its own deep copy below.
                        var checkStatus = new ERPCheckStatusValidationContainer("DeliveryCheck");

                        // The last argument is the group's first row, or null when filtering left
                        // the group empty.
                        bool checkDeliverySuccessful = helper.CheckDeliveryData(
                                    container,
                                    deliveryNoteNumberField,
                                    orderNoField,
                                    deliveryCheckStatus,
                                    totalPriceField,
                                    amountOfGoodsOnceAgainField,
                                    checkStatus,
                                    Config,
                                    pair.Value.FirstOrDefault());

                        // Runs the per-row position matching against the repository for this
                        // delivery note and order.
                        CheckDeliveryPositions(
                            container,
                            container.ExternalClientNumber.Value,
                            deliveryNoteNumber,
                            orderNo,
                            checkDeliverySuccessful,
                            pair.Value);

                        // Each row gets copies of the group's validity and status objects. The
                        // copies keep later changes to one row from leaking into the others.
                        foreach (ValidationInputRow validationInputRow in pair.Value)
                        {
                            validationInputRow.DeliveryNoteNumber.Validity =
                                    deliveryNoteNumberField.Validity.Copy();
                            validationInputRow.DeliveryNoteNumber.CalculatedValue =
                                    deliveryNoteNumberField.CalculatedValue;
                            validationInputRow.DeliveryCheckStatus = deliveryCheckStatus.DeepCopy();
                            validationInputRow.DeliveryCheck = checkStatus.DeepCopy();
                        }
                    }
                    else
                    {
                        foreach (ValidationInputRow validationInputRow in pair.Value)
                        {
                            // Rows of groups that skip the checks all receive the same empty
                            // status instance, not copies.
                            validationInputRow.DeliveryCheckStatus = deliveryCheckStatus;
                        }
                    }
                }

                // Puts back the value read before the loop, so the aggregation below and later
                // users of Config see the configured setting.
                Config.CheckPackagingAndDeliveryNetVsDataFromERP = packagingAndDelVsNetAgainstDataFromERP;

                // Set Status vom Dokument aufgrund der Aussagen aus den Positionen
                SetDeliveryCheckStatusForDocumentByRows(container, validationInputTable);
            }

            return true;
        }

        private Dictionary<Tuple<IValueRow, IValueRow>, List<ValidationInputRow>> GetRowsPerOrderAndDeliveryNo(ValidationInputTable validationInputTable)
        {
            // Returns an empty dictionary for a table without rows, so Validate then skips all
            // checks and the aggregation.
            var result = new Dictionary<Tuple<IValueRow, IValueRow>, List<ValidationInputRow>>();
            if (validationInputTable.Rows.Any())
            {
                // When packaging and delivery net are not checked against the ERP, service rows
                // are left out of the groups.
                var filterOutServices = !Config.CheckPackagingAndDeliveryNetVsDataFromERP;
                foreach (var row in validationInputTable.Rows)
                {
                    // A missing delivery note or order number is replaced by an empty dummy row,
                    // so the tuple key always has two items. Grouping relies on the IValueRow
                    // items' equality.
                    var deliveryNoteNumber =
                        (IValueRow)row.DeliveryNoteNumber.Value ??
                        ValueRow.CreateDummy(string.Empty);
                    var orderNo =
                        (IValueRow)row.OrderNumber.Value ??
                        ValueRow.CreateDummy(string.Empty);
                    var tuple = new Tuple<IValueRow, IValueRow>(deliveryNoteNumber, orderNo);
                    // The key is added before the service filter, so a group made only of service
                    // rows still exists with an empty list.
                    if (!result.ContainsKey(tuple))
                    {
                        result[tuple] = new List<ValidationInputRow>();
                    }

                    // #7808 Leistungspositionen sind u.a. raus aus den Volumen- und Gewichtsprüfungen, nehme ich hier auch raus
                    if (filterOutServices)
                    {
                        // A row with a non-blank category other than "AmountOfGoods" is skipped.
                        // Blank categories stay in the check.
                        if (!string.IsNullOrWhiteSpace(row.Category.Value) &&
                            row.Category.Value != "AmountOfGoods")
                        {
                            continue; // raus damit aus der Prüfung
                        }
                    }

                    result[tuple].Add(row);
                }

                // Because of the empty lists, result can be non-empty while holding no rows at
                // all; that case is only logged, and the caller still loops over the empty groups.
                if (result.Values.All(x => x.Count == 0))
                {
                    _log.Error($"Can not find any {nameof(InternalNameLineCategoryMapper.AmountOfGoods)} Rows (Filtered {validationInputTable.Rows.Count})");
                }
            }

            return result;
        }

        private void CheckDeliveryPositions(ValidationInputContainer container, string externalClientNumber, IValueRow deliveryNoteNumber, IValueRow orderNo, bool checkDeliverySuccessful, List<ValidationInputRow> rows)
        {
            // Outside invoices and debit notes nothing is fetched and the rows keep their current
            // row-check state.
            if (InternalNameDoctypeMapper.IsInvoiceOrDebitNote(container.Doctype.Value))
            {
                IValidationRepository validationRepository = this.ValidationRepository;

                // Delivery positions are looked up by the key of the delivery note row, the key of
                // the order row and the document's sender number.
                List<DeliveryPositionData> deliveryPositions = validationRepository.GetDeliveryPositionData(deliveryNoteNumber.Key, orderNo.Key, container.SenderNumber.Value);
                this.CheckAndFillValidationInputTable(container, rows, deliveryPositions);
            }
        }

        /// <summary>
        /// Works in two passes. The first pass finds a delivery position for each row and sets its
        /// row-match status. The second pass rejects positions claimed by more than one row and
        /// runs the detailed checks on the rest.
        /// </summary>
        private void CheckAndFillValidationInputTable(ValidationInputContainer container, List<ValidationInputRow> rows, List<DeliveryPositionData> deliveryPositions)
        {
            // Guards the translation service and repository use below; unlike the pre-check, this
            // path throws instead of returning false.
            if (!Initialized)
                throw new System.OperationCanceledException("Initialize first!");

            // The translated word for "row" is fetched once and passed to the quantity and
            // locked-state checks.
            var rowTranslation = TranslationService.Translate(TranslationKeys.Zeile, TranslationKeys.Zeile);

            var matcher = new Recognition4DeliveryPositionDataByValidationInputRow();

            // Read at call time. From Validate this is the narrowed value, which is off whenever
            // there is more than one group.
            var packagingAndDelVsNetAgainstDataFromERP = Config.CheckPackagingAndDeliveryNetVsDataFromERP;

            Dictionary<ValidationInputRow, DeliveryPositionData> positions = new Dictionary<ValidationInputRow, DeliveryPositionData>();
            foreach (var row in rows)
            {
                try
                {
                    DeliveryPositionData deliveryPositionData = null;
                    var checkStatus = row.DeliveryRowCheck;
                    // Clears the row's earlier check results so that values from a previous run
                    // don't mix with this one.
                    checkStatus.Reset();
                    // The order position number route is tried first. The `as` cast yields null
                    // when the unique lookup returns nothing or something other than
                    // DeliveryPositionData, and null sends the row to the matcher.
                    if (CheckOrderPositionNumberOnDocument(row, row.DeliveryRowCheck))
                    {
                        deliveryPositionData =
                                CheckOrderPositionNoUnique(deliveryPositions, row, row.DeliveryRowCheck) as
                                    DeliveryPositionData;
                    }

                    if (deliveryPositionData == null)
                    {
                        IMatchedValueContainer findMatchDescription;
                        // #9575 die Daten sind ja zunächst gefüllt auf die aktuellen Einstellungen, wenn der Nutzer nachträglich die Erkennungsart auf KI ändert, haben wir einen Absturz, weil die KI nicht direkt gestartet wurde
                        // das hat den Kunden verwirrt und es ist hier sehr einfach möglich, die Erkennung und den Match einmalig für die gerade aktuell zu prüfende Zeile durchzuführen
                        deliveryPositionData = matcher.GetOrderPositionDataByValidationInputRow(row, out findMatchDescription, container, Config.Profile);
                        // A blank or "N/A" match description falls back to the row's display text,
                        // and to "N/A" if that is null too.
                        var identifier = findMatchDescription?.GetText();
                        if (string.IsNullOrWhiteSpace(identifier) || identifier == "N/A")
                            identifier = row?.RowDisplayText ?? "N/A";

                        if (deliveryPositionData != null)
                        {
                            var message = string.Format(
                                TranslationService.Translate(
                                    TranslationKeys.RowMatchStatusOK,
                                    TranslationKeys.RowMatchStatusOK),
                                identifier);

                            // A matched row is marked OK and safe by database; the message names
                            // the identifier.
                            checkStatus.RowmatchStatus.Validity = ValidityContainer.SafeByDatabase;
                            checkStatus.RowmatchStatus.Validity.Message = message;
                            checkStatus.RowmatchStatus.Value = "OK";
                        }
                        else
                        {
                            // #7808 Leistungspositionen matchen nicht gegen Artikel und sollen nicht als Fehler bei RowMatch-Status markiert werden
                            if (!packagingAndDelVsNetAgainstDataFromERP && !row.IsLineTypeCategoryGoods(true))
                            {
                                var message = string.Format(
                                    TranslationService.Translate(
                                        TranslationKeys.RowMatchStatusOK,
                                        TranslationKeys.RowMatchStatusOK),
                                    identifier);

                                checkStatus.RowmatchStatus.Validity = ValidityContainer.UnsafeByDatabase; // #9339 nicht sicher, kann auch ein zu beantwortendes Suggest sein
                                checkStatus.RowmatchStatus.Validity.Message = message;
                                checkStatus.RowmatchStatus.Value = string.Empty;
                            }
                            else
                            {
                                // Any other unmatched row is marked NOK and wrong by database.
                                var message = string.Format(
                                    TranslationService.Translate(
                                        TranslationKeys.RowMatchStatusNOK,
                                        TranslationKeys.RowMatchStatusNOK),
                                    identifier);

                                checkStatus.RowmatchStatus.Validity = ValidityContainer.WrongByDatabase;
                                checkStatus.RowmatchStatus.Validity.Message = message;
                                checkStatus.RowmatchStatus.Value = "NOK";
                            }
                        }
                    }

                    // Rows without a match are stored with null so that the second pass sees them.
                    // A row whose processing threw an exception is logged and left out of the
                    // second pass.
                    positions.Add(row, deliveryPositionData);
                }
                catch (System.Exception e)
                {
                    _log.Error(e);
                }
            }

            foreach (var pair in positions)
            {
                try
                {
                    ValidationInputRow validationInputRow = pair.Key;
                    ERPCheckStatusValidationContainer checkStatus = validationInputRow.DeliveryRowCheck;
                    DeliveryPositionData positionData = pair.Value;

                    if (positionData == null)
                    {
                        continue;
                    }

                    // Counts how many rows of this group resolved to the same PositionId. For
                    // example, if rows A and B both match position 17, each sees two results and
                    // both are marked NOK. Null entries are skipped by the null-conditional
                    // access.
                    var results = positions.Values.Where(x => x?.PositionId == positionData.PositionId).ToArray();
                    if (results.Length > 1)
                    {
                        var desc = $"Non Unique Match for {validationInputRow.RowDisplayText} {results.Length}";
                        _log.Warn(desc);
                        var indiceUserNote = string.Format(
                            TranslationService.Translate(
                                TranslationKeys.Kein_eindeutiger_Treffer_fuer_P1,
                                TranslationKeys.Kein_eindeutiger_Treffer_fuer_P1),
                            validationInputRow.RowDisplayText);
                        // Besides the row status, a warning naming the row is written to the
                        // document log.
                        WriteLog(container, indiceUserNote, "Warning");
                        var message = string.Format(
                                TranslationService.Translate(
                                    TranslationKeys.RowMatchStatusNOK,
                                    TranslationKeys.RowMatchStatusNOK),
                                validationInputRow.RowDisplayText);
                        checkStatus.RowmatchStatus.Validity = ValidityContainer.WrongByDatabase;
                        checkStatus.RowmatchStatus.Validity.Message = message;
                        checkStatus.RowmatchStatus.Value = "NOK";
                        continue;
                    }

                    // in folgenden Abschnitt kommen wir nur bei non-cross-document-match
                    this.CheckSender(container, positionData, checkStatus);
                    this.CheckQuantityState(positionData, validationInputRow, rowTranslation, checkStatus);
                    this.CheckUnitPriceAmountState(container, positionData, validationInputRow, checkStatus);
                    this.CheckTotalPriceAmountState(container, positionData, validationInputRow, checkStatus); // #7808 da kommt es drauf an ob "check total", also amountof good
                    this.CheckLockedState(positionData, validationInputRow, rowTranslation, checkStatus);
                    this.UpdateRowFromERP(validationInputRow, positionData);
                }
                catch (System.Exception e)
                {
                    _log.Error(e);
                }
            }
        }

        /// <summary>
        /// Reconciles the row's DeliveryPositionId with the matched position before the base class
        /// copies the remaining ERP data.
        /// </summary>
        private void UpdateRowFromERP(ValidationInputRow validationInputRow, DeliveryPositionData positionData)
        {
            if (positionData != null)
            {
                // Case one: the row has no id, so it takes the ERP id and is marked safe. Case
                // two: the ids are equal, so the row is marked safe. Case three: the ids differ,
                // so the row keeps its value, is marked wrong and gets a message naming the field
                // and its current value.
                if (validationInputRow.DeliveryPositionId.IsEmpty)
                {
                    validationInputRow.DeliveryPositionId.Value = positionData.PositionId;
                    validationInputRow.DeliveryPositionId.Validity = ValidityContainer.SafeByDatabase;
                }
                else if (validationInputRow.DeliveryPositionId.Value == positionData.PositionId)
                {
                    validationInputRow.DeliveryPositionId.Validity = ValidityContainer.SafeByDatabase;
                }
                else if (validationInputRow.DeliveryPositionId.Value != positionData.PositionId)
                {
                    var message = TranslationService.Translate(
                        TranslationKeys.NumberInReferenceSystemUniqueStatusNOK,
                        TranslationKeys.NumberInReferenceSystemUniqueStatusNOK);
                    var indiceUserNote = string.Format(
                        message,
                        validationInputRow.DeliveryPositionId.DisplayName,
                        validationInputRow.DeliveryPositionId.Value);
                    validationInputRow.DeliveryPositionId.Validity = ValidityContainer.WrongByDatabase;
                    validationInputRow.DeliveryPositionId.Validity.Message = indiceUserNote;
                }
            }

            // The base update runs for every row, including a row whose id was just marked wrong.
            base.UpdateRowFromERP(validationInputRow, positionData);
        }

        // Immer die erste Pos mit gesetzter Bestellnummer, ansonsten die Bestellnummer des Dokuments nehmen
        private static ValidationInputField<IValueRow> GetOrderNo(ValidationInputContainer container, List<ValidationInputRow> values, ValidationInputTable validationInputTable)
        {
            // Rows whose order number field is empty are ignored. The document's order number is
            // the fallback, and Any makes sure FirstOrDefault below never returns null.
            var relevantValueRows = values.Where(x => !x.OrderNumber.ValueIsEmpty);
            var orderNo = (IValueRow)container.OrderNo.Value;

            if (relevantValueRows.Any())
            {
                orderNo = relevantValueRows.FirstOrDefault().OrderNumber.Value;
            }

            var field = new ValidationInputField<IValueRow>(
                "OrderNo", orderNo, false, validationInputTable.RecognitionSource);
            return field;
        }

        /// <summary>
        /// Combines the Status results from the Delivery Check Rows and writes the result into the Document Level DeliveryCheckStatus
        /// with the worst kind of status as result. If we have more than one status the result of DeliveryNoteNumber will be set to empty.
        /// So the user needs to correct this during the workflow to get a final result.
        /// </summary>
        /// <param name="container">The validation input.</param>
        /// <param name="validationInputTable">The validation input table to</param>
        protected void SetDeliveryCheckStatusForDocumentByRows(ValidationInputContainer container, ValidationInputTable validationInputTable)
        {
            // Uses the same service filter as the grouping, so the document status only reflects
            // rows that took part in the position checks.
            var filterOutServices = !Config.CheckPackagingAndDeliveryNetVsDataFromERP;

            IEnumerable<ValidationInputRow> selection = validationInputTable.Rows;
            if (filterOutServices)
            {
                selection = selection.Where(row =>
                    string.IsNullOrWhiteSpace(row.Category.Value) || // beim crossdokumentmatch ist der category value leer
                    row.Category.Value == "AmountOfGoods");
            }

            // Distinct status values of the selected rows, for example {"OK", "NOK"}.
            List<string> statusses = selection.Select(x => x.DeliveryCheckStatus.Value).Distinct().ToList();

            // Without any selected rows the document-level fields keep their values.
            if (statusses.Count == 0)
                return; // keine Lines zum prüfen vorhanden

            // #5359 - Bugfix für inkrementelles Lernen bei Spalten: Nicht überschreiben! -> Es liegen ja schließlich Ergebnisse aus den Pos-Prüfungen vor.
            if (container.DeliveryNoteNumber.RecognitionSource.IsLearning()
                && validationInputTable.RecognitionSource.IsScriptOrCustomCode())
            {
                return;
            }

            // #10675 nur in der Completion bleibt die Lieferscheinnummer des Dokuments als Vorgabe erhalten
            var keepDocLevelDataInCompletion = CurrentValidationEnvironment == ValidationEnvironment.Completion;
            IValueRow deliveryNoteNo = container.DeliveryNoteNumber.Value;
            if (!keepDocLevelDataInCompletion)
                deliveryNoteNo = null;

            // A single status is taken over as is. Its validity is safe only when the simple
            // mapper reports exactly OK; anything else, including an unknown result, is unsafe.
            if (statusses.Count == 1)
            {
                var status = statusses.FirstOrDefault();
                container.DeliveryCheckStatus.Value = status;
                // #12132 Sonderfall -only-OK-: beim Prüfen wird auf mindestens die xOK-Statusse eingegeschränkt, sollte das hier nur OK sein, muss die Gesamttabelle OK sein (und muss daher auch nach Learning reparierbar bleiben)
                container.DeliveryCheckStatus.Validity = InternalNameSimpleCheckStatusMapper.IsOK(status) == true ? ValidityContainer.SafeByDatabase : ValidityContainer.UnsafeByDatabase;

                container.DeliveryCheckStatus.ValueChanged = true;
                container.DeliveryCheckStatus.StateChanged = true;
                // Rows carrying more than one delivery note number yield the fallback, as
                // GetUniqueOrDefault shows.
                var singleValueRow = GetUniqueOrDefault(selection, deliveryNoteNo);
                container.DeliveryNoteNumber.Value = singleValueRow;
                var message = GetValidityMessageForStatus(selection, status);
                container.DeliveryNoteNumber.Validity.Message = message;
                container.DeliveryCheckStatus.Validity.Message = message;
            }
            else if (statusses.Count > 1)
            {
                // Mixed statuses become the worst one according to the simple mapper, and the
                // result is always unsafe so that the user has to confirm it.
                var worstStatus = InternalNameSimpleCheckStatusMapper.GetWorst(statusses);
                container.DeliveryCheckStatus.Value = worstStatus;
                container.DeliveryCheckStatus.Validity = ValidityContainer.UnsafeByDatabase;

                container.DeliveryCheckStatus.ValueChanged = true;
                container.DeliveryCheckStatus.StateChanged = true;
                var singleValueRow = GetUniqueOrDefault(selection, deliveryNoteNo);
                container.DeliveryNoteNumber.Value = singleValueRow;
                // The message comes from the first row that carries the chosen worst status.
                string message = GetValidityMessageForStatus(selection, worstStatus);
                container.DeliveryNoteNumber.Validity.Message = message;
                container.DeliveryCheckStatus.Validity.Message = message;
            }
        }

        private static IValueRow GetUniqueOrDefault(IEnumerable<ValidationInputRow> relevantLines, IValueRow defaultValue = null)
        {
            // Rows are grouped by their delivery note value. Exactly one group returns its key, or
            // the default when that key is null. Zero groups or several groups return the default:
            // for example, values A, A, B make two groups, so the result is the default.
            var deliveryNoteNumbers = relevantLines.GroupBy(x => x.DeliveryNoteNumber.Value);
            if (deliveryNoteNumbers.Count() == 1)
            {
                return deliveryNoteNumbers.FirstOrDefault().Key ?? defaultValue;
            }

            return defaultValue;
        }

        private static string GetValidityMessageForStatus(IEnumerable<ValidationInputRow> relevantLines, string status)
        {
            // Takes the first row whose status equals the given one. Its status message is used,
            // then its delivery note message, else an empty string; with no such row the result is
            // also empty.
            var first = relevantLines.FirstOrDefault(x => x.DeliveryCheckStatus?.Value == status);
            string result = "";
            if (first != null)
            {
                result = first?.DeliveryCheckStatus?.Validity?.Message ?? first?.DeliveryNoteNumber?.Validity?.Message ?? string.Empty;
            }

            return result;
        }
        #endregion
    }
}

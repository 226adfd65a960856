/*
 * Checks document line items against job position records loaded from a validation repository and
 * writes per-row and document-level check results. Validate groups the rows by their job number
 * value. For each group it checks the job number through JobDataCheckHelper, then loads that job's
 * positions. CheckAndFillValidationInputTable matches each row to a position, either by position
 * number or by a recognition-based lookup. Rows matched to the same position as another row are
 * dropped as ambiguous. The remaining rows are checked for sender, service period, quantity,
 * prices and locked state, and their empty fields are filled from the reference data. Finally the
 * per-row job number statuses are folded into one document status, with the worst status winning
 * when rows differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;

using valreza.CaptureThis.Common.Recognition;
using ValidationCheckStatus = valreza.CaptureThis.Common.Recognition.InternalNameSimpleCheckStatusMapper;

using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.Validation.FactualCheck;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using valreza.Validation.IRepositories;
using Ninject;

namespace valreza.Validation.Core.Validations
{
  /// <summary>
  /// Subclass of ERPValidationBase that overrides PreValidationCheck and Validate.
  /// ValidationRepository, Config, TranslationService and the Initialized flag come from the base
  /// class and are read throughout.
  /// </summary>
  [ProductManagementCategoryAttribute("Validierung")]
  [ProductManagementCategory("Sachliche Prüfung")]
  public class JobPositionValidation : ERPValidationBase
  {
    /// <summary>
    /// Shared by every instance. Per-group and per-row failures in the loops below are caught and
    /// logged here instead of being rethrown, so one bad row does not stop the rest.
    /// </summary>
    static readonly ILog _log = LogManager.GetLogger(typeof(JobPositionValidation));


    /// <summary>
    /// Gate that runs before Validate: returning false skips validation. All three conditions must
    /// hold: an initialized repository, a non-empty line item table, and an invoice or debit note
    /// doctype.
    /// </summary>
    protected override bool PreValidationCheck(valreza.Learning.Domain.Validation.ValidationInputContainer container)
    {
      if (ValidationRepository == null || !ValidationRepository.Initialized)
        return false;
      // A missing table and a table with zero rows are treated alike, since there would be nothing
      // to match against job positions.
      var tableInvoicePositions = container.GetLineItemTable("Invoice Line Items", RecognitionSource.None);
      if (tableInvoicePositions == null || tableInvoicePositions.Rows.Count <= 0)
        return false;

if(! InternalNameDoctypeMapper.IsInvoiceOrDebitNote(container.Doctype.Value)) 
      {
        return false;
      }

      return true;
    }

    

    /// <summary>
    /// Returns false only on the early exit below. Otherwise it returns true even when individual
    /// groups failed and were only logged.
    /// </summary>
    protected override bool Validate(ValidationInputContainer container)
    {
        // The base class chooses the table for the current doctype. Every row grouped and checked
        // below comes from this table.
        var validationInputTable = GetValidationInputTableForDoctype(container);

        //optimize: in case of matching by learning source no reason to try to find jobnumber by this ways,
        if (InternalNameCheckStatusMapper.IsOK(container.JobNumberCheckStatus.Value) == true && validationInputTable.RecognitionSource == RecognitionSource.SenderTraining && validationInputTable.Rows.Any()) 
        {
          // When the document-level job number is already OK and the rows came from sender
          // training, the search is skipped entirely. Document statuses are then left as they are.
          return false;
        }

         
            // Each key is a job number value row. Rows without a job number all land under one
            // shared dummy key, so they are checked together as a single group.
            var jobNumbersPerGroup = GetRowsPerJobNo(validationInputTable);

            // One helper instance is shared by all groups in this run.
            JobDataCheckHelper jobDataCheckHelper = new JobDataCheckHelper();
            // Resolved once from the IoC kernel and reused for every synthetic field built in the
            // loop.
            var fieldDisplayNameHelper = IoC_Kernel.Kernel.Instance.Get<IInternalNameFieldDisplayNameHelper>();
            foreach (var line in jobNumbersPerGroup)
            {
              // If any step of a group throws, the copy-back below is skipped for that group. Its
              // rows keep whatever check values they held before.
              try
              {
                var jobNumberValue = line.Key;
                // Synthetic field that stands for the whole group. After CheckJobNo, its Validity
                // and CalculatedValue are copied onto every row of the group.
                var jobNoObject = new ValidationInputField<IValueRow>("JobNumber", jobNumberValue, false, validationInputTable.RecognitionSource);
                UpdateDisplayName(jobNoObject, fieldDisplayNameHelper);

                // perform checks
                var sum = line.Value.Sum(x => x.TotalPriceNetAfterDiscount.Value);
                // Net total of the group, for example rows of 100.00 and 50.50 give 150.50. This
                // is the total handed to CheckJobNo.
                var totalPriceVif = new ValidationInputField<decimal?>("TotalPrice", sum, false, validationInputTable.RecognitionSource);
                UpdateDisplayName(totalPriceVif, fieldDisplayNameHelper);

                // Counts only rows with no category or with category "AmountOfGoods". For example,
                // rows of 100 (AmountOfGoods) and 20 (another category) give 100 here, while the
                // net total above is 120.
                var sumao = line.Value.Where(x => x.Category.ValueIsEmpty || x.Category.Value == "AmountOfGoods").Sum(x => x.TotalPriceNetAfterDiscount.Value);
                var totalPriceVifao = new ValidationInputField<decimal?>("InvoiceValueOfGoods", sumao, false, validationInputTable.RecognitionSource);
                UpdateDisplayName(totalPriceVifao, fieldDisplayNameHelper);

                // Gross counterpart of the net total, summed over every row of the group.
                var sumGross = line.Value.Sum(x => x.TotalPriceGrossAfterDiscount.Value);
                var totalPriceVifGross = new ValidationInputField<decimal?>("TotalPriceGross", sumGross, false, validationInputTable.RecognitionSource);
                UpdateDisplayName(totalPriceVifGross, fieldDisplayNameHelper);

                // Filled by CheckJobNo. Each row later receives its own DeepCopy of it rather than
                // this shared instance.
                ERPCheckStatusValidationContainer erpCheckStatusValidationContainer = new ERPCheckStatusValidationContainer("JobNumberCheck");
                // Starts with an empty value. The same instance is assigned to every row of the
                // group, so the rows share one status. SetJobNoCheckStatusForDocumentByRows later
                // reads its Value.
                var checkStatusColumn = new ValidationInputField<string>("JobNumberCheckStatus", "", false, validationInputTable.RecognitionSource);

                // Gets the group's net total, the sender numbers, the document currency and the
                // first row of the group as context. Its boolean result is passed on to
                // CheckJobPositions.
                var checkJobNoSuccessful = jobDataCheckHelper.CheckJobNo(container, jobNoObject, container.SenderNumber, container.SenderNumber2, checkStatusColumn, totalPriceVif, container.Currency, erpCheckStatusValidationContainer, Config, line.Value.FirstOrDefault());

            
                    // Runs whether or not the job number check succeeded, so position matching is
                    // attempted for every group.
                    CheckJobPositions(container, container.ExternalClientNumber.Value, jobNumberValue, checkJobNoSuccessful, line.Value);       
              
                // copy result to row for any case.
                foreach (var vifRow in line.Value)
                {
                  // The copy-back runs after both checks, so the rows receive the final job number
                  // validity and check status for their group.
                  vifRow.JobNumber.Validity = jobNoObject.Validity;
                  vifRow.JobNumber.CalculatedValue = jobNoObject.CalculatedValue;
                  vifRow.JobNumberCheckStatus = checkStatusColumn;
                  vifRow.JobNumberCheck = erpCheckStatusValidationContainer.DeepCopy();
                }
              }
              catch (Exception ex)
              {
                _log.Error(ex);
              }
            }

            // Must run after the loop, because it aggregates the statuses that the loop just
            // copied onto the rows.
            SetJobNoCheckStatusForDocumentByRows(container, validationInputTable);
            return true;
    }

    /// <summary>
    /// Folds the row statuses into the document's JobNumberCheckStatus and JobNumber. It also
    /// chooses the document job number: the one value shared by all rows, or a fallback.
    /// </summary>
    protected void SetJobNoCheckStatusForDocumentByRows(ValidationInputContainer container, ValidationInputTable validationInputTable)
    {
      IEnumerable<ValidationInputRow> testableValidationInputRows = validationInputTable.Rows;

      // Distinct status strings across all rows. For example, rows with OK, OK and NOK give two
      // entries.
      var distinctStatus = testableValidationInputRows.Select(x => x.JobNumberCheckStatus.Value).Distinct().ToList();
      // An empty table gives zero statuses, and the document fields are left untouched.
      if (distinctStatus.Count == 0)
      {
        return; // nothing to do
      }

      // A learned document job number is not overwritten by rows that came from script or custom
      // code.
      if (container.JobNumber.RecognitionSource.IsLearning() && validationInputTable.RecognitionSource.IsScriptOrCustomCode())
      {
        return;
      }

      // Fallback job number when the rows do not agree on one. Outside the Completion environment
      // the fallback is null, so disagreeing rows clear the document job number.
      IValueRow valueRow = container.JobNumber.Value;
      //we dont set jn to default if we have not yet completed, bacause we whant to retrieve correct value for fcl.
      if (CurrentValidationEnvironment != ValidationEnvironment.Completion)
        valueRow = null;

      // Every row carries the same status, so that status is taken as is. Its IsOK result decides
      // between SafeByDatabase and UnsafeByDatabase.
      if (distinctStatus.Count == 1)
      {
        var status = distinctStatus.FirstOrDefault();
        container.JobNumberCheckStatus.Value = status;
        container.JobNumberCheckStatus.Validity =
            InternalNameSimpleCheckStatusMapper.IsOK(status) == true ?
                ValidityContainer.SafeByDatabase
                : ValidityContainer.UnsafeByDatabase;

        container.JobNumberCheckStatus.ValueChanged = true;
        container.JobNumberCheckStatus.StateChanged = true;

        // The message is taken from the first row that has this status, so the document shows that
        // row's explanation.
        var messsage = GetValidityMessageForStatus(testableValidationInputRows, status);
        container.JobNumber.Validity.Message = messsage;
        container.JobNumberCheckStatus.Validity.Message = messsage;

        // Rows that all share one job number set it on the document. Otherwise the fallback chosen
        // above is used.
        container.JobNumber.Value = GetUniqeOrDefault(testableValidationInputRows, valueRow);
      }
      else if (distinctStatus.Count > 1)
      {
        // Mixed statuses: the worst one is reported, and the validity is always UnsafeByDatabase
        // whatever that status is.
        var worstCheckResultRow = InternalNameSimpleCheckStatusMapper.GetWorst(distinctStatus);
        container.JobNumberCheckStatus.Value = worstCheckResultRow;
        container.JobNumberCheckStatus.Validity = ValidityContainer.UnsafeByDatabase;
        container.JobNumberCheckStatus.ValueChanged = true;
        container.JobNumberCheckStatus.StateChanged = true;
        container.JobNumber.Value = GetUniqeOrDefault(testableValidationInputRows, valueRow);
        var messsage= GetValidityMessageForStatus(testableValidationInputRows, worstCheckResultRow);
        container.JobNumber.Validity.Message = messsage;
        container.JobNumberCheckStatus.Validity.Message = messsage;
      }
    }

    /// <summary>
    /// Returns the single job number shared by all rows. For example, rows A, A give A, while rows
    /// A, B, or an empty sequence, give defaultValue. LINQ grouping accepts a null key, so rows
    /// that all lack a job number form one group, and that null key also falls back to
    /// defaultValue.
    /// </summary>
    private static IValueRow GetUniqeOrDefault(IEnumerable<ValidationInputRow> relevantLines, IValueRow defaultValue = null)
    {
      var testableValidationInputRows = relevantLines.GroupBy(x => x.JobNumber.Value);
      if (testableValidationInputRows.Count() == 1)
      {
        return testableValidationInputRows.FirstOrDefault().Key ?? defaultValue;
      }
      return defaultValue;
    }

    /// <summary>
    /// Returns the message of the first row whose status equals the given one. It prefers that
    /// row's status message, then its job number message, then an empty string. No matching row
    /// also gives an empty string.
    /// </summary>
    private static string GetValidityMessageForStatus(IEnumerable<ValidationInputRow> relevantLines, string status)
    {
      var firstOrDefault = relevantLines.FirstOrDefault(x => x.JobNumberCheckStatus?.Value == status);
      string message = "";
      if(firstOrDefault != null)
      {
        message = firstOrDefault?.JobNumberCheckStatus?.Validity?.Message
                  ?? firstOrDefault?.JobNumber?.Validity?.Message
                  ?? string.Empty;
      }

      return message;
    }

    /// <summary>
    /// Keys are compared with the IValueRow's own equality. Rows are appended in table order, so
    /// each list keeps the document order.
    /// </summary>
    protected Dictionary<IValueRow, List<ValidationInputRow>> GetRowsPerJobNo(ValidationInputTable validationInputTable)
    {
      var salesDocumentItemsPerJobNo = new Dictionary<IValueRow, List<ValidationInputRow>>();
      // create dummy row to separate matched from unmatched rows

      var dummyRow = ValueRow.CreateDummy(String.Empty);
      foreach (var row in validationInputTable.Rows)
      {
        IValueRow key = row.JobNumber.Value ?? dummyRow;

        if (key != null)
        {
          if (!salesDocumentItemsPerJobNo.ContainsKey(key))
          {
            salesDocumentItemsPerJobNo[key] = new List<ValidationInputRow>();
          }
          salesDocumentItemsPerJobNo[key].Add(row);
        }
      }

      return salesDocumentItemsPerJobNo;
    }

    /// <summary>
    /// Loads the job's positions and hands them to the row matcher. It does this only for
    /// Auftragsbestätigung, invoice or debit note doctypes, and only when the job number has a
    /// non-blank Key. Otherwise the rows are left unchecked.
    /// </summary>
    protected void CheckJobPositions(ValidationInputContainer container, string externalClientNumber, IValueRow jobNo, bool checkJobNoSuccessful, List<ValidationInputRow> rows)
    {
      if (InternalNameDoctypeMapper.IsDoctype(InternalNameDoctypeMapper.Auftragsbestätigung, container.Doctype.Value) == true || InternalNameDoctypeMapper.IsInvoiceOrDebitNote(container.Doctype.Value))
      {
        var valueRow = jobNo;
        if (valueRow != null && !string.IsNullOrWhiteSpace(valueRow.Key))
        {
          // The factory turns the value row into job data. Its JobNumber is the lookup key for the
          // repository query.
          var jobDataFromValueRow = IoC_Kernel.Kernel.Instance.Get<IJobDataFromValueRowFactory>().CreateJobDataFromValueRow(valueRow);
          var _validationRepository = ValidationRepository;
          var positions = _validationRepository.GetJobPositionDataByJobNumber(jobDataFromValueRow.JobNumber);
          // fill validrows by position data.
          CheckAndFillValidationInputTable(container, externalClientNumber, valueRow, rows, positions);
        }
      }
    }

    /// <summary>
    /// First matching step. It returns true only when the row carries a position number, and only
    /// then is the reference lookup by number attempted. The outcome is recorded on both the row
    /// field and its NumberOnDocumentStatus.
    /// </summary>
    protected bool CheckJobPositionNumberOnDocument(ValidationInputRow validationInputRow)
    {
      var fieldDisplayName = FieldToCheckDisplayName("JobPositionNumber", TranslationKeys.Auftragspositionsnummer);

      var check = validationInputRow.JobNumberRowCheck;

      if (validationInputRow.JobPositionNumber.HasValue == true)
      {
        var messageok = string.Format(TranslationService.Translate(TranslationKeys.NumberOnDocumentStatusOK, TranslationKeys.NumberOnDocumentStatusOK), fieldDisplayName);
        validationInputRow.JobPositionNumber.Validity.Message = messageok;

        check.NumberOnDocumentStatus.Validity = ValidityContainer.SafeByDatabase;
        check.NumberOnDocumentStatus.Validity.Message = messageok;
        check.NumberOnDocumentStatus.Value = ValidationCheckStatus.OK;
        return true;
      }

      var message = string.Format(TranslationService.Translate(TranslationKeys.NumberOnDocumentStatusNOK, TranslationKeys.NumberOnDocumentStatusNOK), fieldDisplayName);

      // A missing number marks the row field WrongByDatabase, while the check status gets
      // WrongByDefault.
      validationInputRow.JobPositionNumber.Validity = ValidityContainer.WrongByDatabase;
      validationInputRow.JobPositionNumber.Validity.Message = message;

      check.NumberOnDocumentStatus.Validity = ValidityContainer.WrongByDefault; //don't repeat
      check.NumberOnDocumentStatus.Validity.Message = message;
      check.NumberOnDocumentStatus.Value = ValidationCheckStatus.NOK;

      return false;
    }

    /// <summary>
    /// Looks up the reference position whose JobPositionNumber equals the row's number through
    /// SingleOrDefaultSilent. A null result marks the row field wrong, and the caller then falls
    /// back to the recognition-based match.
    /// </summary>
    protected JobPositionData CheckOrderPositionNoUnique(IEnumerable<JobPositionData> referencePositions, ValidationInputRow validationInputRow)
    {
      var fieldDisplayName = FieldToCheckDisplayName("JobPositionNumber", TranslationKeys.Auftragspositionsnummer);

      string message;
      // Equality on JobPositionNumber is the only criterion, so a row number that appears on
      // several reference positions depends entirely on how SingleOrDefaultSilent treats several
      // hits.
      var availableReferencePosition = referencePositions.SingleOrDefaultSilent(x =>
      x.JobPositionNumber == validationInputRow.JobPositionNumber.Value);

      if (availableReferencePosition == null)
      {
        message = string.Format(TranslationService.Translate(TranslationKeys.NumberInReferenceSystemUniqueStatusNOK, TranslationKeys.NumberInReferenceSystemUniqueStatusNOK), fieldDisplayName, validationInputRow.JobPositionNumber);
        validationInputRow.JobPositionNumber.Validity = ValidityContainer.WrongByDatabase;
      }
      else
      {
        message = string.Format(TranslationService.Translate(TranslationKeys.NumberInReferenceSystemUniqueStatusOK, TranslationKeys.NumberInReferenceSystemUniqueStatusOK), fieldDisplayName, validationInputRow.JobPositionNumber);
        validationInputRow.JobPositionNumber.Validity = ValidityContainer.SafeByDatabase;
      }
      validationInputRow.JobPositionNumber.Validity.Message = message;

      // The row's check container records the same message as the field.
      var check = validationInputRow.JobNumberRowCheck;

      check.NumberInReferenceSystemUniqueStatus.Validity = ValidityContainer.SafeByDatabase;
      check.NumberInReferenceSystemUniqueStatus.Validity.Message = message;
      check.NumberInReferenceSystemUniqueStatus.Value = ValidationCheckStatus.OK;
      return availableReferencePosition;
    }

    /// <summary>
    /// Three passes over the group's rows: match each row to a position, check every uniquely
    /// matched row and fill it from its position, then mark rows whose match was shared as
    /// unmatched. Throws OperationCanceledException when the base class is not initialized.
    /// </summary>
    public void CheckAndFillValidationInputTable(ValidationInputContainer container, string externalClientNumber, IValueRow jobNumber, List<ValidationInputRow> rows, List<JobPositionData> positions)
    {
      if (!Initialized)
        throw new OperationCanceledException("Initialize first!");
      var fieldDisplayName = FieldToCheckDisplayName("JobNumber", TranslationKeys.Auftragsnummer);
      var rowDisplayName = TranslationService.Translate(TranslationKeys.Zeile,TranslationKeys.Zeile);

      // Fallback matcher for rows that could not be matched by position number. It also returns
      // the data it matched on, which is used in the status message.
      var hash = new Recognition4JobPositionDataByValidationInputRow();

      // Holds every processed row, including rows with no match (stored as null). The second pass
      // needs the full map to find rows that point at the same position.
      Dictionary<ValidationInputRow, JobPositionData> referedPositons = new Dictionary<ValidationInputRow, JobPositionData>();
      foreach (var row in rows)
      {
        try
        {
          var check = row.JobNumberRowCheck;
          // Clears earlier results on this row's check container, so statuses from a previous run
          // do not survive into this one.
          check.Reset();
          JobPositionData positionData = null; 
          if (CheckJobPositionNumberOnDocument(row))
          {
            positionData = CheckOrderPositionNoUnique(positions, row);
          }

          // Reached when the row has no position number or the number found no reference position.
          if (positionData == null)
          {
            
            positionData = hash.GetJobPositionDataByValidationInputRow(row, out var hashData, container, Config.Profile);
            var hashText = hashData?.GetText();
            // The message needs readable match text. A blank or "N/A" hash text is replaced by the
            // row's display text, or by "N/A" when that is missing too.
            if (string.IsNullOrWhiteSpace(hashText) || hashText == "N/A")
              hashText = row?.RowDisplayText ?? "N/A";
            if (positionData != null)
            {
              var messageok = string.Format(TranslationService.Translate(TranslationKeys.RowMatchStatusOK, TranslationKeys.RowMatchStatusOK), hashText );

              check.RowmatchStatus.Validity = ValidityContainer.SafeByDatabase;
              check.RowmatchStatus.Validity.Message = messageok;
              check.RowmatchStatus.Value = ValidationCheckStatus.OK;
            }
            else
            {
              var message = string.Format(TranslationService.Translate(TranslationKeys.RowMatchStatusNOK, TranslationKeys.RowMatchStatusNOK), hashText);

              check.RowmatchStatus.Validity = ValidityContainer.WrongByDatabase;
              check.RowmatchStatus.Validity.Message = message;
              check.RowmatchStatus.Value = ValidationCheckStatus.NOK;
            }
          }

          // A row that was already added throws here, and that exception is caught and logged like
          // any other failure for the row.
          referedPositons.Add(row, positionData);
        }
        catch(Exception ex)
        {
          _log.Error(ex);
        }
      }




      // Collects rows whose position is also claimed by another row. They are marked after the
      // loop, so the loop does not change its own results while still reading them.
      List<ValidationInputRow> unReferedPositons = new List<ValidationInputRow>();

      foreach (var referencedPosition in referedPositons)
      {
        try
        {
          var row = referencedPosition.Key;
          var check = row.JobNumberRowCheck;
          var positionData = referencedPosition.Value;
          // Rows without a match get no further checks. A hash-path miss already set their
          // RowmatchStatus to NOK above.
          if (positionData == null)
          {
            continue;
          }

          // Every row pointing at the same JobPositionId, this row included. For example, rows r1
          // and r2 both matched to the same id give a count of 2. Each of them reaches this branch
          // on its own turn, so neither keeps the position.
          var erpDoublets = referedPositons.Where(x => x.Value?.JobPositionId == positionData.JobPositionId).ToList();
          if (erpDoublets.Count() > 1)
          {
            var warning = $"Non Unique Match for {row.RowDisplayText } {erpDoublets.Count()}";
            _log.Warn(warning);
            string message = string.Format(TranslationService.Translate(TranslationKeys.Kein_eindeutiger_Treffer_fuer_P1, TranslationKeys.Kein_eindeutiger_Treffer_fuer_P1), row.RowDisplayText);
            WriteLog(container, message, "Warning");
            // Debug entry listing each document row that matched this reference row, together with
            // the match message that explains why it matched.
            var matchesFormatted = "Row-Matches to ERP-Row '" + positionData.RowDisplayText + "':" + Environment.NewLine +
              string.Join(Environment.NewLine, erpDoublets.Select(x => "# DocumentRow: '" + x.Key.RowDisplayText + "' Matched by: '" + x.Key.JobNumberRowCheck?.RowmatchStatus?.Validity?.Message + "'"));

            WriteLog(container, matchesFormatted, "Debug");
            unReferedPositons.Add(row);
            continue;
          }

          // The checks compare the recognized row values before UpdateRowFromERP fills empty
          // fields from the reference. Filling first would compare copied values against their own
          // source.
          CheckSender(container, positionData, check);

          CheckServiceDate(container, row, positionData, check);

          CheckQuantityState(positionData, row, check, rowDisplayName);

          CheckUnitPriceAmountState(container, positionData, row, check);

          CheckTotalPriceAmountState(container, positionData, row, check);

          CheckLockedState(positionData, row, check,  rowDisplayName);

          UpdateRowFromERP(row, positionData);
        }
        catch (Exception ex)
        {
          _log.Error(ex);  
        }
      }


      // markiere als nicht sachlich geprüft. es wurde kein eindeutiger match gefunden.
      foreach (var unRefered in unReferedPositons)
      {
        try
        {
          // Overwrites any OK RowmatchStatus set in the first pass, because a shared match is not
          // treated as a valid match.
          string messageok = string.Format(TranslationService.Translate(TranslationKeys.RowMatchStatusNOK, TranslationKeys.RowMatchStatusNOK), unRefered.RowDisplayText);

          var check = unRefered.JobNumberRowCheck;

          check.RowmatchStatus.Validity = ValidityContainer.WrongByDatabase;
          check.RowmatchStatus.Validity.Message = messageok;
          check.RowmatchStatus.Value = ValidationCheckStatus.NOK;
        }
        catch (Exception ex)
        {

          _log.Error(ex);
        }
      }
    }


    /// <summary>
    /// Copies reference data into the matched row. The position number and position id are
    /// confirmed or flagged. Every other field is only filled when it is empty and the reference
    /// has a value, so recognized values are never overwritten here.
    /// </summary>
    private void UpdateRowFromERP(ValidationInputRow validationInputRow, JobPositionData positionDataFromReferenceSystem)
    {

      if (validationInputRow.JobPositionNumber.IsEmpty)
      {


        validationInputRow.JobPositionNumber.Value = positionDataFromReferenceSystem.JobPositionNumber;
        validationInputRow.JobPositionNumber.Validity = ValidityContainer.SafeByDatabase;
      }
      else if (validationInputRow.JobPositionNumber.Value == positionDataFromReferenceSystem.JobPositionNumber)
      {
        validationInputRow.JobPositionNumber.Validity = ValidityContainer.SafeByDatabase;
      }
      else if (validationInputRow.JobPositionNumber.Value != positionDataFromReferenceSystem.JobPositionNumber)
      {
        string messageok = TranslationService.Translate(TranslationKeys.NumberInReferenceSystemUniqueStatusNOK, TranslationKeys.NumberInReferenceSystemUniqueStatusNOK);
        var message = string.Format(messageok, validationInputRow.JobPositionNumber.DisplayName, validationInputRow.JobPositionNumber.Value);
        validationInputRow.JobPositionNumber.Validity = ValidityContainer.WrongByDatabase;
        validationInputRow.JobPositionNumber.Validity.Message = message;
      }

      if (validationInputRow.JobPositionId.IsEmpty)
      {
        validationInputRow.JobPositionId.Value = positionDataFromReferenceSystem.JobPositionId;
        validationInputRow.JobPositionId.Validity = ValidityContainer.SafeByDatabase;
      }
      else if (validationInputRow.JobPositionId.Value == positionDataFromReferenceSystem.JobPositionId)
      {
        validationInputRow.JobPositionId.Validity = ValidityContainer.SafeByDatabase;
      }
      else if (validationInputRow.JobPositionId.Value != positionDataFromReferenceSystem.JobPositionId)
      {
        string messageok = TranslationService.Translate(TranslationKeys.NumberInReferenceSystemUniqueStatusNOK, TranslationKeys.NumberInReferenceSystemUniqueStatusNOK);
        var message = string.Format(messageok, validationInputRow.JobPositionId.DisplayName, validationInputRow.JobPositionId.Value);
        validationInputRow.JobPositionId.Validity = ValidityContainer.WrongByDatabase;
        validationInputRow.JobPositionId.Validity.Message = message;
      }

      if (validationInputRow.PostingText.IsEmpty)
      {
        if (!string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.PostingText))
        {
          validationInputRow.PostingText.Value = positionDataFromReferenceSystem.PostingText;
          validationInputRow.PostingText.Validity = ValidityContainer.SafeByDatabase;
        }
      }

      if (validationInputRow.PostingAccount.IsEmpty)
      {
        if (!string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.PostingAccount))
        {
          validationInputRow.PostingAccount.Value = positionDataFromReferenceSystem.PostingAccount;
          validationInputRow.PostingAccount.Validity = ValidityContainer.SafeByDatabase;
        }
      }

      // The tax rate key is also replaced when it is a dummy, or when it equals the default key
      // for its rate. A null from IsDefaultTaxRate, which means an error, passes this test too.
      if (validationInputRow.TaxRateKey.IsEmpty || validationInputRow.TaxRateKey.Value.IsDummy || IsDefaultTaxRate(validationInputRow) != false)
      {
        if (!string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.TaxRateKey))
        {
          // The reference provides only a key string, so it is wrapped in a dummy value row.
          validationInputRow.TaxRateKey.Value = ValueRow.CreateDummy(positionDataFromReferenceSystem.TaxRateKey);
          validationInputRow.TaxRateKey.Validity = ValidityContainer.SafeByDatabase;
        }
      }

      if (validationInputRow.CostCentre.IsEmpty)
      {
        if (!string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.CostCentre))
        {
          validationInputRow.CostCentre.Value = positionDataFromReferenceSystem.CostCentre;
          validationInputRow.CostCentre.Validity = ValidityContainer.SafeByDatabase;
        }
      }

      if (validationInputRow.CostObject.IsEmpty)
      {
        if (!string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.CostObject))
        {
          validationInputRow.CostObject.Value = positionDataFromReferenceSystem.CostObject;
          validationInputRow.CostObject.Validity = ValidityContainer.SafeByDatabase;
        }
      }

      if (validationInputRow.Project.IsEmpty)
      {
        if (!string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.Project))
        {
          validationInputRow.Project.Value = positionDataFromReferenceSystem.Project;
          validationInputRow.Project.Validity = ValidityContainer.SafeByDatabase;
        }
      }

      if (validationInputRow.Quantity.IsEmpty)
      {
        if (positionDataFromReferenceSystem.Quantity != null)
        {
          validationInputRow.Quantity.Value = positionDataFromReferenceSystem.Quantity;
          validationInputRow.Quantity.Validity = ValidityContainer.SafeByDatabase;
        }
      }

      if (validationInputRow.SinglePriceNetAfterDiscount.IsEmpty)
      {
        if (positionDataFromReferenceSystem.UnitPrice != null)
        {
          validationInputRow.SinglePriceNetAfterDiscount.Value = positionDataFromReferenceSystem.UnitPrice;
          validationInputRow.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByDatabase;
        }
      }

      if (validationInputRow.UserDefined1.IsEmpty)
      {
        if (!string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.UserDefined1))
        {
          validationInputRow.UserDefined1.Value = positionDataFromReferenceSystem.UserDefined1;
          validationInputRow.UserDefined1.Validity = ValidityContainer.SafeByDatabase;
        }
      }

      if (validationInputRow.UserDefined2.IsEmpty)
      {
        if (!string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.UserDefined2))
        {
          validationInputRow.UserDefined2.Value = positionDataFromReferenceSystem.UserDefined2;
          validationInputRow.UserDefined2.Validity = ValidityContainer.SafeByDatabase;
        }
      }

      if (validationInputRow.UserDefined3.IsEmpty)
      {
        if (!string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.UserDefined3))
        {
          validationInputRow.UserDefined3.Value = positionDataFromReferenceSystem.UserDefined3;
          validationInputRow.UserDefined3.Validity = ValidityContainer.SafeByDatabase;
        }
      }

      if (validationInputRow.UserDefined4.IsEmpty)
      {
        if (!string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.UserDefined4))
        {
          validationInputRow.UserDefined4.Value = positionDataFromReferenceSystem.UserDefined4;
          validationInputRow.UserDefined4.Validity = ValidityContainer.SafeByDatabase;
        }
      }

      if (validationInputRow.UserDefined5.IsEmpty)
      {
        if (!string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.UserDefined5))
        {
          validationInputRow.UserDefined5.Value = positionDataFromReferenceSystem.UserDefined5;
          validationInputRow.UserDefined5.Validity = ValidityContainer.SafeByDatabase;
        }
      }

      if (validationInputRow.AccountingAttribute1.IsEmpty)
      {
        if (!string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.AccountingAttribute1))
        {
          validationInputRow.AccountingAttribute1.Value = positionDataFromReferenceSystem.AccountingAttribute1;
          validationInputRow.AccountingAttribute1.Validity = ValidityContainer.SafeByDatabase;
        }
      }
      if (validationInputRow.AccountingAttribute2.IsEmpty)
      {
        if (!string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.AccountingAttribute2))
        {
          validationInputRow.AccountingAttribute2.Value = positionDataFromReferenceSystem.AccountingAttribute2;
          validationInputRow.AccountingAttribute2.Validity = ValidityContainer.SafeByDatabase;
        }
      }
      if (validationInputRow.AccountingAttribute3.IsEmpty)
      {
        if (!string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.AccountingAttribute3))
        {
          validationInputRow.AccountingAttribute3.Value = positionDataFromReferenceSystem.AccountingAttribute3;
          validationInputRow.AccountingAttribute3.Validity = ValidityContainer.SafeByDatabase;
        }
      }

      //falls eine erkennung vorhanden ist
      if (positionDataFromReferenceSystem.ValueRow != null)
      {
        FillValidationInputRowByValueRow(validationInputRow, positionDataFromReferenceSystem.ValueRow);
      }

    }

    /// <summary>
    /// Returns false for a null or dummy key. Otherwise it parses the key row's "Value" entry as a
    /// decimal, asks Config for the default key for that rate, and compares the keys. Any exception
    /// returns null, which the caller treats like true.
    /// </summary>
    private bool? IsDefaultTaxRate(ValidationInputRow validationInputRow)
    {
      try
      {
        if (validationInputRow.TaxRateKey.Value == null || validationInputRow.TaxRateKey.Value.IsDummy)
          return false;
        var tm = DecimalNullParser.Parse(validationInputRow.TaxRateKey.Value.RowData["Value"]);
        var di = Config.GetDefaultTaxRateKeyForTaxRate(tm);
        return validationInputRow?.TaxRateKey.Value?.Key == di?.Key;
      }
      catch (Exception ex)
      {
        return null;
      }
    }


    /// <summary>
    /// Sets the row's unit price validity and UnitPriceAmountStatus. When both sides carry a
    /// currency, it compares the calculated unit price. Otherwise it compares the document unit
    /// price against the row currency, falling back to the document currency.
    /// </summary>
    private void CheckUnitPriceAmountState(ValidationInputContainer container, JobPositionData positionData, ValidationInputRow validationInputRow, ERPCheckStatusValidationContainer checkStatusContainer)
    {
      decimal? documentTolerance = null;
      if (positionData.UnitPrice != null)
      {
        // The tolerance is a percentage of the reference unit price. For example, a 2 percent
        // setting and a reference price of 50.00 give 1.00. A reference without a unit price falls
        // back to 0.001.
        var factore = Config.UnitPriceAmountToleranceInPercent / 100m;
        documentTolerance = factore * positionData.UnitPrice;
      }
      if (documentTolerance == null)
        documentTolerance = 0.001m;

      #region Check in current currency
      // if row currency is set
      if (validationInputRow.CurrencyUnitCalculated.HasValue && !string.IsNullOrWhiteSpace(positionData.CurrencyCode))
      {
        // IsEqual returns a nullable result here. The branch below treats only true as a currency
        // match.
        var isCurrencyEqual = CurrencyCodeChecker.IsEqual(validationInputRow.CurrencyUnitCalculated.Value, positionData.CurrencyCode); ;

        //check in preferd currency.
        if (MathExtensions.IsSimilar(validationInputRow.UnitPriceNetCalculated.Value, positionData.UnitPrice, documentTolerance.Value) && isCurrencyEqual == true)
        {
          var formatOK = TranslationService.Translate(TranslationKeys.FIELD_OK, TranslationKeys.FIELD_OK);

          var messageOk = string.Format(formatOK, validationInputRow.SinglePriceNetAfterDiscount.DisplayName, validationInputRow.UnitPriceNetCalculated.Value.ToStringByDefaultFormat() + " " + validationInputRow.CurrencyUnitCalculated.Value, validationInputRow.UnitPriceNetCalculated.DisplayName, positionData.UnitPriceWithCurrencyCode);
          validationInputRow.UnitPriceNetCalculated.Validity = ValidityContainer.SafeByDatabase;
          validationInputRow.UnitPriceNetCalculated.Validity.Message = messageOk;

          checkStatusContainer.UnitPriceAmountStatus.Value = ValidationCheckStatus.OK;
          checkStatusContainer.UnitPriceAmountStatus.Validity = ValidityContainer.SafeByDatabase;
          checkStatusContainer.UnitPriceAmountStatus.Validity.Message = messageOk;
        }
        else
        {
          var formatNOK = TranslationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK);

          var message = string.Format(formatNOK, validationInputRow.SinglePriceNetAfterDiscount.DisplayName, validationInputRow.UnitPriceNetCalculated.Value.ToStringByDefaultFormat() + " " + validationInputRow.CurrencyUnitCalculated.Value, validationInputRow.UnitPriceNetCalculated.DisplayName, positionData.UnitPriceWithCurrencyCode);
          validationInputRow.UnitPriceNetCalculated.Validity = ValidityContainer.WrongByDatabase;
          validationInputRow.UnitPriceNetCalculated.Validity.Message = message;

          checkStatusContainer.UnitPriceAmountStatus.Value = ValidationCheckStatus.NOK;
          checkStatusContainer.UnitPriceAmountStatus.Validity = ValidityContainer.WrongByDatabase;
          checkStatusContainer.UnitPriceAmountStatus.Validity.Message = message;
        }
        // Once the calculated-currency comparison has run, the document-price path below is
        // skipped.
        return;
      }
      #endregion

      // if we have a position price, select the row currency if not available use document currency.

      var checkCurrencyCode = validationInputRow.Currency.Value;
      if (string.IsNullOrWhiteSpace(checkCurrencyCode))
        checkCurrencyCode = container.Currency.Value;

      // Unlike the branch above, an undecided currency comparison (null) counts as a match here.
      // Only an explicit false fails.
      var checkCurrency = CurrencyCodeChecker.IsEqual(checkCurrencyCode, positionData.CurrencyCode) != false;

      // A reference without a unit price is accepted outright as long as the currencies do not
      // conflict, whatever price the row carries.
      if (positionData.UnitPrice == null && checkCurrency == true)
      {
        var formatOK = TranslationService.Translate(TranslationKeys.FIELD_OK, TranslationKeys.FIELD_OK);

        var messageok = string.Format(formatOK, validationInputRow.SinglePriceNetAfterDiscount.DisplayName, validationInputRow.SinglePriceNetAfterDiscount.Value, validationInputRow.SinglePriceNetAfterDiscount.DisplayName, positionData.UnitPriceWithCurrencyCode);
        validationInputRow.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByDatabase;
        validationInputRow.SinglePriceNetAfterDiscount.Validity.Message = messageok;

        checkStatusContainer.UnitPriceAmountStatus.Value = ValidationCheckStatus.OK;
        checkStatusContainer.UnitPriceAmountStatus.Validity = ValidityContainer.SafeByDatabase;
        checkStatusContainer.UnitPriceAmountStatus.Validity.Message = messageok;
      }
      else if (validationInputRow.SinglePriceNetAfterDiscount.IsEmpty)
      {
        var formatNOK = TranslationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK);
        var message = string.Format(formatNOK, validationInputRow.SinglePriceNetAfterDiscount.DisplayName, validationInputRow.SinglePriceNetAfterDiscount.Value, validationInputRow.SinglePriceNetAfterDiscount.DisplayName, positionData.UnitPriceWithCurrencyCode);
        validationInputRow.SinglePriceNetAfterDiscount.Validity = ValidityContainer.WrongByDatabase;
        validationInputRow.SinglePriceNetAfterDiscount.Validity.Message = message;

        checkStatusContainer.UnitPriceAmountStatus.Value = ValidationCheckStatus.NOK;
        checkStatusContainer.UnitPriceAmountStatus.Validity = ValidityContainer.WrongByDatabase;
        checkStatusContainer.UnitPriceAmountStatus.Validity.Message = message;
      }
      else if (MathExtensions.IsSimilar(validationInputRow.SinglePriceNetAfterDiscount.Value, positionData.UnitPrice, documentTolerance.Value) & checkCurrency == true)
      {
        var formatOK = TranslationService.Translate(TranslationKeys.FIELD_OK, TranslationKeys.FIELD_OK);

        var messageok = string.Format(formatOK, validationInputRow.SinglePriceNetAfterDiscount.DisplayName, validationInputRow.SinglePriceNetAfterDiscount.Value.ToStringByDefaultFormat() + " " + checkCurrencyCode, validationInputRow.SinglePriceNetAfterDiscount.DisplayName, positionData.UnitPriceWithCurrencyCode);
        validationInputRow.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByDatabase;
        validationInputRow.SinglePriceNetAfterDiscount.Validity.Message = messageok;

        checkStatusContainer.UnitPriceAmountStatus.Value = ValidationCheckStatus.OK;
        checkStatusContainer.UnitPriceAmountStatus.Validity = ValidityContainer.SafeByDatabase;
        checkStatusContainer.UnitPriceAmountStatus.Validity.Message = messageok;
      }
      else
      {
        var formatNOK = TranslationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK);

        var message = string.Format(formatNOK, validationInputRow.SinglePriceNetAfterDiscount.DisplayName, validationInputRow.SinglePriceNetAfterDiscount.Value.ToStringByDefaultFormat() + " " + checkCurrencyCode, validationInputRow.SinglePriceNetAfterDiscount.DisplayName, positionData.UnitPriceWithCurrencyCode);
        validationInputRow.SinglePriceNetAfterDiscount.Validity = ValidityContainer.WrongByDatabase;
        validationInputRow.SinglePriceNetAfterDiscount.Validity.Message = message;

        checkStatusContainer.UnitPriceAmountStatus.Value = ValidationCheckStatus.NOK;
        checkStatusContainer.UnitPriceAmountStatus.Validity = ValidityContainer.WrongByDatabase;
        checkStatusContainer.UnitPriceAmountStatus.Validity.Message = message;
      }
    }

    /// <summary>
    /// Same structure as the unit price check, but it compares net totals and writes AmountStatus.
    /// The tolerance is also built from UnitPriceAmountToleranceInPercent, applied to the reference
    /// total.
    /// </summary>
    private void CheckTotalPriceAmountState(ValidationInputContainer container, JobPositionData positionData, ValidationInputRow validationInputRow, ERPCheckStatusValidationContainer checkStatusContainer)
    {
      decimal? documentTolerance = null;
      if (positionData.TotalPriceNet != null)
      {
        var factore = Config.UnitPriceAmountToleranceInPercent / 100m;
        documentTolerance = factore * positionData.TotalPriceNet;
      }
      if (documentTolerance == null)
        documentTolerance = 0.001m;

      #region Check in current currency
      // if row currency is set
      if (validationInputRow.CurrencyUnitCalculated.HasValue)
      {
        var isCurrencyEqual = CurrencyCodeChecker.IsEqual(validationInputRow.CurrencyUnitCalculated.Value, positionData.CurrencyCode);

        if (isCurrencyEqual != false)
        {
          //check in preferd currency.
          if (MathExtensions.IsSimilar(validationInputRow.TotalPriceNetCalculated.Value, positionData.TotalPriceNet, documentTolerance.Value))
          {
            var formatOK = TranslationService.Translate(TranslationKeys.FIELD_OK, TranslationKeys.FIELD_OK);
            var messageok = string.Format(formatOK, validationInputRow.TotalPriceNetCalculated.DisplayName, validationInputRow.TotalPriceNetCalculated.Value.ToStringByDefaultFormat() + " " + validationInputRow.CurrencyUnitCalculated.Value, validationInputRow.TotalPriceNetAfterDiscount.DisplayName, positionData.TotalPriceNetWithCurrencyCode);
            validationInputRow.TotalPriceNetCalculated.Validity = ValidityContainer.SafeByDatabase;
            validationInputRow.TotalPriceNetCalculated.Validity.Message = messageok;

            checkStatusContainer.AmountStatus.Value = ValidationCheckStatus.OK;
            checkStatusContainer.AmountStatus.Validity = ValidityContainer.SafeByDatabase;
            checkStatusContainer.AmountStatus.Validity.Message = messageok;
          }
          else
          {
            var formatNOK = TranslationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK);
            //original row currency !
            var message = string.Format(formatNOK, validationInputRow.TotalPriceNetCalculated.DisplayName, validationInputRow.TotalPriceNetCalculated.Value.ToStringByDefaultFormat() + " " + validationInputRow.CurrencyUnitCalculated.Value, validationInputRow.TotalPriceNetAfterDiscount.DisplayName, positionData.TotalPriceNetWithCurrencyCode);
            validationInputRow.TotalPriceNetCalculated.Validity = ValidityContainer.WrongByDatabase;
            validationInputRow.TotalPriceNetCalculated.Validity.Message = message;

            checkStatusContainer.AmountStatus.Value = ValidationCheckStatus.NOK;
            checkStatusContainer.AmountStatus.Validity = ValidityContainer.WrongByDatabase;
            checkStatusContainer.AmountStatus.Validity.Message = message;
          }
          return;
        }
      }
      #endregion

      // if we have a position price, select the row currency if not available use document currency.

      var checkCurrencyCode = validationInputRow.Currency.Value;
      if (string.IsNullOrWhiteSpace(checkCurrencyCode))
        checkCurrencyCode = container.Currency.Value;

      var checkCurrency = CurrencyCodeChecker.IsEqual(checkCurrencyCode, positionData.CurrencyCode) != false;

      // A reference without a net total is accepted whenever the currencies do not conflict.
      if (positionData.TotalPriceNet == null && checkCurrency == true)
      {
        var formatOK = TranslationService.Translate(TranslationKeys.FIELD_OK, TranslationKeys.FIELD_OK);
        var messageok = string.Format(formatOK, validationInputRow.TotalPriceNetAfterDiscount.DisplayName, validationInputRow.TotalPriceNetAfterDiscount.Value, validationInputRow.TotalPriceNetAfterDiscount.DisplayName, positionData.TotalPriceNetWithCurrencyCode);
        validationInputRow.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByDatabase;
        validationInputRow.TotalPriceNetAfterDiscount.Validity.Message = messageok;

        checkStatusContainer.AmountStatus.Value = ValidationCheckStatus.OK;
        checkStatusContainer.AmountStatus.Validity = ValidityContainer.SafeByDatabase;
        checkStatusContainer.AmountStatus.Validity.Message = messageok;
      }
      else if (validationInputRow.TotalPriceNetAfterDiscount.IsEmpty)
      {
        var formatNOK = TranslationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK);
        var message = string.Format(formatNOK, validationInputRow.TotalPriceNetAfterDiscount.DisplayName, validationInputRow.TotalPriceNetAfterDiscount.Value, validationInputRow.TotalPriceNetAfterDiscount.DisplayName, positionData.TotalPriceNetWithCurrencyCode);
        validationInputRow.TotalPriceNetAfterDiscount.Validity = ValidityContainer.WrongByDatabase;
        validationInputRow.TotalPriceNetAfterDiscount.Validity.Message = message;

        checkStatusContainer.AmountStatus.Value = ValidationCheckStatus.NOK;
        checkStatusContainer.AmountStatus.Validity = ValidityContainer.WrongByDatabase;
        checkStatusContainer.AmountStatus.Validity.Message = message;
      }
      else if (MathExtensions.IsSimilar(validationInputRow.TotalPriceNetAfterDiscount.Value, positionData.TotalPriceNet, documentTolerance.Value) & checkCurrency == true)
      {
        var formatOK = TranslationService.Translate(TranslationKeys.FIELD_OK, TranslationKeys.FIELD_OK);
        var messageok = string.Format(formatOK, validationInputRow.TotalPriceNetAfterDiscount.DisplayName, validationInputRow.TotalPriceNetAfterDiscount.Value.ToStringByDefaultFormat() + " " + container.Currency.Value, validationInputRow.TotalPriceNetAfterDiscount.DisplayName, positionData.TotalPriceNetWithCurrencyCode);
        validationInputRow.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByDatabase;
        validationInputRow.TotalPriceNetAfterDiscount.Validity.Message = messageok;

        checkStatusContainer.AmountStatus.Value = ValidationCheckStatus.OK;
        checkStatusContainer.AmountStatus.Validity = ValidityContainer.SafeByDatabase;
        checkStatusContainer.AmountStatus.Validity.Message = messageok;
      }
      else
      {
        var formatNOK = TranslationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK);
        var message = string.Format(formatNOK, validationInputRow.TotalPriceNetAfterDiscount.DisplayName, validationInputRow.TotalPriceNetAfterDiscount.Value.ToStringByDefaultFormat() + " " + container.Currency.Value, validationInputRow.TotalPriceNetAfterDiscount.DisplayName, positionData.TotalPriceNetWithCurrencyCode);
        validationInputRow.TotalPriceNetAfterDiscount.Validity = ValidityContainer.WrongByDatabase;
        validationInputRow.TotalPriceNetAfterDiscount.Validity.Message = message;

        checkStatusContainer.AmountStatus.Value = ValidationCheckStatus.NOK;
        checkStatusContainer.AmountStatus.Validity = ValidityContainer.WrongByDatabase;
        checkStatusContainer.AmountStatus.Validity.Message = message;
      }
    }

    /// <summary>
    /// Compares the row's Count with the reference Quantity for exact equality, without tolerance.
    /// An empty Count is always NOK, even when the reference quantity is also absent.
    /// </summary>
    private void CheckQuantityState(JobPositionData JobPositionData, ValidationInputRow validationInputRow, ERPCheckStatusValidationContainer checkStatusContainer, String rowDisplayName)
    {
      if (validationInputRow.Count.IsEmpty == false)
      {
        if (validationInputRow.Count.Value == JobPositionData.Quantity)
        {
          validationInputRow.Count.Validity = ValidityContainer.SafeByDatabase;

          var formatOK = TranslationService.Translate(TranslationKeys.FIELD_OK, TranslationKeys.FIELD_OK);
          var messageok = string.Format(formatOK, validationInputRow.Quantity.DisplayName, validationInputRow.Count.Value, validationInputRow.Quantity.DisplayName, JobPositionData.Quantity);
          validationInputRow.Count.Validity.Message = messageok;

          checkStatusContainer.QuantityStatus.Value = ValidationCheckStatus.OK;
          checkStatusContainer.QuantityStatus.Validity = ValidityContainer.SafeByDatabase;
          checkStatusContainer.QuantityStatus.Validity.Message = messageok;
        }
        else
        {
          validationInputRow.Count.Validity = ValidityContainer.WrongByDatabase;

          var formatNOK = TranslationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK);
          var message = string.Format(formatNOK, validationInputRow.Quantity.DisplayName, validationInputRow.Count.Value, validationInputRow.Quantity.DisplayName, JobPositionData.Quantity);
          validationInputRow.Count.Validity.Message = message;

          checkStatusContainer.QuantityStatus.Value = ValidationCheckStatus.NOK;
          checkStatusContainer.QuantityStatus.Validity = ValidityContainer.WrongByDatabase;
          checkStatusContainer.QuantityStatus.Validity.Message = message;
        }
      }
      else
      {
        validationInputRow.Count.Validity = ValidityContainer.WrongByDatabase;

        var formatNOK = TranslationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK);
        var message = string.Format(formatNOK, validationInputRow.Quantity.DisplayName, validationInputRow.Count.Value, validationInputRow.Quantity.DisplayName, JobPositionData.Quantity);
        validationInputRow.Count.Validity.Message = message;

        checkStatusContainer.QuantityStatus.Value = ValidationCheckStatus.NOK;
        checkStatusContainer.QuantityStatus.Validity = ValidityContainer.WrongByDatabase;
        checkStatusContainer.QuantityStatus.Validity.Message = message;
      }
    }

    /// <summary>
    /// Only IsLocked == true fails. A false or null locked flag is reported as OK.
    /// </summary>
    private void CheckLockedState(JobPositionData jobPositionData, ValidationInputRow validationInputRow, ERPCheckStatusValidationContainer checkStatusContainer, string rowDisplayName)
    {
      if (jobPositionData.IsLocked == true)
      {
        string messageok = string.Format(TranslationService.Translate(TranslationKeys.LockedStatusNOK, TranslationKeys.LockedStatusNOK), rowDisplayName, validationInputRow.RowDisplayText);

        checkStatusContainer.LockedStatus.Validity = ValidityContainer.WrongByDatabase;
        checkStatusContainer.LockedStatus.Validity.Message = messageok;
        checkStatusContainer.LockedStatus.Value = ValidationCheckStatus.NOK;
      }
      else
      {
        string messageok = string.Format(TranslationService.Translate(TranslationKeys.LockedStatusOK, TranslationKeys.LockedStatusOK), rowDisplayName, validationInputRow.RowDisplayText);

        checkStatusContainer.LockedStatus.Validity = ValidityContainer.SafeByDatabase;
        checkStatusContainer.LockedStatus.Validity.Message = messageok;
        checkStatusContainer.LockedStatus.Value = ValidationCheckStatus.OK;
      }
    }

    /// <summary>
    /// Writes SenderStatus. It first compares both sender numbers with the reference position's.
    /// When that fails and the profile allows it, it falls back to a same-sender-group check.
    /// </summary>
    private void CheckSender(ValidationInputContainer container, JobPositionData JobPositionData, ERPCheckStatusValidationContainer checkStatusContainer)
    {
      var senderNumberDisplayName = container.SenderNo.DisplayName;

string senderExpected;
string senderGot;
      // The expected and received values written here feed the message further down, even when the
      // group check later overturns the result.
      bool senderlFormatOk = SenderNoEqualityCheck.IsSenderEqual(container.SenderNumber.Value, JobPositionData.SenderNumber, container.SenderNumber2.Value, JobPositionData.SenderNumber2, out senderExpected, out senderGot);

      if (!senderlFormatOk)
      {
        // Read from the profile's custom settings. DebugTools.IsCurrentPc() supplies the default
        // used when the setting is absent.
        var allowSenderGroupMember = Config.Profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.FactualCheck_JobDataCheckSender_AllowSenderGroupMember, DebugTools.IsCurrentPc());
        //check if sender is in same on sender group.
        if (allowSenderGroupMember)
        {
          senderlFormatOk = SenderNoEqualityCheck.CheckIfSenderIsInSameSenderGroup(container.SenderNumber.Value, JobPositionData.SenderNumber, JobPositionData.SenderNumber2, Config.Profile, container.ClientId);
        }
      }

      if (!senderlFormatOk)
      {
        string messageok = TranslationService.Translate(TranslationKeys.SenderStatusNOK, TranslationKeys.SenderStatusNOK);
        var message = string.Format(messageok, senderNumberDisplayName, senderExpected, senderGot);

        checkStatusContainer.SenderStatus.Validity = ValidityContainer.WrongByDatabase;
        checkStatusContainer.SenderStatus.Validity.Message = message;
        checkStatusContainer.SenderStatus.Value = ValidationCheckStatus.NOK;
      }
      else
      {
        string messageok = TranslationService.Translate(TranslationKeys.SenderStatusOK, TranslationKeys.SenderStatusOK);
        var message = string.Format(messageok, senderNumberDisplayName, senderExpected, senderGot);

        checkStatusContainer.SenderStatus.Validity = ValidityContainer.SafeByDatabase;
        checkStatusContainer.SenderStatus.Validity.Message = message;
        checkStatusContainer.SenderStatus.Value = ValidationCheckStatus.OK;
      }
    }

    /// <summary>
    /// Checks the service period only for the Auftragsbestätigung doctype. For other doctypes
    /// ServicePeriodStatus stays as the earlier Reset left it.
    /// </summary>
    private void CheckServiceDate(ValidationInputContainer container, ValidationInputRow validationInputRow, JobPositionData JobPositionData, ERPCheckStatusValidationContainer checkStatusContainer)
    {
      if (container != null && InternalNameDoctypeMapper.Auftragsbestätigung == container.Doctype.Value)
      {
        CheckDateIsInRange checkDate = new CheckDateIsInRange();
        // The reference from/to dates bound the range, and the row's start and end performance
        // dates are what must fall inside it. The formatter builds the message from the same four
        // dates plus the outcome.
        if (checkDate.CheckDate(JobPositionData.LeistungVon, JobPositionData.LeistungBis, validationInputRow.PerformanceDate, validationInputRow.PerformanceDateEnd))
        {
          var message = new ServicePeriodStatusFormatter(TranslationService).CreateMessage(JobPositionData.LeistungVon, JobPositionData.LeistungBis, validationInputRow.PerformanceDate.Value, validationInputRow.PerformanceDateEnd.Value, true);

          checkStatusContainer.ServicePeriodStatus.Validity = ValidityContainer.SafeByDatabase;
          checkStatusContainer.ServicePeriodStatus.Validity.Message = message;
          checkStatusContainer.ServicePeriodStatus.Value = ValidationCheckStatus.OK;
        }
        else
        {
          var message = new ServicePeriodStatusFormatter(TranslationService).CreateMessage(JobPositionData.LeistungVon, JobPositionData.LeistungBis, validationInputRow.PerformanceDate.Value, validationInputRow.PerformanceDateEnd.Value, false);

          checkStatusContainer.ServicePeriodStatus.Validity = ValidityContainer.WrongByDatabase;
          checkStatusContainer.ServicePeriodStatus.Validity.Message = message;
          checkStatusContainer.ServicePeriodStatus.Value = ValidationCheckStatus.NOK;
        }
      }
    }
  }
}

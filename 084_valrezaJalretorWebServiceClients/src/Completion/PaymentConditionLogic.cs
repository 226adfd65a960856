/*
 * Fills and checks a document's payment-condition fields in two directions. Going forward,
 * SetPaymentConditions and SetPaymentConditionsIfSetByLookup take the value-list row held by
 * PaymentConditionDocument, or look one up by key, read its due and discount day counts and
 * percentages, and write due and discount dates counted from a reference date. GetReferenceDate
 * gets that date from the value date, the import time or the invoice date. Going backward,
 * BackwardSearchFromFields turns the dates and percentages already on the document into day counts
 * and searches the value list for exactly one matching row. ValidatePaymentCondition and
 * SetFibuPaymentCondition compare or fill PaymentConditionFibu against PaymentConditionDocument,
 * and every field read and write goes through the single helper chosen at construction.
 */
using valreza.AF.Common;
using valreza.AF.Common.Converter;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Core.Services.Booking;
using valreza.Workflow.Core;
using valreza.Buchhaltung;
using Ninject;

namespace valreza.Jalretor.WebServiceClients.Completion
{
    /// <summary>
    /// Holds no field state of its own beyond the helper. Each public method reads the current
    /// document fields afresh through it, so calls can come in any order and repeated calls act on
    /// whatever the previous call wrote.
    /// </summary>
    public class PaymentConditionLogic
    {
        /// <summary>
        /// The only route to document fields, profile settings, client id and logging context. Set
        /// once in a constructor and never replaced.
        /// </summary>
        private readonly ProgrammabilityHelper _programmability;

        #region Ctor

        /// <summary>
        /// Wraps the completion events in a BookingManager bound to the session's client id and
        /// chosen profile, so the rest of the class works the same as when a ready helper is passed
        /// in. A null argument throws before the session is touched.
        /// </summary>
        public PaymentConditionLogic(BookingCompletionEvents completionProgrammability)
        {
            if(completionProgrammability == null) throw new ArgumentNullException("completionProgrammability");
            _programmability = new BookingManager(completionProgrammability, completionProgrammability.Session.ClientId, completionProgrammability.Session.ChosenProfile);
        }

        /// <summary>
        /// Uses the given helper directly. Null is rejected so that later field calls need no null
        /// check on _programmability.
        /// </summary>
        public PaymentConditionLogic(ProgrammabilityHelper programmability)
        {
            if (programmability == null) throw new ArgumentNullException("programmability");
            _programmability = programmability;
        }

        #endregion
        /// <summary>
        /// Runs the forward fill no matter how PaymentConditionDocument was recognised. Any
        /// exception, including one from a missing field or value list, is logged and swallowed, so
        /// callers never see a failure.
        /// </summary>
        public void SetPaymentConditions(bool? textChanged = null)
        {
            try
            {
                // The field may be null or have no id. SetPaymentFields checks both and then does
                // nothing.
                var documentField4PaymentCondition = _programmability.GetFieldResult("PaymentConditionDocument");
                SetPaymentFields(documentField4PaymentCondition);
            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }
        }

        /// <summary>
        /// Does the forward fill only when PaymentConditionDocument came from a data lookup or a
        /// database source, and returns true in that case. Returns false when the source does not
        /// qualify or when an exception was logged partway through.
        /// </summary>
        public bool SetPaymentConditionsIfSetByLookup()
        {
            try
            {
                var documentField4PaymentCondition = _programmability.GetFieldResult("PaymentConditionDocument");
                // FieldId > 0 filters out a result with no real field behind it, and the source
                // test keeps manual or OCR values from driving the computed dates here.
                if (documentField4PaymentCondition != null && documentField4PaymentCondition.FieldId > 0 && (documentField4PaymentCondition.RecognitionSource == RecognitionSource.Datalookup || documentField4PaymentCondition.RecognitionSource.IsDatabase()))
                {
                    SetPaymentFields(documentField4PaymentCondition);
                    return true;
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }
            return false;
        }

        /// <summary>
        /// Works out which value-list row to use, which validity to give the derived fields and
        /// whether existing values may be overwritten, then either sets the payment fields or
        /// resets unanchored ones when no row or reference date is available.
        /// </summary>
        private void SetPaymentFields(DocumentField documentField4PaymentCondition)
        {
            if (documentField4PaymentCondition != null && documentField4PaymentCondition.FieldId > 0)
            {
                // When PaymentConditionDocument already holds a full ValueRow, it is used as is.
                // Any other kind of value, such as a plain string, gives null here and sends
                // control into the ad hoc lookup below.
                ValueRow paymentCondition = documentField4PaymentCondition.InternalValue as ValueRow;

                // PaymentConditionFibu serves twice: as the key source for the ad hoc lookup and
                // as the comparison partner that decides the validity state.
                var documentPaymentConditionField = _programmability.GetFieldResult("PaymentConditionFibu");

                bool adhocSearchDone = false;
                // Ad hoc lookup: takes the key from PaymentConditionFibu and resolves it in the
                // first value list of the PaymentConditionDocument field, scoped to the current
                // client.
                if (paymentCondition == null)
                {
                    string paymentConditionDocumentKey = GetPaymentConditionKey(documentPaymentConditionField);
                    IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    Field paymentConditionDocumentField = fieldService.GetField(documentField4PaymentCondition.FieldId);
                    IValueListService valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                    var valueListId = paymentConditionDocumentField.ValueListIds.FirstOrDefault();
                    int companyID = _programmability.ClientId;
                    IDatabaseSearchCache valueListCache = valueListService.CreateDatabaseSearchCache(valueListId, false);
                    // May return null when the key is not in the list. That leads to the reset
                    // branch below rather than an exception.
                    paymentCondition = valueListCache.GetEntryByKey(paymentConditionDocumentKey, companyID);
                    // Remembers that the row did not come from the document field itself. This
                    // lowers the validity to UnsafeByDatabase and blocks overwriting fields that
                    // are already filled.
                    adhocSearchDone = true;
                }

                bool resetEveryList = false;
                if (paymentCondition != null)
                {

                    // Called even when the row is known, because the due and discount dates are
                    // offsets from this date. GetReferenceDate may itself write the
                    // PaymentValueDate field as a side effect.
                    DateTime? referenceDate = GetReferenceDate();
                    if(referenceDate.HasValue)
                    {
                        ValidityContainer validityState;
                        // Both fields naming the same condition makes the result database-safe.
                        // Otherwise an ad hoc row is unsafe, and a row taken straight from the
                        // document field is marked as validated by the user.
                        if (AreEqual(documentField4PaymentCondition, documentPaymentConditionField))
                        {
                            validityState = ValidityContainer.SafeByDatabase;
                        }
                        else
                        {
                            if (adhocSearchDone)
                            {
                                validityState = ValidityContainer.UnsafeByDatabase;
                            }
                            else
                            {
                                validityState = ValidityContainer.ValidatedByUser;
                            }
                        }
                        // allowOverride is true only when the row came from the document field. An
                        // ad hoc result never replaces values a user entered or that have no
                        // recognition source.
                        this.SetPaymentCondition(paymentCondition, referenceDate.Value, !adhocSearchDone, validityState);
                    }
                    else
                    {
                        resetEveryList = true;
                    }
                }
                else
                {
                    resetEveryList = true;
                }
                // Reached with no row or no reference date. Only fields with an empty region that
                // are not user, training, XML or safe-sourced get cleared.
                if (resetEveryList)
                {
                    this.ResetRegionsIfEmpty(false);
                }
            }
        }

        /// <summary>
        /// Clears the value date, due date and the three discount blocks when they are not anchored
        /// on the page. PaymentDueDays is not in this list. With force true every listed field is
        /// cleared whatever its source or region; all callers here pass false.
        /// </summary>
        private void ResetRegionsIfEmpty(bool force)
        {
            var fieldsToReset = new List<string>
            {
                "PaymentValueDate",
                "PaymentDueDate",
                "PaymentCDiscount1Percent",
                "PaymentCDiscount1ToDate",
                "PaymentCDiscount1InDays",
                "PaymentCDiscount2Percent",
                "PaymentCDiscount2ToDate",
                "PaymentCDiscount2InDays",
                "PaymentCDiscount3Percent",
                "PaymentCDiscount3ToDate",
                "PaymentCDiscount3InDays"
            };

            foreach (var internalNameOfField in fieldsToReset)
            {
                ResetIfRegionIsEmpty(internalNameOfField, force);
            }
        }

        /// <summary>
        /// A field with a value counts as protected when its source is user, training, XML or
        /// safe-or-user. Unprotected fields whose region is Rectangle.Empty, meaning they were
        /// never located on the page, are reset. Missing fields are skipped.
        /// </summary>
        private void ResetIfRegionIsEmpty(string internalNameOfField, bool force = false)
        {
            var field = _programmability.GetFieldResult(internalNameOfField);
            if(field!=null)
            {
                var recognitionSource = field.RecognitionSource;
                // The double negation reduces to IsUser or IsTraining or IsXmlRecognitionSource;
                // IsSafeOrUser widens the protected set further.
                var isProtectedSource = !(!recognitionSource.IsUser()
                                   && !recognitionSource.IsTraining()
                                   && !recognitionSource.IsXmlRecognitionSource())
                                   || recognitionSource.IsSafeOrUser();
                if (force || field.Region == Rectangle.Empty && !isProtectedSource)
                {
                    // Logs only when a value is actually being thrown away. Resetting an already
                    // empty field stays silent but still writes the Reset source.
                    if (!field.IsEmpty)
                    {
                        var msg = string.Format("Reset {0} in PaymentConditionLogic", field);
                        _log.InfoFormatOrConsole(msg);
                        WriteLog(msg, "Debug");
                    }
                    // Null value, null validity and -1 coordinates clear the field, and
                    // RecognitionSource.Reset marks why it is empty.
                    _programmability.SetFieldValue(field.FieldId, null, null, -1, -1, RecognitionSource.Reset);
                }
            }
        }

        /// <summary>
        /// Writes a document-scoped log entry with archive id, barcode, current user and station
        /// name through ILogService. Any failure, for example resolving the service, is only
        /// written to the class logger, so logging never breaks a reset.
        /// </summary>
        private void WriteLog(string message, string logEntryType)
        {
            try
            {
                ILogService logger = IoC_Kernel.Kernel.Instance.Get<ILogService>();
                string archivId = _programmability.GetArchiveId();
                string barcode = _programmability.GetBarcode();
                string username = CurrentUserHelper.GetCurrentUserName(true);
                string stationName = LogServiceStationNames.GetStationNameByApplication();
                logger.Insert(archivId, message, barcode, logEntryType, username, stationName);
            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }
        }

        /// <summary>
        /// Returns the row key when the field holds an IValueRow. Otherwise returns the text before
        /// the first '|', so "ABC|30 days" gives "ABC" and "ABC" stays "ABC". A null value gives an
        /// empty string. The argument itself must not be null.
        /// </summary>
        private static string GetPaymentConditionKey(DocumentField defaultPaymentConditionForKreditor)
        {
            if (defaultPaymentConditionForKreditor.InternalValue is IValueRow valueRow)
                return valueRow.Key;
            string key = defaultPaymentConditionForKreditor.InternalValue?.ToString() ?? "";
            if (key.Contains("|"))
                key = key.Split('|')[0];
            return key;
        }

        /// <summary>
        /// Returns the date from which day offsets are counted and keeps the PaymentValueDate field
        /// in step with it. Order of preference: import time when the profile setting asks for it,
        /// then an existing value date, then the invoice date. Returns null when none of these
        /// supply a date.
        /// </summary>
        private DateTime? GetReferenceDate()
        {
            DateTime? referenceDate = null;
            // GetOrCreate, unlike the plain getter, so the value date can be written even when it
            // was not yet on the document.
            DocumentField documentField4PaymentDueDate = _programmability.GetOrCreateFieldResult("PaymentValueDate");
            if (documentField4PaymentDueDate != null)
            {
                // The profile setting defaults to false. The import-time path is then skipped
                // entirely.
                bool useImportDateAsValueDate = _programmability.Profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.ACCOUNTING_PaymentCondition_UseImportDateAsValueDate, false);
                if (useImportDateAsValueDate)
                {
                    DocumentField documentField4DateOfImport = _programmability.GetFieldResult("CreationTime");
                    if (documentField4DateOfImport != null)
                    {
                        referenceDate = documentField4DateOfImport.DateTimeValue();
                        // The import date does not come from the page, so the value date is given
                        // page 1, no region and a Database source. With no region,
                        // ResetIfRegionIsEmpty would treat the field as unanchored later, unless
                        // its source counts as safe.
                        documentField4PaymentDueDate.Page = 1;
                        documentField4PaymentDueDate.Region = Rectangle.Empty;
                        documentField4PaymentDueDate.RecognitionSource = RecognitionSource.Database;
                        documentField4PaymentDueDate.Set(referenceDate);
                        _programmability.SetFieldValue(documentField4PaymentDueDate.FieldId, documentField4PaymentDueDate.InternalValue, documentField4PaymentDueDate.Validity, -1, -1, documentField4PaymentDueDate.RecognitionSource);
                        return referenceDate;
                    }
                }
                // A value date already on the document wins over the invoice date, and in that
                // case nothing is written back.
                DateTime? useDocumentValueForValuedateOrReferenceDate = documentField4PaymentDueDate.InternalValue as DateTime?;
                if (useDocumentValueForValuedateOrReferenceDate.HasValue)
                {
                    referenceDate = useDocumentValueForValuedateOrReferenceDate;
                }
                else
                {
                    var documentField4DocumentDate = _programmability.GetFieldResult("InvoiceDate");
                    if (documentField4DocumentDate != null)
                    {
                        var dateFromDocument = documentField4DocumentDate.InternalValue as DateTime?;
                        referenceDate = dateFromDocument;
                        // Copies the invoice date together with its page, region and source, so
                        // the value date inherits the invoice date's recognition state. This also
                        // happens when the invoice date holds no value; referenceDate and the
                        // written value are then null.
                        documentField4PaymentDueDate.Page = documentField4DocumentDate.Page;
                        documentField4PaymentDueDate.Region = documentField4DocumentDate.Region;
                        documentField4PaymentDueDate.RecognitionSource = documentField4DocumentDate.RecognitionSource;
                        documentField4PaymentDueDate.Set(dateFromDocument);
                        _programmability.SetFieldValue(documentField4PaymentDueDate.FieldId, documentField4PaymentDueDate.InternalValue, documentField4PaymentDueDate.Validity, -1, -1, documentField4PaymentDueDate.RecognitionSource);
                    }
                }
            }
            return referenceDate;
        }

        /// <summary>
        /// Turns the row's day counts into dates from referenceDate and writes all eleven derived
        /// fields. Example: reference date D with DueDays 30 and DiscountDays1 10 at 2 percent
        /// gives a due date of D+30, 30 due days, 2 percent and a discount date of D+10. A missing
        /// day count gives a null date, which is still written.
        /// </summary>
        private void SetPaymentCondition(ValueRow paymentCondition, DateTime referenceDate, bool allowOverride, ValidityContainer validityState)
        {
            if (paymentCondition == null) throw new ArgumentNullException("paymentCondition");
            
            // Without override rights, any filled condition field stops the whole write, so the
            // fields are never half replaced.
            if (!allowOverride && this.IsAnyPaymentConditionFieldFilled())
                return;

            GetPaymentDataFromValueRow(paymentCondition, out decimal? discountPercent1, out int? discountDays1, out decimal? discountPercent2, out int? discountDays2, out decimal? discountPercent3, out int? discountDays3, out int? dueDays);
            // AddDays with an integer count keeps the time part of referenceDate and moves only
            // the calendar day. A negative count moves backward.
            DateTime? paymentDueDate = (dueDays.HasValue ? new DateTime?(referenceDate.AddDays((double)dueDays)) : new DateTime?());
            decimal? discountPercentForBankCpd1 = discountPercent1;
            DateTime? discountTillDateForBankCpd1 = discountDays1.HasValue ? new DateTime?(referenceDate.AddDays((double)discountDays1)) : new DateTime?();
            decimal? discountPercentForBankCpd2 = discountPercent2;
            DateTime? discountTillDateForBankCpd2 = discountDays2.HasValue ? new DateTime?(referenceDate.AddDays((double)discountDays2)) : new DateTime?();
            decimal? discountPercentForBankCpd3 = discountPercent3;

            DateTime? discountTillDateForBankCpd3 = discountDays3.HasValue ? new DateTime?(referenceDate.AddDays((double)discountDays3)) : new DateTime?();

            // Each write goes through SetFieldValue4Payment, which skips fields that are missing
            // and fields that already hold the same non-null value.
            SetFieldValue4Payment(paymentDueDate, "PaymentDueDate", validityState);
            SetFieldValue4Payment(dueDays, "PaymentDueDays", validityState);
            SetFieldValue4Payment(discountPercentForBankCpd1, "PaymentCDiscount1Percent", validityState);
            SetFieldValue4Payment(discountDays1, "PaymentCDiscount1InDays", validityState);
            SetFieldValue4Payment(discountTillDateForBankCpd1, "PaymentCDiscount1ToDate", validityState);
            SetFieldValue4Payment(discountPercentForBankCpd2, "PaymentCDiscount2Percent", validityState);
            SetFieldValue4Payment(discountDays2, "PaymentCDiscount2InDays", validityState);
            SetFieldValue4Payment(discountTillDateForBankCpd2, "PaymentCDiscount2ToDate", validityState);
            SetFieldValue4Payment(discountPercentForBankCpd3, "PaymentCDiscount3Percent", validityState);
            SetFieldValue4Payment(discountDays3, "PaymentCDiscount3InDays", validityState);
            SetFieldValue4Payment(discountTillDateForBankCpd3, "PaymentCDiscount3ToDate", validityState);
        }
        
        /// <summary>
        /// A field counts as filled when it has a value with no recognition source, or when its
        /// validity source is User even without a value. PaymentDueDays and the InDays fields are
        /// not checked.
        /// </summary>
        private bool IsAnyPaymentConditionFieldFilled()
        {
            foreach (string name in new List<string>()
            {
                "PaymentDueDate",
                "PaymentCDiscount1Percent",
                "PaymentCDiscount1ToDate",
                "PaymentCDiscount2Percent",
                "PaymentCDiscount2ToDate",
                "PaymentCDiscount3Percent",
                "PaymentCDiscount3ToDate"
            })
            {
                var documentField = this._programmability.GetFieldResult(name);
                // && binds tighter than ||, so the User check stands on its own and does not need
                // InternalValue.
                if (documentField != null && (documentField.InternalValue != null && documentField.RecognitionSource == RecognitionSource.None || documentField.Validity.Source == ValiditySource.User))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the seven condition columns of a row as text and parses them. Blank text gives
        /// null. Unparseable day text also gives null but is logged as an error. Percentages go
        /// through DecimalConverter without a blank check, so their handling of blank text is up to
        /// that converter.
        /// </summary>
        private static void GetPaymentDataFromValueRow(ValueRow paymentCondition,
                                                       out decimal? discountPercent1,
                                                       out int? discountDays1,
                                                       out decimal? discountPercent2,
                                                       out int? discountDays2,
                                                       out decimal? discountPercent3,
                                                       out int? discountDays3,
                                                       out int? dueDays)
        {
            // A null cell becomes an empty string first, so the blank checks below also catch
            // missing values.
            string dueDaysText = paymentCondition.RowData["DueDays"]?.ToString() ?? "";
            string discountDays1Text = paymentCondition.RowData["DiscountDays1"]?.ToString() ?? "";
            string discountPercent1Text = paymentCondition.RowData["DiscountPercent1"]?.ToString() ?? "";
            
            string discountDays2Text = paymentCondition.RowData["DiscountDays2"]?.ToString() ?? "";
            
            string discountPercent2Text = paymentCondition.RowData["DiscountPercent2"]?.ToString() ?? "";
            string discountDays3Text = paymentCondition.RowData["DiscountDays3"]?.ToString() ?? "";
            string discountPercent3Text = paymentCondition.RowData["DiscountPercent3"]?.ToString() ?? "";
            if (!string.IsNullOrWhiteSpace(dueDaysText))
            {
                dueDays = IntegerNullParser.Parse(dueDaysText);
                if (!dueDays.HasValue)
                    _log.ErrorFormat("Can not Parse {0} for DueDays", dueDaysText);
            }
            else
                dueDays = new int?();
            if (!string.IsNullOrWhiteSpace(discountDays1Text))
            {
                discountDays1 = IntegerNullParser.Parse(discountDays1Text);
                if (!discountDays1.HasValue)
                    _log.ErrorFormat("Can not Parse {0} for DiscountDays1", discountDays1Text);
            }
            else
                discountDays1 = new int?();
            discountPercent1 = DecimalConverter.ToDecimal(discountPercent1Text);
            if (!string.IsNullOrWhiteSpace(discountDays2Text))
            {
                discountDays2 = IntegerNullParser.Parse(discountDays2Text);
                if (!discountDays2.HasValue)
                    _log.ErrorFormat("Can not Parse {0} for DiscountDays2", discountDays2Text);
            }
            else
                discountDays2 = new int?();
            discountPercent2 = DecimalConverter.ToDecimal(discountPercent2Text);
            if (!string.IsNullOrWhiteSpace(discountDays3Text))
            {
                discountDays3 = IntegerNullParser.Parse(discountDays3Text);
                if (!discountDays3.HasValue)
                    _log.ErrorFormat("Can not Parse {0} for DiscountDays3", discountDays3Text);
            }
            else
                discountDays3 = new int?();
            discountPercent3 = DecimalConverter.ToDecimal(discountPercent3Text);
        }

        /// <summary>
        /// Writes the derived value with RecognitionSource.ProgrammabilityDerived when it differs
        /// from the current one, or when both are null. Only an identical non-null value is left
        /// alone, which avoids needless updates. A missing field is skipped.
        /// </summary>
        private void SetFieldValue4Payment(object internalValue, string internalFieldName, ValidityContainer validityContainer)
        {
            var documentField = _programmability.GetFieldResult(internalFieldName);
            // object.Equals compares boxed values, so an int 30 and a decimal 30 count as
            // different and trigger a write.
            if (documentField != null && (!object.Equals(documentField.InternalValue, internalValue) || internalValue == null && documentField.InternalValue == null))
            {
                _programmability.SetFieldValue(documentField.FieldId, internalValue, validityContainer, -1, -1, RecognitionSource.ProgrammabilityDerived);
            }
        }

        /// <summary>
        /// Marks both payment-condition fields SafeByCompletion when they name the same condition.
        /// Otherwise PaymentConditionFibu is marked unsafe, and PaymentConditionDocument is marked
        /// unsafe only when the user did not set it. Returns quietly when either field is missing
        /// or has a negative id, and logs any exception.
        /// </summary>
        public void ValidatePaymentCondition()
        {
            try
            {
                var paymentConditionFibu = this._programmability.GetFieldResult("PaymentConditionFibu");
                var paymentConditionDocument = this._programmability.GetFieldResult("PaymentConditionDocument");
                if (paymentConditionFibu == null || paymentConditionDocument == null)
                    return;
                if (paymentConditionFibu.FieldId < 0 || paymentConditionDocument.FieldId < 0)
                    return;
                if (AreEqual(paymentConditionDocument, paymentConditionFibu))
                {
                    this._programmability.SetFieldValidity(paymentConditionFibu.FieldId, ValidityContainer.SafeByCompletion);
                    this._programmability.SetFieldValidity(paymentConditionDocument.FieldId, ValidityContainer.SafeByCompletion);
                }
                else
                {
                    this._programmability.SetFieldValidity(paymentConditionFibu.FieldId, ValidityContainer.UnsafeByCompletion);
                    // A user's choice on the document field is kept as it is even on a mismatch,
                    // so only the Fibu field carries the warning then.
                    if (paymentConditionDocument.Validity == null || paymentConditionDocument.Validity.Source != ValiditySource.User)
                        this._programmability.SetFieldValidity(paymentConditionDocument.FieldId, ValidityContainer.UnsafeByCompletion);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Both fields must hold a value, or the result is false. Keys are compared first using
        /// GetPaymentConditionKey. When they differ, a document value that is not a row matches a
        /// blank Fibu text, and a row matches when its display value equals the Fibu text, since
        /// SetFibuPaymentCondition stores display values there.
        /// </summary>
        private static bool AreEqual(DocumentField paymentConditionDocumentResult,
                                     DocumentField paymentConditionFibuResult)
        {
            if (paymentConditionDocumentResult.InternalValue == null)
                return false;
            if (paymentConditionFibuResult.InternalValue == null)
                return false;
            string paymentConditionDocumentFieldKey =
                PaymentConditionLogic.GetPaymentConditionKey(paymentConditionDocumentResult);
            string paymentConditionFibuFieldKey =
                PaymentConditionLogic.GetPaymentConditionKey(paymentConditionFibuResult);

            bool checkKeyIfExistsAndEqual = string.Equals(paymentConditionDocumentFieldKey,
                paymentConditionFibuFieldKey);
            if (!checkKeyIfExistsAndEqual)
            {
                IValueRow paymentConditionDocument =
                    paymentConditionDocumentResult.InternalValue as IValueRow;
                // Covers a plain-text document value with an empty Fibu field. Such a value gets a
                // key through GetPaymentConditionKey and still counts as a match here.
                if (paymentConditionDocument == null &&
                    string.IsNullOrWhiteSpace(paymentConditionFibuResult.Text))
                    return true;
                if (paymentConditionDocument != null)
                    checkKeyIfExistsAndEqual = string.Equals(paymentConditionDocument.DisplayValue, paymentConditionFibuResult.Text);
            }
            return checkKeyIfExistsAndEqual;
        }

        /// <summary>
        /// Looks up the creditor's payment-condition key in the KreditorPaymentCondition list,
        /// matching the creditor number in Key and reading Value. It then turns that key into the
        /// display value of the matching row in the PaymentConditionDocument value list, and writes
        /// the result to PaymentConditionFibu as SafeByDatabase with Matchcode source.
        /// </summary>
        public void SetFibuPaymentCondition(string kreditorenNummer)
        {
            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            Field documentField = fieldService.GetFieldByInternalName("PaymentConditionFibu");
            // Without a PaymentConditionFibu field on the system there is nothing to write.
            if (documentField == null) return;
            string fibuPaymentConditionKey = null;
            // A blank creditor number skips the lookup, and the field is then written as null.
            if (!string.IsNullOrWhiteSpace(kreditorenNummer))
            {
                var paymentConditions = _programmability.GetColumnValuesFromValueList(kreditorenNummer,
                    "Key", "KreditorPaymentCondition", "Value");
                if (paymentConditions.Any())
                {
                    // Only the first match is used. A null entry becomes an empty string and so
                    // skips the resolution below.
                    fibuPaymentConditionKey = paymentConditions.First()?.ToString() ?? "";
                    if (!string.IsNullOrWhiteSpace(fibuPaymentConditionKey))
                    {
                        try
                        {
                            Field documentField4PaymentCondition =
                                fieldService.GetFieldByInternalName("PaymentConditionDocument");

                            IValueListService valueListService =
                                IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                            var valueListId = documentField4PaymentCondition.ValueListIds.FirstOrDefault();
                            int companyId = _programmability.ClientId;
                            IDatabaseSearchCache valueListCache =
                                valueListService.CreateDatabaseSearchCache(valueListId, false);
                            var valueRow = valueListCache.GetEntryByKey(fibuPaymentConditionKey, companyId);
                            // An unknown key turns the value into null, so the field is cleared.
                            // If the lookup throws, the raw key from the creditor list is written
                            // instead.
                            fibuPaymentConditionKey = valueRow?.DisplayValue;
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }
                }
            }
            _programmability.SetFieldValue(documentField.Id, fibuPaymentConditionKey,
                ValidityContainer.SafeByDatabase, -1, -1, RecognitionSource.Matchcode);
        }

        /// <summary>
        /// Reverse direction: reads the dates and percentages on the document, turns the dates into
        /// day counts from the reference date, and searches the PaymentConditionDocument value list
        /// for a row that matches all of them. Does nothing unless textChanged is true and a
        /// document type is known.
        /// </summary>
        public void BackwardSearchFromFields(bool textChanged = true, bool calledFromCompletion = true, Field currentFieldInCompletion = null)
        {
            if (textChanged)
            {
                IDoctypeService doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                int doctypeId = _programmability.GetDoctypeId();
                if (doctypeId <= 0)
                {
                    _log.WarnFormat("Kein Dokumenttyp für die Rückwärtssuche der Zahlungskonditionen erkannt.");
                    return;
                }


                Doctype doctype = doctypeService.GetDoctype(doctypeId);


                //Suche das Ziel
                Field internalField = doctypeService.GetFieldsByInternalName("PaymentConditionDocument", doctype)?
                                                    .FirstOrDefault();
                if (internalField != null)
                {
                    // IServices ermöglichen
                    IValueListService valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                    int companyId = _programmability.ClientId;
                    int valueListId = internalField.ValueListIds.FirstOrDefault();
                    IDatabaseSearchCache valueListCache = null;
                    // A missing value list is only warned about. The search then yields no rows,
                    // and the code runs on down the no-match path.
                    if (valueListId <= 0)
                    {
                        _log.Warn("No valuelist defined for field " + internalField.InternalName + "!");
                    }
                    else
                    {
                        valueListCache = valueListService.CreateDatabaseSearchCache(valueListId, false);
                    }

                    // Lese Wertstellungsdatum
                    var referenceDate = GetReferenceDate();
                    if (referenceDate != null)
                    {
                        // Lese die benötigten Felder (einschließlich Opt-Felder)
                        int? discountDays1, discountDays2, discountDays3, dueDays;
                        decimal? discountPercent1, discountPercent2, discountPercent3;
                        bool allNonEmptyFieldsAreUserInputOrTrained;
                        GetPaymentDataFromDocument(
                            referenceDate.Value,
                            out discountDays1,
                            out discountPercent1,
                            out discountDays2,
                            out discountPercent2,
                            out discountDays3,
                            out discountPercent3,
                            out dueDays,
                            out allNonEmptyFieldsAreUserInputOrTrained,
                            currentFieldInCompletion);

                        // During completion the search runs only when every other filled field was
                        // entered by the user or has no source, and is marked safe. The field
                        // being edited, passed as currentFieldInCompletion, is left out of this
                        // check.
                        if (calledFromCompletion && !allNonEmptyFieldsAreUserInputOrTrained)
                        {
                            // Only if all fields are empty or verified, the search is executed
                            return;
                        }

                        //Stelle das Gebilde für die Suche zusammen
                        IDictionary<string, object> columnWordPair =
                            new ConcurrentDictionary<string, object>();
                        // DueDays is left out of the criteria when no due date exists. The
                        // discount entries are always added, even as null values.
                        if (dueDays.HasValue)
                        {
                            columnWordPair.Add("DueDays", dueDays);
                        }
                        else
                        {
                            _log.Warn("Es sind keine Tage für das Zahlungsziel angegeben!");
                        }
                        columnWordPair.Add("DiscountDays1", discountDays1);
                        columnWordPair.Add("DiscountPercent1", discountPercent1);
                        columnWordPair.Add("DiscountDays2", discountDays2);
                        columnWordPair.Add("DiscountPercent2", discountPercent2);
                        columnWordPair.Add("DiscountDays3", discountDays3);
                        columnWordPair.Add("DiscountPercent3", discountPercent3);

                        // Starts as true so that an exception in the search is treated like no
                        // unique match.
                        bool createEmptyResults = true;
                        try
                        {
                            createEmptyResults = this.CheckForCompleteMatchAndSetResult(
                                    internalField,
                                    valueListCache,
                                    columnWordPair,
                                    companyId, calledFromCompletion);
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }

                        // During completion, a missing unique match clears a non-empty
                        // PaymentConditionDocument to an empty string marked UnsafeByCompletion,
                        // unless the user set it.
                        if (createEmptyResults && calledFromCompletion)
                        {
                            var paymentConditionDocumentResult1 = _programmability.GetFieldResult(internalField.InternalName);
                            if (paymentConditionDocumentResult1.Validity.Source == ValiditySource.User)
                                return;
                            if (!paymentConditionDocumentResult1.IsEmpty)
                            {
                                _programmability.SetFieldValue(internalField, string.Empty, null, false, ValidityContainer.UnsafeByCompletion, -1, -1);
                            }
                        }
                        else if (createEmptyResults && _programmability.ManagerMode == ManagerMode.Scan)
                        {
                            this.ResetRegionsIfEmpty(false);
                        }
                    }
                    else
                    {
                        _programmability.WriteLog("Reference Date for PaymentCondition not set", "Debug");
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when exactly one key matches the criteria. It then writes that key
        /// and its row to the document field, unless the field already holds that key. Zero or
        /// several matches only log the query and the parameters, and return true.
        /// </summary>
        private bool CheckForCompleteMatchAndSetResult(
            Field paymentConditionFromDocumentField, 
            IDatabaseSearchCache valueListCache, 
            IDictionary<string, object> columnWordPair, 
            int clientId,
            bool calledFromCompletion)
        {
            bool createEmptyResults = true;

            List<object> idsOfValueListRows = new List<object>();
            if (valueListCache != null)
            {
                // Matches only rows of the current client, and returns values of the list's key
                // column.
                idsOfValueListRows.AddRange(valueListCache.GetColumnValuesForTextCompleteMatch(columnWordPair, valueListCache.KeyColumnName, new List<int> { clientId }));
            }

            
            if (idsOfValueListRows.Any())
            {
                if (idsOfValueListRows.Count == 1)
                {
                    string key = idsOfValueListRows.FirstOrDefault()?.ToString() ?? "";

                    string usedParams = PrintParams(columnWordPair);

                    _programmability.WriteLog(
                        $"Found {key} as Result for PaymentConditions by {Environment.NewLine + usedParams + Environment.NewLine}", "Debug");

                    var oldKey = _programmability.GetFieldValue(paymentConditionFromDocumentField.Id);
                    // Skipping an unchanged key keeps the existing validity and source.
                    if (oldKey != key)
                    {
                        ValueRow valueRow = valueListCache.GetEntryByKey(key, clientId); 
                        // A match found during completion is treated as user-validated. Otherwise
                        // it counts as safe by calculation.
                        ValidityContainer validityState = calledFromCompletion ? ValidityContainer.ValidatedByUser : ValidityContainer.SafeByCalculation;

                        _programmability.SetFieldValue(paymentConditionFromDocumentField, key, valueRow, false, validityState);

                        ISimpleRecognitionResult documentFieldResult = _programmability.GetSimpleRecognitionResult(paymentConditionFromDocumentField.InternalName);
                        if (documentFieldResult != null)
                        {
                            // Retags the stored result so later runs can tell it was derived here
                            // and not recognised on the page.
                            documentFieldResult.RecognitionSource = RecognitionSource.ProgrammabilityDerived;
                        }
                    }

                    createEmptyResults = false;
                }
                else
                {
                    PrintLastSqlQuery();

                    string usedParams = PrintParams(columnWordPair);

                    string resultRow = String.Join(",", idsOfValueListRows);
                    _programmability.WriteLog(
                        $"Found {idsOfValueListRows.Count} Results ({resultRow}) for PaymentConditions by {Environment.NewLine + usedParams + Environment.NewLine}", "Debug");
                }
            }
            else
            {
                PrintLastSqlQuery();

                string usedParams = PrintParams(columnWordPair);

                _programmability.WriteLog(
                    $"Found no Results for PaymentConditions by: {Environment.NewLine + usedParams + Environment.NewLine}", "Debug");
            }

            return createEmptyResults;
        }


        /// <summary>
        /// Logs the last SQL text held in Data.Statics, so it only reflects this search if no other
        /// query ran since.
        /// </summary>
        private static void PrintLastSqlQuery()
        {
            _log.Info("PaymentConditionQuery: " + Data.Statics.LastSqlQuery);
        }

        /// <summary>
        /// Sorts by column name so entries from different runs line up. Example: DueDays=30 comes
        /// before DiscountDays1=10 is left alone, as alphabetical order puts DiscountDays1 first.
        /// </summary>
        private static string PrintParams(IDictionary<string, object> columnWordPair)
        {
            StringBuilder retVal = new StringBuilder();
            foreach (var pair in columnWordPair.OrderBy(y => y.Key))
            {
                retVal.AppendLine($"{pair.Key}={pair.Value}");
            }
            return retVal.ToString();
        }

        /// <summary>
        /// Reads the seven condition fields and turns each date into whole days after
        /// referenceDate. A missing field or a value that is not a date or decimal gives null. Also
        /// reports whether the filled fields may drive a search.
        /// </summary>
        private void GetPaymentDataFromDocument(DateTime referenceDate, out int? discountDays1, out decimal? discountPercent1, out int? discountDays2, out decimal? discountPercent2, out int? discountDays3, out decimal? discountPercent3, out int? dueDays, out bool allNonEmptyFieldsAreUserInputOrTrained, Field currentFieldInCompletion)
        {
            DocumentField documentFieldPaymentCondDisc1Percent = _programmability.GetFieldResult("PaymentCDiscount1Percent");
            DocumentField documentFieldPaymentCondDisc1TillDate = _programmability.GetFieldResult("PaymentCDiscount1ToDate");
            DocumentField documentFieldPaymentCondDisc2Percent = _programmability.GetFieldResult("PaymentCDiscount2Percent");
            DocumentField documentFieldPaymentCondDisc2TillDate = _programmability.GetFieldResult("PaymentCDiscount2ToDate");
            DocumentField documentFieldPaymentCondDisc3Percent = _programmability.GetFieldResult("PaymentCDiscount3Percent");
            DocumentField documentFieldPaymentCondDisc3TillDate = _programmability.GetFieldResult("PaymentCDiscount3ToDate");
            DocumentField documentFieldPaymentDueDate = _programmability.GetFieldResult("PaymentDueDate");
            DateTime? discountTillDateForBankCpd1 = documentFieldPaymentCondDisc1TillDate?.InternalValue as DateTime?;
            discountPercent1 = documentFieldPaymentCondDisc1Percent?.InternalValue as decimal?;
            DateTime? discountTillDateForBankCpd2 = documentFieldPaymentCondDisc2TillDate?.InternalValue as DateTime?;
            discountPercent2 = documentFieldPaymentCondDisc2Percent?.InternalValue as decimal?;
            DateTime? discountTillDateForBankCpd3 = documentFieldPaymentCondDisc3TillDate?.InternalValue as DateTime?;
            discountPercent3 = documentFieldPaymentCondDisc3Percent?.InternalValue as decimal?;
            DateTime? paymentDueDate = documentFieldPaymentDueDate?.InternalValue as DateTime?;
            
            // TimeSpan.Days cuts off partial days toward zero. A discount date 14 days and some
            // hours after the reference gives 14, and a date before the reference gives a negative
            // count.
            discountDays1 = discountTillDateForBankCpd1.HasValue ? new int?((discountTillDateForBankCpd1.Value.Subtract(referenceDate)).Days) : new int?();
            discountDays2 = discountTillDateForBankCpd2.HasValue ? new int?((discountTillDateForBankCpd2.Value.Subtract(referenceDate)).Days) : new int?();
            discountDays3 = discountTillDateForBankCpd3.HasValue ? new int?((discountTillDateForBankCpd3.Value.Subtract(referenceDate)).Days) : new int?();
            dueDays = paymentDueDate.HasValue ? new int?((paymentDueDate.Value.Subtract(referenceDate)).Days) : new int?();


            DocumentField[] allAndOptionalPaymentCondDocumentFields = { documentFieldPaymentCondDisc1Percent, documentFieldPaymentCondDisc1TillDate, documentFieldPaymentCondDisc2Percent, documentFieldPaymentCondDisc2TillDate, documentFieldPaymentCondDisc3Percent, documentFieldPaymentCondDisc3TillDate, documentFieldPaymentDueDate };

            // -1 matches no field when no current field is given, so nothing is excluded then.
            int fieldIdToIgnore = currentFieldInCompletion != null ? currentFieldInCompletion.Id : -1;
            // All() on an empty sequence is true, so a document with no filled condition fields
            // passes. Each filled field must be user-set or have no recognition source, and must
            // also have a safe validity.
            allNonEmptyFieldsAreUserInputOrTrained = allAndOptionalPaymentCondDocumentFields.Where(x => x != null && x.InternalValue != null && x.FieldId != fieldIdToIgnore).
                                                                 All(x => (x.Validity.Source == ValiditySource.User || x.RecognitionSource == RecognitionSource.None) && x.Validity.IsSafe());
        }

        /// <summary>
        /// Shared by the static helpers and all instances. Errors caught throughout the class are
        /// written here instead of being rethrown.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(PaymentConditionLogic));
    }
}

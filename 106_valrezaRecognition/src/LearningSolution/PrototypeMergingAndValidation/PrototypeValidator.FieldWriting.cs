/*
 * Copies the results of amount, date, identifier, bank-data and factual-check validation from a
 * ValidationInputContainer into a RecognitionDocument, field by field. WriteFields walks the
 * configured fields and maps each internal field name to one container entry. Names the switch
 * does not list go to GetFactualCheckValue. Each entry it finds goes to WriteValidatedField, which
 * first clears the validity on the document's older results for that field and source. It then
 * picks the recognition result to update, writes value and validity into it, and may register it
 * as the document's final result for the field.
 */
using System;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Recognition.LearningSolution.PrototypeMergingAndValidation
{
    public partial class PrototypeValidator
    {
        /// <summary>
        /// Takes its work list from _fieldsToInput, whose keys are internal field names and whose
        /// values are the Field objects passed on to WriteValidatedField. The final flag is handed
        /// through unchanged and lets WriteValidatedField update the document's final results no
        /// matter which recognition source wrote the value.
        /// </summary>
        private void WriteFields(ValidationInputContainer container, RecognitionDocument document, Profile profile, bool final)
        {
            // Declared outside the loop, so it keeps its value between fields. Cases that may
            // assign nothing depend on the reset after each write to start from null.
            ValidationInputField<object> validationField = null;
            // Each field gets its own try/catch, so one field failing to map or write does not
            // stop the fields after it.
            foreach (var item in _fieldsToInput)
            {
                try
                {
                    var internalNameOfField = item.Key;
                    switch (internalNameOfField)
                    {
                        // Most cases only pick one container entry and turn it into an
                        // object-typed field with GetAsObjectField. Several internal names differ
                        // from the container property names, e.g. "Gross" reads GrossTotal and
                        // "Shipping" reads DeliveryNet.
                        case "NetTotal":
                            validationField = container.NetTotal.GetAsObjectField();
                            break;
                        case "VatTotal":
                            validationField = container.VatTotal.GetAsObjectField();
                            break;
                        case "Net":
                            validationField = container.Net1.GetAsObjectField();
                            break;
                        case "Net2":
                            validationField = container.Net2.GetAsObjectField();
                            break;
                        case "Net3":
                            validationField = container.Net3.GetAsObjectField();
                            break;
                        case "Gross":
                            validationField = container.GrossTotal.GetAsObjectField();
                            break;
                        case "HouseholdServiceAmount":
                            validationField = container.HouseholdServiceAmount.GetAsObjectField();
                            break;
                        case "VAT":
                            validationField = container.Vat1.GetAsObjectField();
                            break;
                        case "VAT2":
                            validationField = container.Vat2.GetAsObjectField();
                            break;
                        case "PackagingAndShipping":
                            validationField = container.PackagingAndDeliveryNet.GetAsObjectField();
                            break;
                        case "Packaging":
                            validationField = container.PackagingNet.GetAsObjectField();
                            break;
                        case "Shipping":
                            validationField = container.DeliveryNet.GetAsObjectField();
                            break;
                        case "InvoiceValueOfGoods":
                            validationField = container.CostOfGoodsNet.GetAsObjectField();
                            break;
                        case "DiscountTotal":
                            validationField = container.SumDiscount.GetAsObjectField();
                            break;
                        case "AdditionalChargeTotal":
                            validationField = container.SumAdditionalCharge.GetAsObjectField();
                            break;
                        case "GoodWillTotal":
                            validationField = container.SumGoodwill.GetAsObjectField();
                            break;
                        case "CostOfPainting":
                            validationField = container.SumPaint.GetAsObjectField();
                            break;
                        case "CostOfMaterial":
                            validationField = container.SumParts.GetAsObjectField();
                            break;
                        case "CostOfAdditionalCosts":
                            validationField = container.SumAdditionalCosts.GetAsObjectField();
                            break;
                        case "CostOfLabour":
                            validationField = container.SumWages.GetAsObjectField();
                            break;
                        case "UsedPartsTax":
                            validationField = container.UsedPartTax.GetAsObjectField();
                            break;
                        case "OldPartsTaxBaseAmount":
                            validationField = container.OldPartsTaxBaseAmount.GetAsObjectField();
                            break;
                        case "OldPartsTaxBaseAmountTenth":
                            validationField = container.OldPartsTaxBaseAmountTenth.GetAsObjectField();
                            break;
                        case "NoDecimalPlaceDiffValue":
                            validationField = container.NoDecimalPlaceDiffValue.GetAsObjectField();
                            break;
                        case "GrossEqualsNet":
                            validationField = container.GrossEqualsNet.GetAsObjectField();
                            break;
                        case "AmountCheckDocumentStatus":
                            validationField = container.AmountCheckDocumentStatus.GetAsObjectField();
                            break;
                        case "AmountCheckHeadStatus":
                            validationField = container.AmountCheckHeadStatus.GetAsObjectField();
                            break;
                        case "AmountCheckAccountingTableStatus":
                            validationField = container.AmountCheckAccountingTableStatus.GetAsObjectField();
                            break;
                        case "AmountCheckPositionTableStatus":
                            validationField = container.AmountCheckPositionTableStatus.GetAsObjectField();
                            break;
                        case "InvoiceDate":
                            validationField = container.InvoiceDate.GetAsObjectField();
                            break;
                        case "InvoiceNumber":
                            validationField = container.InvoiceNumber.GetAsObjectField();
                            break;
                        // "Expenses" reads the same container entry as "Net3", so both profile
                        // fields get the Net3 validation.
                        case "Expenses":
                            validationField = container.Net3.GetAsObjectField();
                            break;
                        case "ReceiptDate":
                            validationField = container.ReceiptDate.GetAsObjectField();
                            break;
                        case "FirstLicensingDate":
                            validationField = container.FirstLicenseDate.GetAsObjectField();
                            break;
                        case "ServiceDate":
                            validationField = container.PerformanceDate.GetAsObjectField();
                            break;
                        case "ServiceDateEnd":
                            validationField = container.PerformanceDateEnd.GetAsObjectField();
                            break;
                        case "Mileage":
                            validationField = container.Mileage.GetAsObjectField();
                            break;
                        case "CarManufacturer":
                            validationField = container.Manufacturer.GetAsObjectField();
                            break;
                        case "ReleaseNumber":
                            validationField = container.ReleaseNumber.GetAsObjectField();
                            break;
                        case "ExternalClientNumber":
                            validationField = container.ExternalClientNumber.GetAsObjectField();
                            break;
                        case "DebitorNumber":
                            validationField = container.ReceiverNo.GetAsObjectField();
                            break;
                        case "OrderNo":
                            validationField = container.OrderNo.GetAsObjectField();
                            break;
                        case "OrderCheckStatus":
                            validationField = container.OrderCheckStatus.GetAsObjectField();
                            break;
                        case "DeliveryNoteNumber":
                            validationField = container.DeliveryNoteNumber.GetAsObjectField();
                            break;
                        case "DeliveryCheckStatus":
                            validationField = container.DeliveryCheckStatus.GetAsObjectField();
                            break;
                        case "JobNumber":
                            validationField = container.JobNumber.GetAsObjectField();
                            break;
                        case "JobNumberCheckStatus":
                            validationField = container.JobNumberCheckStatus.GetAsObjectField();
                            break;
                        case "SupplierRefId":
                            validationField = container.SenderNumber.GetAsObjectField();
                            break;
                        case "TimeBase":
                            validationField = container.TimeBase.GetAsObjectField();
                            break;
                        case "TimeBasePaint":
                            validationField = container.TimeBasePaint.GetAsObjectField();
                            break;
                        case "NFANetTotal":
                            validationField = container.NFANetTotal.GetAsObjectField();
                            break;
                        case "NFAVatTotal":
                            validationField = container.NFAVatTotal.GetAsObjectField();
                            break;
                        case "NFAGross":
                            validationField = container.NFAGross.GetAsObjectField();
                            break;
                        case "UPE":
                            validationField = container.UPE.GetAsObjectField();
                            break;
                        case "UPECalculated":
                            validationField = container.CalculatedUPE.GetAsObjectField();
                            break;
                        case "CarModel":
                            validationField = container.BasicType.GetAsObjectField();
                            break;
                        case "CarModelVariant":
                            validationField = container.SubType.GetAsObjectField();
                            break;
                        case "HSN":
                            validationField = container.ManufacturerKeyNo.GetAsObjectField();
                            break;
                        case "TSN":
                            validationField = container.TypeKeyNo.GetAsObjectField();
                            break;
                        case "LicensePlateNo":
                            validationField = container.LicensePlateNo.GetAsObjectField();
                            break;
                        case "VIN":
                            validationField = container.VIN.GetAsObjectField();
                            break;
                        case "TotalAvisGrossBeforeCashDiscount":
                            validationField = container.TotalAvisGrossBeforeCashDiscount.GetAsObjectField();
                            break;
                        case "TotalAvisPositionCashDiscount":
                            validationField = container.TotalAvisPositionCashDiscount.GetAsObjectField();
                            break;
                        case "TotalAvisGrossAfterCashDiscount":
                            validationField = container.TotalAvisGrossAfterCashDiscount.GetAsObjectField();
                            break;
                        case "NetTotalWeight":
                            validationField = container.NetTotalWeight.GetAsObjectField();
                            break;
                        case "GrossTotalWeight":
                            validationField = container.GrossTotalWeight.GetAsObjectField();
                            break;
                        case "TaxRate1":
                            validationField = container.TaxRate1.GetAsObjectField();
                            break;
                        case "TaxRate2":
                            validationField = container.TaxRate2.GetAsObjectField();
                            break;
                        case "TaxRate3":
                            validationField = container.TaxRate3.GetAsObjectField();
                            break;
                        case "TaxRate":
                            validationField = null; // Deprecated Nettetage verwenden
                            break;
                        // Builds one field out of a list of bank-data entries. If the list is null
                        // or empty, or every entry in it is null, nothing is assigned and the
                        // field is skipped.
                        case "SenderBankDataFoundOnDocument":
                            if (container.SenderBankDataFoundOnDocument != null && container.SenderBankDataFoundOnDocument.Any())
                            {
                                var firstField = container.SenderBankDataFoundOnDocument.FirstOrDefault(x => x != null);

                                if (firstField != null)
                                {
                                    // The distinct values are joined with commas in order of first
                                    // appearance, so values "A", "B", "A" give "A,B".
                                    var newValue = string.Join(",", container.SenderBankDataFoundOnDocument.Select(x => x.Value).Distinct());
                                    // The combined field takes its recognition source and validity
                                    // from the first non-null entry, because a joined value has no
                                    // single origin.
                                    validationField = new ValidationInputField<string>(
                                        "SenderBankDataFoundOnDocument",
                                        newValue,
                                        false,
                                        firstField.RecognitionSource) { Validity = firstField.Validity }.GetAsObjectField();
                                }
                            }
                            break;
                        case "BankDataCheckStatus":
                            validationField = container.BankDataCheckStatus.GetAsObjectField();
                            break;
                        case "BankDataCheckText":
                            validationField = container.BankDataCheckText.GetAsObjectField();
                            break;
                        case "SenderBankDataFromDbFoundOnDocument":
                            validationField = container.SenderBankDataFromDbFoundOnDocument.GetAsObjectField();
                            break;
                        case "SenderTaxIdFromDbFoundOnDocument":
                            validationField = container.SenderTaxIdFromDbFoundOnDocument.GetAsObjectField();
                            break;
                        case "SenderVatIdFromDbFoundOnDocument":
                            validationField = container.SenderVatIdFromDbFoundOnDocument.GetAsObjectField();
                            break;
                        case "ReceiverVatIdFromDbFoundOnDocument":
                            validationField = container.ReceiverVatIdFromDbFoundOnDocument.GetAsObjectField();
                            break;
                        // The tax number is written only when the document gave at least one tax
                        // ID and a sender tax ID from the database is present. In that case the
                        // document entry equal to the database value is chosen.
                        case "TaxNoOfSender":
                            if (container.TaxIdsFromDocument.Count > 0 && container.SenderTaxIdFromDatabase.HasValue)
                            {
                                // SingleOrDefault returns null when no entry matches, which skips
                                // the field. If two entries match, it throws, and the catch below
                                // logs the error and moves on to the next field.
                                validationField = container.TaxIdsFromDocument.SingleOrDefault(x => x.Value.Equals(container.SenderTaxIdFromDatabase.Value))?.GetAsObjectField();
                            }
                            break;
                        // Same rule as for the sender tax number, applied to VAT IDs: only the
                        // document VAT ID equal to the database value is written.
                        case "VatIdOfSender":
                            if (container.VatIdsFromDocument.Count > 0 && container.SenderVatIdFromDatabase.HasValue)
                            {
                                validationField = container.VatIdsFromDocument.SingleOrDefault(x => x.Value.Equals(container.SenderVatIdFromDatabase.Value))?.GetAsObjectField();
                            }
                            break;
                        case "Doctype":
                            validationField = container.Doctype.GetAsObjectField();
                            validationField = null; // not to be written to Database (!!!)
                            break;
                        case "SubDoctype":
                            validationField = container.SubDoctype.GetAsObjectField();
                            break;
                        case "CurrencyUnit":
                            validationField = container.Currency.GetAsObjectField();
                            break;
                        case "ExchangeRate":
                            validationField = container.ExchangeRate.GetAsObjectField();
                            break;
                        // Both names are handled here, so they never go to GetFactualCheckValue.
                        // There, "FactualCheckStatus" would log a "No Mapping" warning, because it
                        // names no check container.
                        case "FactualCheckStatus":
                        case "FactualCheckText":
                            validationField = null;
                            break;
                        default:
                            // Names the switch does not list are tried as factual-check names. A
                            // true result can still leave validationField null, e.g. for names
                            // ending in "Text" or naming a row check, and then nothing is written.
                            if (GetFactualCheckValue(container, internalNameOfField, ref validationField))
                            {
                                // OK
                            }
                            else
                            {
                                // The warning about an unmapped name is logged only while a
                                // debugger is attached. Otherwise unknown names are skipped
                                // without a message.
                                if (Debugger.IsAttached) { _log.WarnFormat("Non mapped InternalName: {0}", internalNameOfField); }
                                validationField = null;
                            }
                            break;
                    }

                    // Only a found container entry goes further. Null from any case means the
                    // configured field is left as it is.
                    if (validationField != null)
                    {
                        var field = item.Value;

                        // Runs before the write, and the source is read from validationField only
                        // after it, so the write uses whatever RecognitionSource the field has at
                        // that point.
                        UpdateRecognitionSourceIfRequired(container, validationField);

                        WriteValidatedField(field, validationField, document, profile, validationField.RecognitionSource, final);

                        // Clears the shared variable so the next field cannot reuse this one's
                        // value.
                        validationField = null;
                    }
                }
                catch (Exception ex)
                {
                    // Logs the exception and goes on with the next configured field. The field
                    // that failed stays unwritten.
                    _log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Maps a name of the form FactualCheck + check kind + status suffix to a status of one of
        /// the container's check sub-containers. The result goes into valiAsObj through the ref
        /// parameter. True means the name was handled, even if nothing was assigned. False means
        /// the caller should treat the name as unmapped.
        /// </summary>
        private static bool GetFactualCheckValue(ValidationInputContainer container, string internalNameOfField, ref ValidationInputField<object> valiAsObj)
        {
            // Names without the "FactualCheck" prefix fall through to the final return false, with
            // no log entry.
            if (internalNameOfField.StartsWith("FactualCheck"))
            {
                // Text entries count as handled but produce no field, so nothing is written for
                // them.
                if (internalNameOfField.EndsWith("Text")) { return true; }

                ERPCheckStatusValidationContainer fcsvc;
                // The check kind is found by substring, tested in this order: OrderCheck,
                // DeliveryCheck, JobNumberCheck, ArticleCheck, RowCheck. A name containing more
                // than one of them resolves to the first.
                if (internalNameOfField.Contains("OrderCheck"))
                {
                    fcsvc = container.OrderCheck;
                }
                else if (internalNameOfField.Contains("DeliveryCheck"))
                {
                    fcsvc = container.DeliveryCheck;
                }
                else if (internalNameOfField.Contains("JobNumberCheck"))
                {
                    fcsvc = container.JobNumberCheck;
                }
                else if (internalNameOfField.Contains("ArticleCheck"))
                {
                    fcsvc = container.ArticleCheck;
                }
                else if (internalNameOfField.Contains("RowCheck"))
                {
                    // Row checks are accepted without a value, so the caller neither warns nor
                    // writes anything.
                    return true;
                }
                else
                {
                    // A FactualCheck name without a known check kind is logged at warn level,
                    // whether or not a debugger is attached.
                    _log.WarnFormat("No Mapping for {0}", internalNameOfField);
                    return false;
                }

                // If the chosen sub-container is null, the method skips the suffix lookup and
                // returns false at the end without a warning.
                if (fcsvc != null)
                {
                    // The status is chosen by the name's ending. A name such as
                    // "FactualCheckOrderCheckAmountStatus" contains OrderCheck and ends with
                    // AmountStatus, so it takes container.OrderCheck.AmountStatus.
                    if (internalNameOfField.EndsWith("NumberOnDocumentStatus"))
                    {
                        valiAsObj = fcsvc.NumberOnDocumentStatus.GetAsObjectField();
                    }
                    else if (internalNameOfField.EndsWith("NumberInReferenceSystemUniqueStatus"))
                    {
                        valiAsObj = fcsvc.NumberInReferenceSystemUniqueStatus.GetAsObjectField();
                    }
                    else if (internalNameOfField.EndsWith("RowmatchStatus"))
                    {
                        valiAsObj = fcsvc.RowmatchStatus.GetAsObjectField();
                    }
                    else if (internalNameOfField.EndsWith("SenderStatus"))
                    {
                        valiAsObj = fcsvc.SenderStatus.GetAsObjectField();
                    }
                    else if (internalNameOfField.EndsWith("ServicePeriodStatus"))
                    {
                        valiAsObj = fcsvc.ServicePeriodStatus.GetAsObjectField();
                    }
                    else if (internalNameOfField.EndsWith("QuantityStatus"))
                    {
                        valiAsObj = fcsvc.QuantityStatus.GetAsObjectField();
                    }
                    else if (internalNameOfField.EndsWith("AmountStatus"))
                    {
                        valiAsObj = fcsvc.AmountStatus.GetAsObjectField();
                    }
                    else if (internalNameOfField.EndsWith("LockedStatus"))
                    {
                        valiAsObj = fcsvc.LockedStatus.GetAsObjectField();
                    }
                    else
                    {
                        _log.WarnFormat("No Mapping for {0}", internalNameOfField);
                        return false;
                    }
                    // Reached only after one of the suffix branches assigned valiAsObj.
                    return true;
                }
            }
            // Covers names without the prefix and a null sub-container.
            return false;
        }

        /// <summary>
        /// Writes one validated value into the document's recognition results. The result to update
        /// is chosen in this order: the result the validation field already carries, then a lookup
        /// by the given source, then a lookup of a Validation result. Calculated values are a
        /// special case. If the written result qualifies, it becomes the document's final result
        /// for the field.
        /// </summary>
        private void WriteValidatedField(Field field, ValidationInputField<object> validationField, RecognitionDocument document, Profile profile, RecognitionSource recognitionSource, bool final)
        {
            // Missing field, validation field or document makes this a no-op.
            if (field == null || validationField == null || document == null) return;

            // Only a changed value or a changed validity state causes a write. Unchanged fields
            // keep their current results.
            if (!validationField.ValueChanged && !validationField.StateChanged)
            { /* nichts ändern*/
            }
            else
            {
                try
                {
                    // The prioritized doctypes come from profile and field and are passed to every
                    // GetFieldResult lookup below, so all of them pick results in the same doctype
                    // order.
                    var priorizedDoctypes = GetPriorizedDoctypes(profile, field);

                    // Starts from the recognition result the validation field already points to.
                    // Every lookup below runs only while this is still null.
                    var finalReecognitionResult = validationField.Source;

                    // Resets the validity of the field's other results for this source before the
                    // new validity is written, so results from earlier passes don't keep a stale
                    // validity next to the current one. This does nothing when the validation
                    // field carries no result.
                    ResetOtherPageValues(field, document, recognitionSource, finalReecognitionResult);

                    // Nach Quelle holen:
                    if (recognitionSource != RecognitionSource.ValidationCalculatedValue)
                    {
                        if (finalReecognitionResult == null) // Sicherheitsabfrage für vorherige Skripte die schon calculated Value gesetzt haben und damit source verändert haben
                        {
                            finalReecognitionResult = GetFieldResult(field, document, recognitionSource, priorizedDoctypes);
                        }
                        if (finalReecognitionResult == null && recognitionSource != RecognitionSource.Validation)
                        {
                            // kennen wir eine Validation ehe wir ignorieren?
                            finalReecognitionResult = GetFieldResult(field, document, RecognitionSource.Validation, priorizedDoctypes);
                        }
                    }
                    else // wenn an einem anderen Feld ein Wert für das ausgewählte feld in einer calculation hinterlegt wurde dann brauchen wir hier mangels bestimmter source keine Werte aussuchen!
                    {
                        // A calculated value may have been stored on another field's calculation.
                        // It is used only if the lookup returns a result whose own source really
                        // is ValidationCalculatedValue.
                        if (finalReecognitionResult == null)
                        {
                            finalReecognitionResult = GetFieldResult(field, document, RecognitionSource.ValidationCalculatedValue, priorizedDoctypes);
                            if (finalReecognitionResult != null && finalReecognitionResult.RecognitionSource == RecognitionSource.ValidationCalculatedValue)
                            {
                                _log.Debug("Use " + finalReecognitionResult.Text + " for " + validationField.DisplayName + " as calculated Result");
                            }
                            else
                            {
                                // Any other result found here is dropped.
                                // WriteValidityAndValueToField then gets null, and the log shows
                                // the calculated value of the validation field instead.
                                finalReecognitionResult = null;
                                _log.Debug(string.Format("Use {0} for {1} as calculated Result", validationField.ValueOrCalculatedValue, validationField.DisplayName));
                            }
                        }
                    }

                    RecognitionResult oldResult = null;

                    // For None and XmlTraining there is no older result to compare with. Every
                    // other source looks up the result it has stored for this field.
                    if (recognitionSource != RecognitionSource.None && recognitionSource != RecognitionSource.XmlTraining)
                    {
                        oldResult = GetFieldResult(field, document, recognitionSource, priorizedDoctypes);
                    }

                    if (oldResult != null)
                    {
                        // Checks whether the older result already holds the validated value,
                        // either as its internal value or as its text. object.Equals is used so
                        // that a null on either side compares without throwing, and an older
                        // result with a null internal value never matches.
                        if (oldResult.InternalValue != null && (Equals(oldResult.InternalValue, validationField.Value) || Equals(oldResult.Text, validationField.Value)))
                        {
                            // The older result is marked as ValidationDocumentResult only when it
                            // will not be the result written next. Otherwise the same result would
                            // be written twice with different sources.
                            if (finalReecognitionResult == null || finalReecognitionResult.RecognitionSource != oldResult.RecognitionSource)
                            {
                                WriteValidityAndValueToField(field, validationField, document, profile, oldResult, RecognitionSource.ValidationDocumentResult);
                            }
                        }
                    }
                    // Schreibe Validierung
                    finalReecognitionResult = WriteValidityAndValueToField(field, validationField, document, profile, finalReecognitionResult, recognitionSource);

                    // A null return means no result was written, and the final results stay
                    // untouched.
                    if (finalReecognitionResult != null)
                    {
                        finalReecognitionResult.FieldName = field.Name;
                        finalReecognitionResult.InternalNameOfField = field.InternalName;

                        // Only script validation, default values or a final pass may change the
                        // document's final result. Any other source only updates the recognition
                        // result itself.
                        if (recognitionSource == RecognitionSource.ScriptValidation ||
                            recognitionSource == RecognitionSource.DefaultValue ||
                            final)
                        {
                            var booking = document.GetFinalResult(field);
                            // Overwrites the existing final result when there is none, when it
                            // came from the same source, when it came from validation, or when
                            // validation replaces a script or custom-code result. In every other
                            // case the existing final result is kept.
                            if (booking == null || booking.RecognitionSource == recognitionSource || booking.RecognitionSource.IsValidation() || (recognitionSource.IsValidation() && booking.RecognitionSource.IsScriptOrCustomCode()))
                            {
                                document.AddFinalResult(field.Name, finalReecognitionResult);
                            }
                            else
                            {
                                // The message (German) gives the kept value, the field, both
                                // sources and the final flag, so a log reader can see why the
                                // update was skipped.
                                var dontUpdateMessage = string.Format("Ergebnis {0} für {1}({2}) aus {3} wird nicht durch {4} ({5}) aktualisiert/überschrieben", booking.Text, field.DisplayName, field.InternalName, booking.RecognitionSource, recognitionSource, final);
                                // On a developer machine the message also goes through WriteLog
                                // under "Debug", in addition to the info log entry below.
                                if (DebugTools.IsDeveloperPC())
                                {
                                    WriteLog(dontUpdateMessage, "Debug");
                                }
                                _log.Info(dontUpdateMessage);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Sets the validity of a field's stored results back to ValidityContainer.Default. Which
        /// results are reset depends on the source: default-value mapping data, XML training data,
        /// or the page results of the given source.
        /// </summary>
        private static void ResetOtherPageValues(Field field, RecognitionDocument recognitionDocument, RecognitionSource recognitionSource, RecognitionResult recognitionResult)
        {
            // When no result was chosen yet, nothing is reset, so earlier validity stays until a
            // result exists to carry the new one.
            if (recognitionResult == null) return;

            // Default-value results sit in XmlDefaultMappingData rather than on pages, so every
            // result there for this field id is reset.
            if (recognitionSource == RecognitionSource.DefaultValue)
            {
                var results = recognitionDocument.XmlDefaultMappingData.GetAllRecognitionResultsByFieldId(field.Id);
                foreach (var result in results)
                {
                    result.Validity = ValidityContainer.Default;
                }
            }
            else if (recognitionSource == RecognitionSource.XmlTraining)
            {
                // XML training results are kept apart as well, and all of them for this field id
                // are reset.
                var results = recognitionDocument.XmlTrainingData.GetAllRecognitionResultsByFieldId(field.Id);
                foreach (var result in results)
                {
                    result.Validity = ValidityContainer.Default;
                }
            }
            else
            {
                // For every other source, all pages and all result lists are searched. Only
                // results with this field id and this exact source are reset, so results from
                // other sources keep their validity.
                foreach (var page in recognitionDocument.Pages.Values)
                {
                    foreach (var itemInner in page.Results.Values)
                    {
                        foreach (var result in itemInner)
                        {
                            if (result.FieldId == field.Id && result.RecognitionSource == recognitionSource)
                            {
                                result.Validity = ValidityContainer.Default;
                            }
                        }
                    }
                }
            }
        }
    }
}

/*
 * Turns the recognized value of one document field into a typed entry on a
 * ValidationInputContainer, so that later validation sees each field in the slot and type it
 * expects. The public AddFieldToInput first picks a value, taking InternalValue or else non-blank
 * Text. For the "Doctype" field it swaps a numeric doctype id for the doctype's internal name. A
 * large switch then wraps the value in a ValidationInputField<T> and assigns it to the matching
 * container property. Sender-number fields also query the address service through the IoC kernel
 * to fill SenderNumber2, and time-base fields are cleaned by NormalizeTimeString. A private
 * overload does the same for vehicle properties keyed by the ValidationInputFieldProperties enum;
 * each assignment replaces whatever the slot held, so the last call for a slot wins.
 */
using System;
using System.Diagnostics;

using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.HumanReadableRepresentation.HTML;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.Services;
using valreza.Learning.Data.Cache;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Validation.Core.Input;

using Ninject;

namespace valreza.Recognition.LearningSolution.PrototypeMergingAndValidation {
    public partial class PrototypeValidator {

        /// <summary>
        /// Maps one recognized field, named by its internal field name, into the container. It
        /// returns without touching the container when there is no result or no usable value. A
        /// known name fills one slot, except the sender-number names, which can also fill
        /// SenderNumber2. An unknown name fills nothing and at most writes a log entry. The
        /// recognitionDocument is only read in the sender-number branch, as a fallback for the
        /// client id.
        /// </summary>
        public void AddFieldToInput(RecognitionDocument recognitionDocument, RecognitionResult recognitionResult, string internalNameOfField, ValidationInputContainer validationInputContainer) {
            // A null result adds nothing and leaves every slot as it was.
            if (recognitionResult == null)
                return;
            var recognitionResultValue = recognitionResult.InternalValue;
            // InternalValue takes precedence. Text is used only when InternalValue is null and
            // Text is not null, empty or whitespace, so a result whose Text is "   " and whose
            // InternalValue is null ends at the next guard.
            if (recognitionResultValue == null && !string.IsNullOrWhiteSpace(recognitionResult.Text))
                recognitionResultValue = recognitionResult.Text;
            // After this guard every case below starts from a non-null value. The only exception
            // is TimeBase/TimeBasePaint, which may build a field from a null changingValue.
            if (recognitionResultValue == null)
                return;
            // For the doctype field, the raw value is replaced by the doctype's internal name, but
            // only when DoctypeId is positive and both the service and the doctype resolve.
            // Ninject's TryGet yields null instead of throwing when no binding exists. In that
            // case, or when GetDoctype returns null, the raw recognized value is kept unchanged.
            if ("Doctype" == internalNameOfField) {
                if (recognitionResult.DoctypeId > 0) {
                    var doctypeService = IoC_Kernel.Kernel.Instance.TryGet<IDoctypeService>();
                    if (doctypeService != null) {
                        var doctype = doctypeService.GetDoctype(recognitionResult.DoctypeId);
                        if (doctype != null) {
                            recognitionResultValue = doctype.InternalName;
                        }
                    }
                }
            }

            // Every field built below receives this source and the full recognition result along
            // with the value, so each container entry keeps a link back to where it was
            // recognized.
            var source = recognitionResult.RecognitionSource;
            // Used only by the TimeBase and TimeBasePaint cases. It is declared per call, so a
            // value from an earlier call can never leak into a later one.
            object changingValue = null;
            // Matching is exact and case-sensitive on the internal field name, so "vat" does not
            // hit "VAT". Several names feed a slot with a different name, e.g. "Net" goes to Net1,
            // "Gross" to GrossTotal and "CarModel" to BasicType. When renaming a field, both the
            // case label and the target property must be checked.
            switch (internalNameOfField) {
                case "NetTotal":
                    validationInputContainer.NetTotal = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                // The plain "Net" name fills Net1; there is no separate Net slot.
                case "Net":
                    validationInputContainer.Net1 = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "Net2":
                    validationInputContainer.Net2 = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "Net3":
                    validationInputContainer.Net3 = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                // "VatTotal", "VAT" and "VAT2" fill VatTotal, Vat1 and Vat2 respectively; no third
                // VAT slot is filled from here.
                case "VatTotal":
                    validationInputContainer.VatTotal = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "VAT":
                    validationInputContainer.Vat1 = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "VAT2":
                    validationInputContainer.Vat2 = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "Gross":
                    validationInputContainer.GrossTotal = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "HouseholdServiceAmount":
                    validationInputContainer.HouseholdServiceAmount = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                // "PackagingAndShipping", "Shipping" and "Packaging" fill three different net
                // slots: PackagingAndDeliveryNet, DeliveryNet and PackagingNet.
                case "PackagingAndShipping":
                    validationInputContainer.PackagingAndDeliveryNet = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "InvoiceValueOfGoods":
                    validationInputContainer.CostOfGoodsNet = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "Shipping":
                    validationInputContainer.DeliveryNet = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "Packaging":
                    validationInputContainer.PackagingNet = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                // "Expenses" writes the same Net3 slot as "Net3". When both fields are recognized,
                // whichever is mapped later overwrites the other.
                case "Expenses":
                    validationInputContainer.Net3 = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "DiscountTotal":
                    validationInputContainer.SumDiscount = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "AdditionalChargeTotal":
                    validationInputContainer.SumAdditionalCharge = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "GoodWillTotal":
                    validationInputContainer.SumGoodwill = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "CostOfPainting":
                    validationInputContainer.SumPaint = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "CostOfAdditionalCosts":
                    validationInputContainer.SumAdditionalCosts = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "CostOfMaterial":
                    validationInputContainer.SumParts = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "CostOfLabour":
                    validationInputContainer.SumWages = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "UsedPartsTax":
                    validationInputContainer.UsedPartTax = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "OldPartsTaxBaseAmount":
                    validationInputContainer.OldPartsTaxBaseAmount = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "OldPartsTaxBaseAmountTenth":
                    validationInputContainer.OldPartsTaxBaseAmountTenth = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                // Like the amounts above, this is typed as decimal?, while the flag and status
                // fields that follow are typed as string.
                case "NoDecimalPlaceDiffValue":
                    validationInputContainer.NoDecimalPlaceDiffValue = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                // GrossEqualsNet and the four AmountCheck*Status fields are carried as strings,
                // not as booleans or enums.
                case "GrossEqualsNet":
                    validationInputContainer.GrossEqualsNet = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "AmountCheckDocumentStatus":
                    validationInputContainer.AmountCheckDocumentStatus = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "AmountCheckHeadStatus":
                    validationInputContainer.AmountCheckHeadStatus = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "AmountCheckAccountingTableStatus":
                    validationInputContainer.AmountCheckAccountingTableStatus = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "AmountCheckPositionTableStatus":
                    validationInputContainer.AmountCheckPositionTableStatus = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                // InvoiceDate, ReceiptDate and FirstLicensingDate use non-nullable DateTime, while
                // ServiceDate and ServiceDateEnd below use DateTime?.
                case "InvoiceDate":
                    validationInputContainer.InvoiceDate = new ValidationInputField<DateTime>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "InvoiceNumber":
                    validationInputContainer.InvoiceNumber = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "ReceiptDate":
                    validationInputContainer.ReceiptDate = new ValidationInputField<DateTime>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "FirstLicensingDate":
                    validationInputContainer.FirstLicenseDate = new ValidationInputField<DateTime>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                // "ServiceDate" and "ServiceDateEnd" fill PerformanceDate and PerformanceDateEnd.
                case "ServiceDate":
                    validationInputContainer.PerformanceDate = new ValidationInputField<DateTime?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "ServiceDateEnd":
                    validationInputContainer.PerformanceDateEnd = new ValidationInputField<DateTime?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                // Mileage is stored as a decimal amount, like the money fields.
                case "Mileage":
                    validationInputContainer.Mileage = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "CarManufacturer":
                    validationInputContainer.Manufacturer = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "ReleaseNumber":
                    validationInputContainer.ReleaseNumber = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "ExternalClientNumber":
                    validationInputContainer.ExternalClientNumber = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                // The debitor number is stored as ReceiverNo.
                case "DebitorNumber":
                    validationInputContainer.ReceiverNo = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                // Both the SupplierRefId property name and "PersonalAccount" fill SenderNumber.
                // The value is converted to its ToString() text first, so an IValueRow is stored
                // by its string form here. The row itself is still reachable in the "no mapping"
                // branch below.
                case nameof(RecognitionResult.SupplierRefId):
                case "PersonalAccount":
                    var senderNoString = (recognitionResultValue?.ToString() ?? "");
                    validationInputContainer.SenderNumber = new ValidationInputField<string>(internalNameOfField, senderNoString, false, source, recognitionResult);

                    // A blank sender string stops here. SenderNumber is still set (to the blank
                    // string), but SenderNumber2 is left untouched and nothing is logged.
                    if (!string.IsNullOrWhiteSpace(senderNoString)) {
                        // The result's own ClientId overrides the document's when it is positive.
                        // For example, document 7 with result 0 looks up client 7, and document 7
                        // with result 12 looks up client 12.
                        var clientId = recognitionDocument.ClientId;
                        if (recognitionResult.ClientId > 0) {
                            clientId = recognitionResult.ClientId;
                        }

                        // Without a positive client id there is no lookup. The else branch logs an
                        // error, and SenderNumber2 keeps its previous value.
                        if (clientId > 0) {
                            // Unlike the doctype lookup above, this uses Get rather than TryGet,
                            // so a missing IAddressService binding makes Ninject throw instead of
                            // skipping the lookup.
                            IAddressService addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
                            // The mapping is searched by the sender string, the resolved client,
                            // the result's ProfileId and the Sender address type.
                            var addressMapping = addressService.GetAddressMappingsByClientAndType(senderNoString, clientId, recognitionResult.ProfileId, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType.Sender);
                            if (addressMapping != null) {
                                // A found mapping always sets SenderNumber2. A null
                                // ExternalNumber2 becomes an empty string, so the slot ends up set
                                // but empty rather than null.
                                var senderNumber2 = addressMapping.ExternalNumber2 ?? string.Empty;
                                // The field name is the enum member's name, not the incoming
                                // internal field name, because SenderNumber2 has no recognized
                                // field of its own.
                                validationInputContainer.SenderNumber2 = new ValidationInputField<string>(ValidationInputFieldProperties.SenderNumber2.ToString(), senderNumber2, false, source, recognitionResult);
                            }
                            else {
                                // When no mapping exists and the value is a row, its "Absender2"
                                // row data fills SenderNumber2 as a fallback. For any other value
                                // type, SenderNumber2 is not touched. The error below is logged in
                                // both cases.
                                if (recognitionResultValue is IValueRow valueRow) {
                                    var abs2RowData = valueRow.TryGetRowData<string>("Absender2");
                                    validationInputContainer.SenderNumber2 = new ValidationInputField<string>(ValidationInputFieldProperties.SenderNumber2.ToString(), abs2RowData, false, source, recognitionResult);
                                }

                                // The message and the log call run even when the row fallback
                                // above did fill SenderNumber2.
                                var errorText = $"AbsenderMapping für {senderNoString} wurde auf ClientId: {recognitionResult.ClientId} nicht gefunden!";
                                _log.Error(errorText);
                                errorText.BreakIfDebuggerIsAttachedOnlyOnce();
                            }
                        }
                        else {
                            // Reached only when the sender string is non-blank but neither the
                            // document nor the result carries a positive ClientId.
                            var errorText = "ClientId not set but Sender is set: " + senderNoString;
                            _log.Error(errorText);
                            errorText.BreakIfDebuggerIsAttachedOnlyOnce();
                        }
                    }
                    break;
                // Only a string value or an IValueRow's Value is taken. Any other type leaves
                // changingValue null, and the TimeBase field is then built from null.
                case "TimeBase":
                    if (recognitionResultValue is string) {
                        changingValue = recognitionResultValue.ToString();
                    }
                    else if (recognitionResultValue is IValueRow) {
                        changingValue = ((IValueRow)recognitionResultValue).Value;
                    }
                    // Normalization always turns the value into a string. For example, "10:30 AW"
                    // becomes "10:30" before it is handed to the int? field.
                    if (changingValue != null) {
                        changingValue = NormalizeTimeString(changingValue);
                    }

                    // The cleaned text, not the original recognized value, is what goes into the
                    // field. The conversion to int? happens inside ValidationInputField.
                    validationInputContainer.TimeBase = new ValidationInputField<int?>(internalNameOfField, changingValue, false, source, recognitionResult);
                    break;
                // The same extraction and cleaning as TimeBase, applied to the paint time base.
                case "TimeBasePaint":
                    if (recognitionResultValue is string) {
                        changingValue = recognitionResultValue.ToString();
                    }
                    else if (recognitionResultValue is IValueRow) {
                        changingValue = ((IValueRow)recognitionResultValue).Value;
                    }

                    if (changingValue != null) {
                        changingValue = NormalizeTimeString(changingValue);
                    }

                    validationInputContainer.TimeBasePaint = new ValidationInputField<int?>(internalNameOfField, changingValue, false, source, recognitionResult);
                    break;
                // Order, delivery-note, job and reference numbers are passed through as IValueRow
                // without conversion, so row data stays available to validation.
                case "OrderNo":
                    validationInputContainer.OrderNo = new ValidationInputField<IValueRow>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "OrderCheckStatus":
                    validationInputContainer.OrderCheckStatus = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "DeliveryNoteNumber":
                    validationInputContainer.DeliveryNoteNumber = new ValidationInputField<IValueRow>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "DeliveryCheckStatus":
                    validationInputContainer.DeliveryCheckStatus = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "JobNumber":
                    validationInputContainer.JobNumber = new ValidationInputField<IValueRow>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "JobNumberCheckStatus":
                    validationInputContainer.JobNumberCheckStatus = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "MainJobNumber1":
                    validationInputContainer.MainJobNumber1 = new ValidationInputField<IValueRow>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "MainJobNumber2":
                    validationInputContainer.MainJobNumber2 = new ValidationInputField<IValueRow>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "MainJobNumber3":
                    validationInputContainer.MainJobNumber3 = new ValidationInputField<IValueRow>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "JobReference1":
                    validationInputContainer.JobReference1 = new ValidationInputField<IValueRow>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "JobReference2":
                    validationInputContainer.JobReference2 = new ValidationInputField<IValueRow>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "JobReference3":
                    validationInputContainer.JobReference3 = new ValidationInputField<IValueRow>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                // The NFA gross, net and VAT totals each have their own decimal? slots, kept apart
                // from the main totals.
                case "NFAGross":
                    validationInputContainer.NFAGross = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "NFANetTotal":
                    validationInputContainer.NFANetTotal = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "NFAVatTotal":
                    validationInputContainer.NFAVatTotal = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "UPE":
                    validationInputContainer.UPE = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "CarModel":
                    validationInputContainer.BasicType = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "CarModelVariant":
                    validationInputContainer.SubType = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                // The internal name contains hyphens, so it must be matched exactly as written.
                case "Dat-E-Code":
                    validationInputContainer.DATECode = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                // "TSN" fills TypeKeyNo and "HSN" fills ManufacturerKeyNo. These are the same
                // slots the private overload fills from the enum.
                case "TSN":
                    validationInputContainer.TypeKeyNo = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "HSN":
                    validationInputContainer.ManufacturerKeyNo = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "LicensePlateNo":
                    validationInputContainer.LicensePlateNo = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "VIN":
                    validationInputContainer.VIN = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "CalculatedPaintMaterial":
                    validationInputContainer.CalculatedPaintMaterial = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "TotalAvisGrossBeforeCashDiscount":
                    validationInputContainer.TotalAvisGrossBeforeCashDiscount = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "TotalAvisPositionCashDiscount":
                    validationInputContainer.TotalAvisPositionCashDiscount = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "TotalAvisGrossAfterCashDiscount":
                    validationInputContainer.TotalAvisGrossAfterCashDiscount = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "NetTotalWeight":
                    validationInputContainer.NetTotalWeight = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "GrossTotalWeight":
                    validationInputContainer.GrossTotalWeight = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                // "TaxRate" is matched on purpose and dropped: only TaxRate1 to TaxRate3 are
                // stored. Without this case the name would fall into default and could be logged
                // as unmapped.
                case "TaxRate":
                    break;
                case "TaxRate1":
                    validationInputContainer.TaxRate1 = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "TaxRate2":
                    validationInputContainer.TaxRate2 = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "TaxRate3":
                    validationInputContainer.TaxRate3 = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                // These four checks are stored as strings, mirroring the AmountCheck status
                // fields.
                case "SenderBankDataFromDbFoundOnDocument":
                    validationInputContainer.SenderBankDataFromDbFoundOnDocument = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "SenderTaxIdFromDbFoundOnDocument":
                    validationInputContainer.SenderTaxIdFromDbFoundOnDocument = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "SenderVatIdFromDbFoundOnDocument":
                    validationInputContainer.SenderVatIdFromDbFoundOnDocument = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "ReceiverVatIdFromDbFoundOnDocument":
                    validationInputContainer.ReceiverVatIdFromDbFoundOnDocument = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                // When the lookup at the top of the method succeeded, this slot receives the
                // doctype's internal name instead of the raw recognized value.
                case "Doctype":
                    validationInputContainer.Doctype = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "SubDoctype":
                    validationInputContainer.SubDoctype = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                // "CurrencyUnit" fills the Currency slot; "CurrencyUnitCalculated" keeps its own
                // slot.
                case "CurrencyUnit":
                    validationInputContainer.Currency = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "CurrencyUnitCalculated":
                    validationInputContainer.CurrencyUnitCalculated = new ValidationInputField<string>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                case "ExchangeRate":
                    validationInputContainer.ExchangeRate = new ValidationInputField<decimal?>(internalNameOfField, recognitionResultValue, false, source, recognitionResult);
                    break;
                // Unknown names are never stored. With a debugger attached, a debug line is
                // written. An error is logged only on developer machines, and only when the name
                // is one validation supports or an amount, so that a missing case for a relevant
                // field surfaces there.
                default:
                    if (Debugger.IsAttached) {
                        _log.DebugFormat("No Mapping for {0} in PrototypeValidator", internalNameOfField);
                    }

                    if (DebugTools.IsDeveloperPC()
                        || DebugTools.IsCurrentPc(DebugTools.CompanyPc.NotebookAlinNs)) {
                        if (IsSupportedByValidation(internalNameOfField)
                            || InternalNameFieldMapper.IsAmount(internalNameOfField)) {
                            _log.ErrorFormat("No Mapping for {0} in PrototypeValidator", internalNameOfField);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Strips every space, then every occurrence of "AW", "ZE" and "STD" anywhere in the text,
        /// not just at the end, and returns the result as a string. A null input yields "". Spaces
        /// go first, so "1 STD" becomes "1STD" and then "1".
        /// </summary>
        private static object NormalizeTimeString(object value) {
            var stringValue = value?.ToString() ?? "";
            //HRR '10:30 AW' or '10:30 ZE' (or 10:30 STD?) should be mapped to '10:30';
            stringValue = stringValue.Replace(" ", "");
            stringValue = stringValue.Replace("AW", "");
            stringValue = stringValue.Replace("ZE", "");
            stringValue = stringValue.Replace("STD", "");
            // The returned object is always a string, whatever type came in.
            value = stringValue;
            return value;
        }

        /// <summary>
        /// Fills a vehicle-related slot chosen by the enum, using the enum member name as the field
        /// name. The value is InternalValue, or Text when InternalValue is null. Unlike the public
        /// method there is no blank check and no null-result check, so the caller must pass a
        /// non-null result, and a field may be built from a null or blank Text.
        /// </summary>
        private void AddFieldToInput(RecognitionResult recognitionResult, ValidationInputContainer container, ValidationInputFieldProperties property) {
            switch (property) {
                case ValidationInputFieldProperties.BasicType:
                    container.BasicType = new ValidationInputField<string>(property.ToString(), recognitionResult.InternalValue ?? recognitionResult.Text, false, recognitionResult.RecognitionSource, recognitionResult);
                    break;
                case ValidationInputFieldProperties.BodyType:
                    container.BodyType = new ValidationInputField<string>(property.ToString(), recognitionResult.InternalValue ?? recognitionResult.Text, false, recognitionResult.RecognitionSource, recognitionResult);
                    break;
                case ValidationInputFieldProperties.DATECode:
                    container.DATECode = new ValidationInputField<string>(property.ToString(), recognitionResult.InternalValue ?? recognitionResult.Text, false, recognitionResult.RecognitionSource, recognitionResult);
                    break;
                case ValidationInputFieldProperties.EngineDisplacement:
                    // EngineDisplacement and EnginePerformance are typed decimal? and Doors is
                    // int?. Every other property here is stored as a string.
                    container.EngineDisplacement = new ValidationInputField<decimal?>(property.ToString(), recognitionResult.InternalValue ?? recognitionResult.Text, false, recognitionResult.RecognitionSource, recognitionResult);
                    break;
                case ValidationInputFieldProperties.Doors:
                    container.Doors = new ValidationInputField<int?>(property.ToString(), recognitionResult.InternalValue ?? recognitionResult.Text, false, recognitionResult.RecognitionSource, recognitionResult);
                    break;
                case ValidationInputFieldProperties.FuelType:
                    container.FuelType = new ValidationInputField<string>(property.ToString(), recognitionResult.InternalValue ?? recognitionResult.Text, false, recognitionResult.RecognitionSource, recognitionResult);
                    break;
                case ValidationInputFieldProperties.MainType:
                    container.MainType = new ValidationInputField<string>(property.ToString(), recognitionResult.InternalValue ?? recognitionResult.Text, false, recognitionResult.RecognitionSource, recognitionResult);
                    break;
                // Manufacturer, SubType, BasicType, DATECode, TypeKeyNo and ManufacturerKeyNo are
                // the same slots the public method fills from field names, so both paths overwrite
                // each other's values.
                case ValidationInputFieldProperties.Manufacturer:
                    container.Manufacturer = new ValidationInputField<string>(property.ToString(), recognitionResult.InternalValue ?? recognitionResult.Text, false, recognitionResult.RecognitionSource, recognitionResult);
                    break;
                case ValidationInputFieldProperties.EnginePerformance:
                    container.EnginePerformance = new ValidationInputField<decimal?>(property.ToString(), recognitionResult.InternalValue ?? recognitionResult.Text, false, recognitionResult.RecognitionSource, recognitionResult);
                    break;
                case ValidationInputFieldProperties.SubType:
                    container.SubType = new ValidationInputField<string>(property.ToString(), recognitionResult.InternalValue ?? recognitionResult.Text, false, recognitionResult.RecognitionSource, recognitionResult);
                    break;
                case ValidationInputFieldProperties.ManufacturerKeyNo:
                    container.ManufacturerKeyNo = new ValidationInputField<string>(property.ToString(), recognitionResult.InternalValue ?? recognitionResult.Text, false, recognitionResult.RecognitionSource, recognitionResult);
                    break;
                case ValidationInputFieldProperties.TypeKeyNo:
                    container.TypeKeyNo = new ValidationInputField<string>(property.ToString(), recognitionResult.InternalValue ?? recognitionResult.Text, false, recognitionResult.RecognitionSource, recognitionResult);
                    break;
                // Any enum member without a case here is logged as an error, and the container is
                // left unchanged.
                default:
                    _log.ErrorFormat("Keine Ausprägung für {0}", property.ToString());
                    break;
            }
        }
    }
}

/*
 * Copies recognized field results from the current completion session into a
 * ValidationInputContainer, and later pushes the container's validation results back out to the
 * form or the document. SetInputValueForField reads one result by internal field name, works out
 * an autocompleted flag and stores the value as a typed ValidationInputField on the container
 * property that the name maps to. SetValidationStatusForField reads that property back by the same
 * name and acts only when its state or value is flagged as changed. A changed result goes to the
 * matching form control through SetValidationResult, or, when no control exists, straight into a
 * DocumentField of the current document. The container passed to the constructor is the state both
 * directions share, so the name-to-property mapping in the two switches has to be kept in step.
 */
using System;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Completion.Validation;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.ValueObjects;
using valreza.Workflow.Core;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Ninject;
using FieldBehaviour = valreza.Learning.Domain.ValueObjects.FieldBehaviour;

namespace valreza.CompletionV2.WinForm.Tools
{
    /// <summary>
    /// Keeps one input container and one control container for its whole lifetime, both fixed at
    /// construction. Neither mapping method returns anything: each reads from or writes to those
    /// two objects, the session singleton and services resolved from the kernel.
    /// </summary>
    public class ValidationInputContainerMapper
    {
        #region Felder

        /// <summary>
        /// Shared by all instances. Warnings are written only on developer machines, debug text
        /// only when debug logging is enabled, and the missing-result and set-value messages are
        /// written at info level.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValidationInputContainerMapper));

        /// <summary>
        /// The container both directions work on. SetInputValueForField replaces its properties,
        /// and SetValidationStatusForField reads them back and applies only those whose state or
        /// value is flagged as changed.
        /// </summary>
        private readonly ValidationInputContainer _input;
        /// <summary>
        /// Searched by internal field name for the control that should show a validation result. A
        /// null from that lookup sends the result to the document field instead.
        /// </summary>
        private readonly CompletionControlContainer _completionControlContainer;
        #endregion

        
        #region Konstruktor

        /// <summary>
        /// Takes the two containers the mapper works on and stores them without copying, so changes
        /// made through the mapper are visible to anyone else holding the same instances.
        /// </summary>
        public ValidationInputContainerMapper(ValidationInputContainer input,
                                              CompletionControlContainer completionControlContainer)
        {
            // Both dependencies are checked once here, so the methods can use the fields without
            // null checks of their own.
            if (input == null) throw new ArgumentNullException("input");
            if (completionControlContainer == null) throw new ArgumentNullException("completionControlContainer");

            _input = input;
            _completionControlContainer = completionControlContainer;
        }

        #endregion


        /// <summary>
        /// Reads the session's current result for one field and stores it in the container property
        /// that the switch maps the name to, wrapped with the generic type the container expects. A
        /// name without a result is logged and skipped, and the container keeps its earlier value
        /// for it. A second group of known names is skipped on purpose. Any other name only
        /// produces a warning on developer machines. Two names can share a property (Net3 and
        /// Expenses), and then the later call decides what validation sees.
        /// </summary>
        public void SetInputValueForField(string internalNameOfField)
        {
            // Fetched from the session singleton on each call rather than kept in a field, so
            // every call reads whatever programmability the session holds at that moment.
            ICompletionProgrammability _completionProgrammability = CompletionSession.Instance.CompletionProgrammability;

            // A session that is not ready does not stop the mapping. It only triggers a single
            // debugger break, and execution carries on with whatever GetFieldResult returns.
            if (_completionProgrammability.InitializationState != InitializationState.Ready)
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
            }

            // The result carries the internal value, the recognition source, the validity and, for
            // the doctype, the doctype id used below.
            var result = _completionProgrammability.GetFieldResult(internalNameOfField);

            if (result == null)
            {
                // A missing result is logged and the method returns before the switch, so the
                // container property for this name is neither created nor cleared.
                _log.InfoFormat("No Result of {0} for Validation", internalNameOfField);
                return;
            }

            // The raw internal value goes unchanged into most wrappers below. Only the Doctype
            // branch replaces it, and the SupplierRefId and SenderNumber2 cases turn it into a
            // string.
            object val = result.CompletionInternalValue;

            // For the Doctype field, the value handed to validation is replaced by the internal
            // name of the doctype looked up from result.DoctypeId. If there is no id or no doctype
            // is found, the original internal value is kept.
            if ("Doctype" == internalNameOfField)
            {
                // The doctype service is resolved from the kernel only when this branch runs, so
                // other fields never need it registered.
                IDoctypeService doctypeService = Kernel.Instance.Get<IDoctypeService>();
                // Only positive ids are looked up. A DoctypeId of 0 or less skips the service call
                // and leaves val as the raw internal value.
                if (result.DoctypeId > 0)
                {
                    // A lookup that returns null keeps the raw value in val rather than passing
                    // null on.
                    Doctype doctype = doctypeService.GetDoctype(result.DoctypeId);
                    if (doctype != null)
                        val = doctype.InternalName;
                }
            }
            

            // The recognition source is passed unchanged into every wrapper and also feeds the
            // autocompleted flag below.
            var rs = result.RecognitionSource;
            // A field counts as autocompleted only if it has a validity and either that validity
            // came from Validation or the field was recognized by doctype context. Example:
            // Validity null with source ByDoctypeContext gives false, because the null check is
            // evaluated first. Validity from another source with ByDoctypeContext gives true.
            var autocompleted = result.Validity != null && (result.Validity.Source == ValiditySource.Validation || rs == RecognitionSource.ByDoctypeContext);

            // Each case chooses a container property and the generic type that property expects,
            // and passes the same name, value, autocompleted flag and source. Adding a field
            // therefore means adding the container property, a case here and a matching case in
            // SetValidationStatusForField.
            switch (internalNameOfField)
            {
                #region set

                // Amount fields are wrapped as decimal?, so a missing amount can be held as null
                // in the container.
                case "HouseholdServiceAmount":
                    _input.HouseholdServiceAmount = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                // Several field names differ from their container property names (Gross fills
                // GrossTotal, Net fills Net1, VAT fills Vat1). The reverse switch has to use the
                // same pairs.
                case "Gross":
                    _input.GrossTotal = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "Net":
                    _input.Net1 = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "Net2":
                    _input.Net2 = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                // Net3 and Expenses fall through to the same property. If both are mapped in one
                // run, whichever is processed last is what validation sees for Net3.
                case "Net3":
                case "Expenses":
                    _input.Net3 = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "NetTotal":
                    _input.NetTotal = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "VAT":
                    _input.Vat1 = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "VAT2":
                    _input.Vat2 = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                // VAT3 has a case but assigns nothing. Its value never reaches the container, and
                // because the case exists it does not reach the default warning either.
                case "VAT3":
                    break;
                case "UsedPartsTax":
                    _input.UsedPartTax = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "OldPartsTaxBaseAmount":
                    _input.OldPartsTaxBaseAmount = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                // Stored under its own property, next to OldPartsTaxBaseAmount. The reverse switch
                // reads each of the two back separately.
                case "OldPartsTaxBaseAmountTenth":
                    _input.OldPartsTaxBaseAmountTenth = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "NoDecimalPlaceDiffValue":
                    _input.NoDecimalPlaceDiffValue = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "VatTotal":
                    _input.VatTotal = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                // Packaging and shipping come as a combined amount and as two separate amounts,
                // and each goes to its own Net property in the container.
                case "PackagingAndShipping":
                    _input.PackagingAndDeliveryNet = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "Packaging":
                    _input.PackagingNet = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "Shipping":
                    _input.DeliveryNet = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                // InvoiceValueOfGoods is stored as CostOfGoodsNet, and the reverse switch reads it
                // back under the same name.
                case "InvoiceValueOfGoods":
                    _input.CostOfGoodsNet = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;                
                // VIN is kept as text rather than an amount, so the wrapper is typed string.
                case "VIN":
                    _input.VIN = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                // The totals from here on go to Sum-prefixed properties (discount, additional
                // charge, goodwill, paint, additional costs, parts, wages). The reverse switch
                // uses the same pairs.
                case "DiscountTotal":
                    _input.SumDiscount = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "AdditionalChargeTotal":
                    _input.SumAdditionalCharge = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "GoodWillTotal":
                    _input.SumGoodwill = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "CostOfPainting":
                    _input.SumPaint = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "CostOfAdditionalCosts":
                    _input.SumAdditionalCosts = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "CostOfMaterial":
                    _input.SumParts = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "CostOfLabour":
                    _input.SumWages = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;

                case "LicensePlateNo":
                    _input.LicensePlateNo = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                // InvoiceDate, ReceiptDate and FirstLicensingDate use a non-nullable DateTime
                // wrapper, while ServiceDate and ServiceDateEnd use DateTime?. The wrapper type
                // has to match the container property exactly.
                case "InvoiceDate":
                    _input.InvoiceDate = new ValidationInputField<DateTime>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "InvoiceNumber":
                    _input.InvoiceNumber = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ReceiptDate":
                    _input.ReceiptDate = new ValidationInputField<DateTime>(internalNameOfField, val, autocompleted, rs);
                    break;
                // FirstLicensingDate fills FirstLicenseDate, and ServiceDate and ServiceDateEnd
                // fill the PerformanceDate pair.
                case "FirstLicensingDate":
                    _input.FirstLicenseDate = new ValidationInputField<DateTime>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ServiceDate":
                    _input.PerformanceDate = new ValidationInputField<DateTime?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ServiceDateEnd":
                    _input.PerformanceDateEnd = new ValidationInputField<DateTime?>(internalNameOfField, val, autocompleted, rs);
                    break;
                // Mileage is wrapped as decimal? like the money amounts, not as an integer.
                case "Mileage":
                    _input.Mileage = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "CarManufacturer":
                    _input.Manufacturer = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ReleaseNumber":
                    _input.ReleaseNumber = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;

                // DebitorNumber is stored under ReceiverNo, and the reverse switch reads
                // ReceiverNo back for DebitorNumber.
                case "DebitorNumber":
                    _input.ReceiverNo = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;

                // SupplierRefId is turned into a string and stored as SenderNumber. When that
                // string is not blank, it also drives a lookup of the sender's address mapping,
                // which fills SenderNumber2 in the same call.
                case "SupplierRefId":
                    // Example: an internal value of 4711 becomes "4711", and null becomes "",
                    // which also skips the mapping lookup below because it is blank.
                    string supNo = val?.ToString() ?? "";
                    _input.SenderNumber = new ValidationInputField<string>(internalNameOfField, supNo, autocompleted, rs);

                    //Kundennummer beim Absender für diesen Sender
                    if (!String.IsNullOrWhiteSpace(supNo))
                    {

                        // The address service is resolved only for a non-blank supplier number, so
                        // empty suppliers cause no service call.
                        IAddressService _adressService = Kernel.Instance.Get<IAddressService>();
                        // The lookup key is the supplier number, the container's ClientId, the id
                        // of the profile chosen in the session and the Sender address type. When
                        // no mapping is found, SenderNumber2 keeps whatever it held before.
                        AddressMapping firstMapping =
                            _adressService
                                .GetAddressMappingsByClientAndType(supNo, _input.ClientId, CompletionSession.Instance.ChosenProfile.Id, AddressType.Sender);

                        if (firstMapping != null)
                        {
                            // A mapping without a second external number still overwrites
                            // SenderNumber2, with an empty string, so an earlier value does not
                            // survive a successful lookup.
                            string sn2 = firstMapping.ExternalNumber2 ?? string.Empty;

                            // The field is named with the literal SenderNumber2, not with the name
                            // being processed, and it takes over the autocompleted flag and
                            // recognition source of SupplierRefId.
                            _input.SenderNumber2 = new ValidationInputField<string>("SenderNumber2", sn2, autocompleted, rs);
                        }
                    }
                    break;


                // A direct SenderNumber2 result uses the same null-to-empty conversion. If both
                // this name and SupplierRefId are mapped, whichever runs last decides the stored
                // value.
                case "SenderNumber2":
                    string supNo2 = val?.ToString() ?? "";
                    _input.SenderNumber2 = new ValidationInputField<string>(internalNameOfField, supNo2, autocompleted, rs);
                    break;

                // Order, delivery note, job and reference numbers are typed as IValueRow rather
                // than string, so the container holds the row object the completion value refers
                // to.
                case "OrderNo":
                    _input.OrderNo = new ValidationInputField<IValueRow>(internalNameOfField, val, autocompleted, rs);
                    break;

                case "DeliveryNoteNumber":
                    _input.DeliveryNoteNumber = new ValidationInputField<IValueRow>(internalNameOfField, val, autocompleted, rs);
                    break;

                case "JobNumber":
                    _input.JobNumber = new ValidationInputField<IValueRow>(internalNameOfField, val, autocompleted, rs);
                    break;

                case "MainJobNumber1":
                    _input.MainJobNumber1 = new ValidationInputField<IValueRow>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "MainJobNumber2":
                    _input.MainJobNumber2 = new ValidationInputField<IValueRow>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "MainJobNumber3":
                    _input.MainJobNumber3 = new ValidationInputField<IValueRow>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "JobReference1":
                    _input.JobReference1 = new ValidationInputField<IValueRow>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "JobReference2":
                    _input.JobReference2 = new ValidationInputField<IValueRow>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "JobReference3":
                    _input.JobReference3 = new ValidationInputField<IValueRow>(internalNameOfField, val, autocompleted, rs);
                    break;

                // Both time bases are typed int?, unlike the other numeric fields here, which use
                // decimal?.
                case "TimeBase":
                    _input.TimeBase = new ValidationInputField<int?>(internalNameOfField, val, autocompleted, rs);
                    break;

                case "TimeBasePaint":
                    _input.TimeBasePaint = new ValidationInputField<int?>(internalNameOfField, val, autocompleted, rs);
                    break;

                //NFA (nicht gelabelt)

                case "NFAGross":
                    // These three totals are kept apart from Gross, NetTotal and VatTotal in
                    // properties of their own.
                    _input.NFAGross = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "NFANetTotal":
                    _input.NFANetTotal = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "NFAVatTotal":
                    _input.NFAVatTotal = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;

                // The payment amounts and their four modifications each map one-to-one onto a
                // property of the same name.
                case "AmountForPaymentGross":
                    _input.AmountForPaymentGross = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "AmountForPaymentNet":
                    _input.AmountForPaymentNet = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "AmountForPaymentModification1":
                    _input.AmountForPaymentModification1 = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "AmountForPaymentModification2":
                    _input.AmountForPaymentModification2 = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "AmountForPaymentModification3":
                    _input.AmountForPaymentModification3 = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "AmountForPaymentModification4":
                    _input.AmountForPaymentModification4 = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;

                // The three TotalAvis amounts and the two weights likewise map to properties of
                // the same name, all typed decimal?.
                case "TotalAvisGrossBeforeCashDiscount":
                    _input.TotalAvisGrossBeforeCashDiscount = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "TotalAvisPositionCashDiscount":
                    _input.TotalAvisPositionCashDiscount = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "TotalAvisGrossAfterCashDiscount":
                    _input.TotalAvisGrossAfterCashDiscount = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "GrossTotalWeight":
                    _input.GrossTotalWeight = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "NetTotalWeight":
                    _input.NetTotalWeight = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;


                //Abladaressen

                case "ExternalClientNumber":
                    // ExternalClientNumber is written into the container here, but
                    // SetValidationStatusForField lists it among the skipped names, so no
                    // validation result is ever applied back to it.
                    _input.ExternalClientNumber = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;

                // The numbered organization fields map name for name onto string properties, for
                // the company side and for the receiver side.
                case "CompanyOrganizationvalreZa2":
                    _input.CompanyOrganizationvalreZa2 = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "CompanyOrganizationvalreZa3":
                    _input.CompanyOrganizationvalreZa3 = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "CompanyOrganizationvalreZa4":
                    _input.CompanyOrganizationvalreZa4 = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "CompanyOrganizationvalreZa5":
                    _input.CompanyOrganizationvalreZa5 = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "CompanyOrganizationvalreZa6":
                    _input.CompanyOrganizationvalreZa6 = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "CompanyOrganizationvalreZa7":
                    _input.CompanyOrganizationvalreZa7 = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ReceiverOrganizationvalreZa2":
                    _input.ReceiverOrganizationvalreZa2 = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ReceiverOrganizationvalreZa3":
                    _input.ReceiverOrganizationvalreZa3 = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ReceiverOrganizationvalreZa4":
                    _input.ReceiverOrganizationvalreZa4 = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ReceiverOrganizationvalreZa5":
                    _input.ReceiverOrganizationvalreZa5 = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ReceiverOrganizationvalreZa6":
                    _input.ReceiverOrganizationvalreZa6 = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ReceiverOrganizationvalreZa7":
                    _input.ReceiverOrganizationvalreZa7 = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                // The receiver name and address parts are stored as separate string properties,
                // each under its own name.
                case "ReceiverName":
                    _input.ReceiverName = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ReceiverStreet":
                    _input.ReceiverStreet = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ReceiverCity":
                    _input.ReceiverCity = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ReceiverZip":
                    _input.ReceiverZip = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ReceiverCountry":
                    _input.ReceiverCountry = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ReceiverCompany":
                    _input.ReceiverCompany = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ReceiverSalutation":
                    _input.ReceiverSalutation = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ReceiverTitle":
                    _input.ReceiverTitle = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ReceiverFirstName":
                    _input.ReceiverFirstName = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ReceiverSurname":
                    _input.ReceiverSurname = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ReceiverDepartment":
                    _input.ReceiverDepartment = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ReceiverDescription":
                    _input.ReceiverDescription = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;


                //aus doubletten

                case "SenderBankDataFromDbFoundOnDocument":
                    // These FromDb fields are stored as single strings. The bank data found on the
                    // document is a separate collection that this method does not fill.
                    _input.SenderBankDataFromDbFoundOnDocument = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "SenderTaxIdFromDbFoundOnDocument":
                    _input.SenderTaxIdFromDbFoundOnDocument = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "SenderVatIdFromDbFoundOnDocument":
                    _input.SenderVatIdFromDbFoundOnDocument = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "ReceiverVatIdFromDbFoundOnDocument":
                    _input.ReceiverVatIdFromDbFoundOnDocument = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;

                // When the doctype lookup above succeeded, val already holds the doctype's
                // internal name instead of the raw value.
                case "Doctype":
                    _input.Doctype = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;

                case "SubDoctype":
                    _input.SubDoctype = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                
                // CurrencyUnit goes to Currency. CurrencyUnitCalculated is stored as well, but the
                // reverse switch returns null for it, so it never updates a control or the
                // document.
                case "CurrencyUnit":
                    _input.Currency = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "CurrencyUnitCalculated":
                    _input.CurrencyUnitCalculated = new ValidationInputField<string>(internalNameOfField, val, autocompleted, rs);
                    break;

                // Only the numbered tax rates are mapped. TaxRate and the TaxRateKey names are in
                // the skipped group below.
                case "TaxRate1":
                    _input.TaxRate1 = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "TaxRate2":
                    _input.TaxRate2 = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                case "TaxRate3":
                    _input.TaxRate3 = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;

                // ExchangeRate is wrapped as decimal?, like the amounts.
                case "ExchangeRate":
                    _input.ExchangeRate = new ValidationInputField<decimal?>(internalNameOfField, val, autocompleted, rs);
                    break;
                #endregion

                #region nope
                //Geht hier nicht!
                case "AccountingPeriod":
                // Every name in this group ends at one shared break, so it neither touches the
                // container nor reaches the default warning.
                case "AssignedUser":
                case "BankDataCheckStatus":
                case "BankDataCheckText":
                case "Barcode":
                case "CarEquipment":
                case "CarEquipmentText":
                case "CarModel":
                case "CarModelVariant":
                case "CarSpecialEqipment":
                case "CarSpecialEqipmentText":
                case "CarStandardEquipment":
                case "CarStandardEquipmentText":
                case "HSN":
                case "TSN":
                case "CostCentre":
                case "CostCentre2":
                case "CostObject":
                case "Custom":
                case "DeliveryCheckText":
                case "DeliveryNoteNumberOK":
                case "DocumentIssue":
                case "EUErwerb":
                case "EUErwerb_Suchfeld":
                case "FactualCheckDeliveryCheckAmountStatus":
                case "FactualCheckDeliveryCheckLockedStatus":
                case "FactualCheckDeliveryCheckNumberOnDocumentStatus":
                case "FactualCheckDeliveryCheckSenderStatus":
                case "FactualCheckJobNumberCheckAmountStatus":
                case "FactualCheckJobNumberCheckLockedStatus":
                case "FactualCheckJobNumberCheckNumberInReferenceSystemUniqueStatus":
                case "FactualCheckJobNumberCheckNumberOnDocumentStatus":
                case "FactualCheckJobNumberCheckRowmatchStatus":
                case "FactualCheckJobNumberCheckSenderStatus":
                case "FactualCheckJobNumberCheckServicePeriodStatus":
                case "FactualCheckJobNumberRowCheckAmountStatus":
                case "FactualCheckJobNumberRowCheckLockedStatus":
                case "FactualCheckJobNumberRowCheckNumberInReferenceSystemUniqueStatus":
                case "FactualCheckJobNumberRowCheckNumberOnDocumentStatus":
                case "FactualCheckJobNumberRowCheckQuantityStatus":
                case "FactualCheckJobNumberRowCheckRowmatchStatus":
                case "FactualCheckJobNumberRowCheckSenderStatus":
                case "FactualCheckJobNumberRowCheckServicePeriodStatus":
                case "FactualCheckJobNumberRowCheckUnitPriceAmountStatus":
                case "FactualCheckOrderCheckAmountStatus":
                case "FactualCheckOrderCheckLockedStatus":
                case "FactualCheckOrderCheckNumberOnDocumentStatus":
                case "FactualCheckOrderCheckSenderStatus":
                case "FactualCheckOrderCheckServicePeriodStatus":
                case "FactualCheckOrderRowCheckAmountStatus":
                case "FactualCheckOrderRowCheckLockedStatus":
                case "FactualCheckOrderRowCheckNumberOnDocumentStatus":
                case "FactualCheckOrderRowCheckQuantityStatus":
                case "FactualCheckOrderRowCheckRowmatchStatus":
                case "FactualCheckOrderRowCheckSenderStatus":
                case "FactualCheckOrderRowCheckServicePeriodStatus":
                case "FactualCheckStatus":
                case "FactualCheckText":
                case "FormalCheckGrossTotalExistsText":
                case "FormalCheckInvoiceDateExistsText":
                case "FormalCheckInvoiceNumberExistsText":
                case "FormalCheckReceiverExistsText":
                case "FormalCheckSenderExistsText":
                case "FormalCheckServiceDateExistsText":
                case "FormalCheckStatus":
                case "FormalCheckTaxRateExistsText":
                case "FormalCheckTaxValueExistsText":
                case "FormalCheckText":
                case "FormalCheckVatIdOrTaxNoExistsText":
                case "ImpersonalAccount":
                case "JobNumberCheckStatus":
                case "JobNumberCheckText":
                case "OrderCheckStatus":
                case "OrderCheckText":
                case "OrderNoOK":
                case "13b_Suchfeld":
                case "PaymentCDiscount1Percent":
                case "PaymentCDiscount1ToDate":
                case "PaymentCDiscount2Percent":
                case "PaymentCDiscount2ToDate":
                case "PaymentCDiscount3Percent":
                case "PaymentCDiscount3ToDate":
                case "PaymentConditionDocument":
                case "PaymentConditionFibu":
                case "PaymentDueDate":
                case "PaymentValueDate":
                case "ReceiverOfInvoice":
                case "PostingAccount":
                case "PostingText":
                case "PostingText2":
                case "PriceDate":
                case "Project":
                case "Quantity":
                case "ReceiverOfGoods":
                case "ReceiverRegion":
                case "ReceiverVatIdFromDbFoundOnDocument_TEXT":
                case "SenderBankDataFoundOnDocument":
                case "SenderBankDataFromDbFoundOnDocument_TEXT":
                case "SenderGroup":
                case "SenderOfGoods":
                case "Sentence":
                //Tax from LAW
                case "TAX_LAW_INVOICEDATE_OK":
                case "TAX_LAW_INVOICEDATE_TEXT":
                case "TAX_LAW_INVOICENO_OK":
                case "TAX_LAW_INVOICENO_TEXT":
                case "TAX_LAW_RECEIVER_OK":
                case "TAX_LAW_RECEIVER_TEXT":
                case "TAX_LAW_SENDER_OK":
                case "TAX_LAW_SENDER_TEXT":
                case "TAX_LAW_SERVICEDATE_OK":
                case "TAX_LAW_SERVICEDATE_TEXT":
                case "TAX_LAW_TAXRATE_OK":
                case "TAX_LAW_TAXRATE_TEXT":
                case "TAX_LAW_TOTAL_AMOUNT_OK":
                case "TAX_LAW_TOTAL_AMOUNT_TEXT":
                case "TAX_LAW_VAT_OR_TAXNO_OK":
                case "TAX_LAW_VAT_OR_TAXNO_TEXT":
                case "TAX_LAW_VAT_VALUE_OK":
                case "TAX_LAW_VAT_VALUE_TEXT":
                // The unnumbered TaxRate and the rate keys are skipped, while TaxRate1 to TaxRate3
                // above are mapped.
                case "TaxRate":
                case "TaxRateKey":
                case "TaxRateKey1":
                case "TaxRateKey2":
                case "TaxRateKey3":
                case "TotalDiscountRate":
                case "Undefined":
                case "UPE":
                case "UserDefined1":
                case "UserDefined10":
                case "UserDefined11":
                case "UserDefined12":
                case "UserDefined13":
                case "UserDefined14":
                case "UserDefined15":
                case "UserDefined16":
                case "UserDefined17":
                case "UserDefined18":
                case "UserDefined19":
                case "UserDefined2":
                case "UserDefined20":
                case "UserDefined21":
                case "UserDefined22":
                case "UserDefined23":
                case "UserDefined24":
                case "UserDefined25":
                case "UserDefined3":
                case "UserDefined4":
                case "UserDefined5":
                case "UserDefined6":
                case "UserDefined7":
                case "UserDefined8":
                case "UserDefined9":
                case "UStG14":
                case "UStG14_Text":
                // ReceiverVatId and VatIdOfSender are skipped here, while the
                // FromDbFoundOnDocument variants above are mapped.
                case "ReceiverVatId":
                case "VatIdOfSender":
                case "WorkflowStep1Comment":
                case "WorkflowStep1State":
                case "WorkflowStep1User":
                case "WorkflowStep2Comment":
                case "WorkflowStep2State":
                case "WorkflowStep2User":
                case "WorkflowStep3Comment":
                case "WorkflowStep3State":
                case "WorkflowStep3User":
                case "WorkflowStep4Comment":
                case "WorkflowStep4State":
                case "WorkflowStep4User":
                case "WorkflowStep5Comment":
                case "WorkflowStep5State":
                case "WorkflowStep5User":
                    //bereits autom. gefüllt
                    break;
                #endregion

                // A name listed nowhere above only logs a warning, and only on a developer
                // machine. Elsewhere the field stays out of the container without any message.
                default:
                    if (DebugTools.IsDeveloperPC())
                        _log.WarnFormat("Auspraegung für {0} fehlt (break input set!) SetInputValueForField()", internalNameOfField);
                    break;
            }


        }


        /// <summary>
        /// Reads one container field back, converts it to an object-typed field and, if its state
        /// or value changed, applies it. It goes to the matching control through
        /// SetValidationResult, or directly to a DocumentField of the current document when no
        /// control exists. Skipped names return at once, and unlisted names fall back to a search
        /// by name over all container fields. Each case calls GetAsObjectField on the container
        /// property, so that property has to be non-null when this runs.
        /// </summary>
        public void SetValidationStatusForField(string internalNameOfField)
        {
            // Stays null when a case has nothing to apply. After the switch, null leads only to a
            // debug message.
            ValidationInputField<object> valiAsObj;

            // The names mostly mirror SetInputValueForField, with some differences.
            // ExternalClientNumber is skipped here, and ArticleCheckStatus, OrderCheckStatus,
            // DeliveryCheckStatus and JobNumberCheckStatus are read here although
            // SetInputValueForField never writes them.
            switch (internalNameOfField)
            {
                #region get

                // Every get case converts a typed container field into a
                // ValidationInputField<object>, so the code after the switch can handle all types
                // the same way.
                case "HouseholdServiceAmount":
                    valiAsObj = _input.HouseholdServiceAmount.GetAsObjectField();
                    break;

                case "NetTotal":
                    valiAsObj = _input.NetTotal.GetAsObjectField();
                    break;
                case "VatTotal":
                    valiAsObj = _input.VatTotal.GetAsObjectField();
                    break;

                case "Net":
                    valiAsObj = _input.Net1.GetAsObjectField();
                    break;

                case "Net2":
                    valiAsObj = _input.Net2.GetAsObjectField();
                    break;

                // As on the input side, Net3 and Expenses share one property, so both names
                // receive the same result.
                case "Net3":
                case "Expenses":
                    valiAsObj = _input.Net3.GetAsObjectField();
                    break;

                case "Gross":
                    valiAsObj = _input.GrossTotal.GetAsObjectField();
                    break;

                case "VAT":
                    valiAsObj = _input.Vat1.GetAsObjectField();
                    break;

                // VIN is read from its string property. Its position among the amount cases does
                // not matter to the switch.
                case "VIN":
                    valiAsObj = _input.VIN.GetAsObjectField();
                    break;

                case "VAT2":
                    valiAsObj = _input.Vat2.GetAsObjectField();
                    break;

                case "PackagingAndShipping":
                    valiAsObj = _input.PackagingAndDeliveryNet.GetAsObjectField();
                    break;
                case "Packaging":
                    valiAsObj = _input.PackagingNet.GetAsObjectField();
                    break;
                case "Shipping":
                    valiAsObj = _input.DeliveryNet.GetAsObjectField();
                    break;

                case "InvoiceValueOfGoods":
                    valiAsObj = _input.CostOfGoodsNet.GetAsObjectField();
                    break;


                case "DiscountTotal":
                    valiAsObj = _input.SumDiscount.GetAsObjectField();
                    break;

                case "AdditionalChargeTotal":
                    valiAsObj = _input.SumAdditionalCharge.GetAsObjectField();
                    break;

                case "GoodWillTotal":
                    valiAsObj = _input.SumGoodwill.GetAsObjectField();
                    break;
                case "CostOfPainting":
                    valiAsObj = _input.SumPaint.GetAsObjectField();
                    break;
                case "CostOfMaterial":
                    valiAsObj = _input.SumParts.GetAsObjectField();
                    break;
                case "CostOfAdditionalCosts":
                    valiAsObj = _input.SumAdditionalCosts.GetAsObjectField();
                    break;
                case "CostOfLabour":
                    valiAsObj = _input.SumWages.GetAsObjectField();
                    break;

                // The tax-related amounts read back the same properties that SetInputValueForField
                // filled under these names.
                case "UsedPartsTax":
                    valiAsObj = _input.UsedPartTax.GetAsObjectField();
                    break;
                case "OldPartsTaxBaseAmount":
                    valiAsObj = _input.OldPartsTaxBaseAmount.GetAsObjectField();
                    break;
                case "OldPartsTaxBaseAmountTenth":
                    valiAsObj = _input.OldPartsTaxBaseAmountTenth.GetAsObjectField();
                    break;
                case "NoDecimalPlaceDiffValue":
                    valiAsObj = _input.NoDecimalPlaceDiffValue.GetAsObjectField();
                    break;

                case "LicensePlateNo":
                    valiAsObj = _input.LicensePlateNo.GetAsObjectField();
                    break;
                // Non-nullable and nullable date fields are both boxed into the object-typed
                // field, so the check after the switch sees them alike.
                case "InvoiceDate":
                    valiAsObj = _input.InvoiceDate.GetAsObjectField();
                    break;
                case "InvoiceNumber":
                    valiAsObj = _input.InvoiceNumber.GetAsObjectField();
                    break;
                case "ReceiptDate":
                    valiAsObj = _input.ReceiptDate.GetAsObjectField();
                    break;
                case "FirstLicensingDate":
                    valiAsObj = _input.FirstLicenseDate.GetAsObjectField();
                    break;
                case "ServiceDate":
                    valiAsObj = _input.PerformanceDate.GetAsObjectField();
                    break;
                case "ServiceDateEnd":
                    valiAsObj = _input.PerformanceDateEnd.GetAsObjectField();
                    break;
                case "Mileage":
                    valiAsObj = _input.Mileage.GetAsObjectField();
                    break;
                case "CarManufacturer":
                    valiAsObj = _input.Manufacturer.GetAsObjectField();
                    break;
                case "ReleaseNumber":
                    valiAsObj = _input.ReleaseNumber.GetAsObjectField();
                    break;

                // DebitorNumber reads ReceiverNo, matching the pair on the input side.
                case "DebitorNumber":
                    valiAsObj = _input.ReceiverNo.GetAsObjectField();
                    break;

                // ArticleCheckStatus is only read here; SetInputValueForField has no case that
                // writes it.
                case "ArticleCheckStatus":
                    valiAsObj = _input.ArticleCheckStatus.GetAsObjectField();
                    break;


                case "CompanyOrganizationvalreZa2":
                    valiAsObj = _input.CompanyOrganizationvalreZa2.GetAsObjectField();
                    break;
                case "CompanyOrganizationvalreZa3":
                    valiAsObj = _input.CompanyOrganizationvalreZa3.GetAsObjectField();
                    break;
                case "CompanyOrganizationvalreZa4":
                    valiAsObj = _input.CompanyOrganizationvalreZa4.GetAsObjectField();
                    break;
                case "CompanyOrganizationvalreZa5":
                    valiAsObj = _input.CompanyOrganizationvalreZa5.GetAsObjectField();
                    break;
                case "CompanyOrganizationvalreZa6":
                    valiAsObj = _input.CompanyOrganizationvalreZa6.GetAsObjectField();
                    break;
                case "CompanyOrganizationvalreZa7":
                    valiAsObj = _input.CompanyOrganizationvalreZa7.GetAsObjectField();
                    break;
                case "ReceiverOrganizationvalreZa2":
                    valiAsObj = _input.ReceiverOrganizationvalreZa2.GetAsObjectField();
                    break;
                case "ReceiverOrganizationvalreZa3":
                    valiAsObj = _input.ReceiverOrganizationvalreZa3.GetAsObjectField();
                    break;
                case "ReceiverOrganizationvalreZa4":
                    valiAsObj = _input.ReceiverOrganizationvalreZa4.GetAsObjectField();
                    break;
                case "ReceiverOrganizationvalreZa5":
                    valiAsObj = _input.ReceiverOrganizationvalreZa5.GetAsObjectField();
                    break;
                case "ReceiverOrganizationvalreZa6":
                    valiAsObj = _input.ReceiverOrganizationvalreZa6.GetAsObjectField();
                    break;
                case "ReceiverOrganizationvalreZa7":
                    valiAsObj = _input.ReceiverOrganizationvalreZa7.GetAsObjectField();
                    break;
                case "ReceiverName":
                    valiAsObj = _input.ReceiverName.GetAsObjectField();
                    break;
                case "ReceiverStreet":
                    valiAsObj = _input.ReceiverStreet.GetAsObjectField();
                    break;
                case "ReceiverCity":
                    valiAsObj = _input.ReceiverCity.GetAsObjectField();
                    break;
                case "ReceiverZip":
                    valiAsObj = _input.ReceiverZip.GetAsObjectField();
                    break;
                case "ReceiverCountry":
                    valiAsObj = _input.ReceiverCountry.GetAsObjectField();
                    break;
                case "ReceiverCompany":
                    valiAsObj = _input.ReceiverCompany.GetAsObjectField();
                    break;
                case "ReceiverSalutation":
                    valiAsObj = _input.ReceiverSalutation.GetAsObjectField();
                    break;
                case "ReceiverTitle":
                    valiAsObj = _input.ReceiverTitle.GetAsObjectField();
                    break;
                case "ReceiverFirstName":
                    valiAsObj = _input.ReceiverFirstName.GetAsObjectField();
                    break;
                case "ReceiverSurname":
                    valiAsObj = _input.ReceiverSurname.GetAsObjectField();
                    break;
                case "ReceiverDepartment":
                    valiAsObj = _input.ReceiverDepartment.GetAsObjectField();
                    break;
                case "ReceiverDescription":
                    valiAsObj = _input.ReceiverDescription.GetAsObjectField();
                    break;


                // The number fields return their IValueRow wrappers. The check status names that
                // follow each have their own container property.
                case "OrderNo":
                    valiAsObj = _input.OrderNo.GetAsObjectField();
                    break;
                // The status and text names of the order check both read OrderCheckStatus, so one
                // result feeds both controls.
                case "OrderCheckStatus":
                case "OrderCheckText":
                    valiAsObj = _input.OrderCheckStatus.GetAsObjectField();
                    break;

                case "DeliveryNoteNumber":
                    valiAsObj = _input.DeliveryNoteNumber.GetAsObjectField();
                    break;
                // The delivery check status and text names likewise share DeliveryCheckStatus.
                case "DeliveryCheckStatus":
                case "DeliveryCheckText":
                    valiAsObj = _input.DeliveryCheckStatus.GetAsObjectField();
                    break;

                case "JobNumber":
                    valiAsObj = _input.JobNumber.GetAsObjectField();
                    break;
                case "MainJobNumber1":
                    valiAsObj = _input.MainJobNumber1.GetAsObjectField();
                    break;
                case "MainJobNumber2":
                    valiAsObj = _input.MainJobNumber2.GetAsObjectField();
                    break;
                case "MainJobNumber3":
                    valiAsObj = _input.MainJobNumber3.GetAsObjectField();
                    break;
                case "JobReference1":
                    valiAsObj = _input.JobReference1.GetAsObjectField();
                    break;
                case "JobReference2":
                    valiAsObj = _input.JobReference2.GetAsObjectField();
                    break;
                case "JobReference3":
                    valiAsObj = _input.JobReference3.GetAsObjectField();
                    break;
                // The job number check status and text names share JobNumberCheckStatus in the
                // same way.
                case "JobNumberCheckStatus":
                case "JobNumberCheckText":
                    valiAsObj = _input.JobNumberCheckStatus.GetAsObjectField();
                    break;

                // SupplierRefId reads SenderNumber back. SenderNumber2 has no case here and falls
                // through to the default search by name.
                case "SupplierRefId":
                    valiAsObj = _input.SenderNumber.GetAsObjectField();
                    break;

                case "TimeBase":
                    valiAsObj = _input.TimeBase.GetAsObjectField();
                    break;

                case "TimeBasePaint":
                    valiAsObj = _input.TimeBasePaint.GetAsObjectField();
                    break;


                //NFA (nicht gelabelt)

                case "NFANetTotal":
                    // These three totals are read from their own properties, separate from the
                    // regular totals.
                    valiAsObj = _input.NFANetTotal.GetAsObjectField();
                    break;
                case "NFAVatTotal":
                    valiAsObj = _input.NFAVatTotal.GetAsObjectField();
                    break;
                case "NFAGross":
                    valiAsObj = _input.NFAGross.GetAsObjectField();
                    break;

                case "AmountForPaymentGross":
                    valiAsObj = _input.AmountForPaymentGross.GetAsObjectField();
                    break;
                case "AmountForPaymentNet":
                    valiAsObj = _input.AmountForPaymentNet.GetAsObjectField();
                    break;
                case "AmountForPaymentModification1":
                    valiAsObj = _input.AmountForPaymentModification1.GetAsObjectField();
                    break;
                case "AmountForPaymentModification2":
                    valiAsObj = _input.AmountForPaymentModification2.GetAsObjectField();
                    break;
                case "AmountForPaymentModification3":
                    valiAsObj = _input.AmountForPaymentModification3.GetAsObjectField();
                    break;
                case "AmountForPaymentModification4":
                    valiAsObj = _input.AmountForPaymentModification4.GetAsObjectField();
                    break;

                case "TotalAvisGrossBeforeCashDiscount":
                    valiAsObj = _input.TotalAvisGrossBeforeCashDiscount.GetAsObjectField();
                    break;
                case "TotalAvisPositionCashDiscount":
                    valiAsObj = _input.TotalAvisPositionCashDiscount.GetAsObjectField();
                    break;
                case "TotalAvisGrossAfterCashDiscount":
                    valiAsObj = _input.TotalAvisGrossAfterCashDiscount.GetAsObjectField();
                    break;
                case "NetTotalWeight":
                    valiAsObj = _input.NetTotalWeight.GetAsObjectField();
                    break;
                case "GrossTotalWeight":
                    valiAsObj = _input.GrossTotalWeight.GetAsObjectField();
                    break;

                // Only TaxRate1 to TaxRate3 are read. TaxRate and the rate keys are in the skipped
                // group below.
                case "TaxRate1":
                    valiAsObj = _input.TaxRate1.GetAsObjectField();
                    break;
                case "TaxRate2":
                    valiAsObj = _input.TaxRate2.GetAsObjectField();
                    break;
                case "TaxRate3":
                    valiAsObj = _input.TaxRate3.GetAsObjectField();
                    break;


                case "SenderBankDataFromDbFoundOnDocument":
                    valiAsObj = _input.SenderBankDataFromDbFoundOnDocument.GetAsObjectField();
                    break;

                // Bank data found on the document is held as a collection, so one combined field
                // is built from it. The values of the non-null entries are de-duplicated and
                // joined with commas, and the first non-null entry supplies the recognition source
                // and the validity. Example: entries with values A, B, A plus a null entry give
                // "A,B".
                case "SenderBankDataFoundOnDocument":
                    valiAsObj = null;
                    // A null or empty collection leaves valiAsObj null, and the method ends with
                    // only the debug message after the switch.
                    if (_input.SenderBankDataFoundOnDocument != null && _input.SenderBankDataFoundOnDocument.Any())
                    {
                        // This check is needed because a collection holding only nulls passes Any
                        // but gives nothing to build from.
                        ValidationInputField<string> first = _input.SenderBankDataFoundOnDocument.FirstOrDefault(x => x != null);

                        if (first != null)
                        {

                            // Duplicates collapse before joining, so the same account found twice
                            // appears once in the combined text.
                            string joinnedValue = String.Join(",", _input.SenderBankDataFoundOnDocument.Where(x => x != null).Select(x => x.Value).Distinct());
                            // The combined field is marked as not user input, and its validity is
                            // copied from the first entry. Whether it then counts as changed
                            // depends on that copied state and on ValidationInputField itself.
                            valiAsObj = new ValidationInputField<string>("SenderBankDataFoundOnDocument", joinnedValue, isUserInput: false, recognitionSource: first.RecognitionSource)
                                {
                                    Validity = first.Validity
                                }.GetAsObjectField();
                        }
                    }
                    break;
                case "SenderTaxIdFromDbFoundOnDocument":
                    valiAsObj = _input.SenderTaxIdFromDbFoundOnDocument.GetAsObjectField();
                    break;
                case "SenderVatIdFromDbFoundOnDocument":
                    valiAsObj = _input.SenderVatIdFromDbFoundOnDocument.GetAsObjectField();
                    break;
                case "ReceiverVatIdFromDbFoundOnDocument":
                    valiAsObj = _input.ReceiverVatIdFromDbFoundOnDocument.GetAsObjectField();
                    break;

                // The Doctype field is read and then replaced by null, so Doctype never leaves
                // this method with a result and only produces the debug message.
                case "Doctype":
                    valiAsObj = _input.Doctype.GetAsObjectField();

                    valiAsObj = null;
                    break;

                // SubDoctype, unlike Doctype, is returned and applied normally.
                case "SubDoctype":
                    valiAsObj = _input.SubDoctype.GetAsObjectField();
                    break;

                // CurrencyUnit reads Currency, matching the pair on the input side.
                case "CurrencyUnit":
                    valiAsObj = _input.Currency.GetAsObjectField();
                    break;

                // CurrencyUnitCalculated yields no result here, even though the input side stores
                // it.
                case "CurrencyUnitCalculated":
                    valiAsObj = null;
                    break;

                // ExchangeRate is the last field read back one-to-one.
                case "ExchangeRate":
                    valiAsObj = _input.ExchangeRate.GetAsObjectField();
                    break;
                #endregion

                #region nix

                // These names return at once, without the null debug message that other empty
                // results produce after the switch.
                case "AccountingPeriod":
                case "AssignedUser":
                case "BankDataCheckStatus":
                case "BankDataCheckText":
                case "Barcode":
                case "CarEquipment":
                case "CarEquipmentText":
                case "CarModel":
                case "CarModelVariant":
                case "CarSpecialEqipment":
                case "CarSpecialEqipmentText":
                case "CarStandardEquipment":
                case "CarStandardEquipmentText":
                case "HSN":
                case "TSN":
                case "CostCentre":
                case "CostCentre2":
                case "CostObject":
                case "Custom":
                case "DeliveryNoteNumberOK":
                case "DocumentIssue":
                case "EUErwerb":
                case "EUErwerb_Suchfeld":
                // ExternalClientNumber sits in this group, so a value stored for it on the input
                // side is never applied back.
                case "ExternalClientNumber":
                case "FactualCheckDeliveryCheckAmountStatus":
                case "FactualCheckDeliveryCheckLockedStatus":
                case "FactualCheckDeliveryCheckNumberInReferenceSystemUniqueStatus":
                case "FactualCheckDeliveryCheckNumberOnDocumentStatus":
                case "FactualCheckDeliveryCheckSenderStatus":
                case "FactualCheckJobNumberCheckAmountStatus":
                case "FactualCheckJobNumberCheckLockedStatus":
                case "FactualCheckJobNumberCheckNumberInReferenceSystemUniqueStatus":
                case "FactualCheckJobNumberCheckNumberOnDocumentStatus":
                case "FactualCheckJobNumberCheckRowmatchStatus":
                case "FactualCheckJobNumberCheckSenderStatus":
                case "FactualCheckJobNumberCheckServicePeriodStatus":
                case "FactualCheckJobNumberRowCheckAmountStatus":
                case "FactualCheckJobNumberRowCheckLockedStatus":
                case "FactualCheckJobNumberRowCheckNumberInReferenceSystemUniqueStatus":
                case "FactualCheckJobNumberRowCheckNumberOnDocumentStatus":
                case "FactualCheckJobNumberRowCheckQuantityStatus":
                case "FactualCheckJobNumberRowCheckRowmatchStatus":
                case "FactualCheckJobNumberRowCheckSenderStatus":
                case "FactualCheckJobNumberRowCheckServicePeriodStatus":
                case "FactualCheckJobNumberRowCheckUnitPriceAmountStatus":
                case "FactualCheckOrderCheckAmountStatus":
                case "FactualCheckOrderCheckLockedStatus":
                case "FactualCheckOrderCheckNumberInReferenceSystemUniqueStatus":
                case "FactualCheckOrderCheckNumberOnDocumentStatus":
                case "FactualCheckOrderCheckSenderStatus":
                case "FactualCheckOrderCheckServicePeriodStatus":
                case "FactualCheckOrderRowCheckAmountStatus":
                case "FactualCheckOrderRowCheckLockedStatus":
                case "FactualCheckOrderRowCheckNumberInReferenceSystemUniqueStatus":
                case "FactualCheckOrderRowCheckNumberOnDocumentStatus":
                case "FactualCheckOrderRowCheckQuantityStatus":
                case "FactualCheckOrderRowCheckRowmatchStatus":
                case "FactualCheckOrderRowCheckSenderStatus":
                case "FactualCheckOrderRowCheckServicePeriodStatus":
                case "FactualCheckStatus":
                case "FactualCheckText":
                case "FormalCheckGrossTotalExistsText":
                case "FormalCheckInvoiceDateExistsText":
                case "FormalCheckInvoiceNumberExistsText":
                case "FormalCheckReceiverExistsText":
                case "FormalCheckSenderExistsText":
                case "FormalCheckServiceDateExistsText":
                case "FormalCheckStatus":
                case "FormalCheckTaxRateExistsText":
                case "FormalCheckTaxValueExistsText":
                case "FormalCheckText":
                case "FormalCheckVatIdOrTaxNoExistsText":
                case "ImpersonalAccount":
                case "OrderNoOK":
                case "13b_Suchfeld":
                case "PaymentCDiscount1Percent":
                case "PaymentCDiscount1ToDate":
                case "PaymentCDiscount2Percent":
                case "PaymentCDiscount2ToDate":
                case "PaymentCDiscount3Percent":
                case "PaymentCDiscount3ToDate":
                case "PaymentConditionDocument":
                case "PaymentConditionFibu":
                case "PaymentDueDate":
                case "PaymentValueDate":
                case "ReceiverOfInvoice":
                case "PostingAccount":
                case "PostingText":
                case "PostingText2":
                case "PriceDate":
                case "Project":
                case "Quantity":
                case "ReceiverOfGoods":
                case "ReceiverRegion":
                case "ReceiverVatIdFromDbFoundOnDocument_TEXT":
                case "SenderBankDataFromDbFoundOnDocument_TEXT":
                case "SenderGroup":
                case "SenderOfGoods":
                case "Sentence":
                //Tax from LAW
                case "TAX_LAW_INVOICEDATE_OK":
                case "TAX_LAW_INVOICEDATE_TEXT":
                case "TAX_LAW_INVOICENO_OK":
                case "TAX_LAW_INVOICENO_TEXT":
                case "TAX_LAW_RECEIVER_OK":
                case "TAX_LAW_RECEIVER_TEXT":
                case "TAX_LAW_SENDER_OK":
                case "TAX_LAW_SENDER_TEXT":
                case "TAX_LAW_SERVICEDATE_OK":
                case "TAX_LAW_SERVICEDATE_TEXT":
                case "TAX_LAW_TAXRATE_OK":
                case "TAX_LAW_TAXRATE_TEXT":
                case "TAX_LAW_TOTAL_AMOUNT_OK":
                case "TAX_LAW_TOTAL_AMOUNT_TEXT":
                case "TAX_LAW_VAT_OR_TAXNO_OK":
                case "TAX_LAW_VAT_OR_TAXNO_TEXT":
                case "TAX_LAW_VAT_VALUE_OK":
                case "TAX_LAW_VAT_VALUE_TEXT":
                // TaxRate and the rate keys are skipped, while the numbered rates are handled
                // above.
                case "TaxRate":
                case "TaxRateKey":
                case "TaxRateKey1":
                case "TaxRateKey2":
                case "TaxRateKey3":
                case "TotalDiscountRate":
                case "Undefined":
                case "UPE":
                case "UserDefined1":
                case "UserDefined10":
                case "UserDefined11":
                case "UserDefined12":
                case "UserDefined13":
                case "UserDefined14":
                case "UserDefined15":
                case "UserDefined16":
                case "UserDefined17":
                case "UserDefined18":
                case "UserDefined19":
                case "UserDefined2":
                case "UserDefined20":
                case "UserDefined21":
                case "UserDefined22":
                case "UserDefined23":
                case "UserDefined24":
                case "UserDefined25":
                case "UserDefined3":
                case "UserDefined4":
                case "UserDefined5":
                case "UserDefined6":
                case "UserDefined7":
                case "UserDefined8":
                case "UserDefined9":
                case "UStG14":
                case "UStG14_Text":
                case "ReceiverVatId":
                case "VatIdOfSender":
                case "WorkflowStep1Comment":
                case "WorkflowStep1State":
                case "WorkflowStep1User":
                case "WorkflowStep2Comment":
                case "WorkflowStep2State":
                case "WorkflowStep2User":
                case "WorkflowStep3Comment":
                case "WorkflowStep3State":
                case "WorkflowStep3User":
                case "WorkflowStep4Comment":
                case "WorkflowStep4State":
                case "WorkflowStep4User":
                case "WorkflowStep5Comment":
                case "WorkflowStep5State":
                case "WorkflowStep5User":
                    //bereits autom. gefüllt
                    valiAsObj = null;
                    return;

                #endregion

                // An unlisted name is searched among all container fields by Name. A match is
                // still applied, with a developer-only warning that its case is missing, and no
                // match leaves valiAsObj null.
                default:
                    // FirstOrDefault takes the first field with that name, so if two fields share
                    // a name, only the first is used.
                    var dd = this._input.GetAllFields().FirstOrDefault(x => x.Name == internalNameOfField);
                    if (dd != null)
                    {
                        // The fallback converts the match the same way the explicit cases do, so
                        // whatever follows does not depend on how the field was found.
                        valiAsObj = dd.GetAsObjectField();
                        if (DebugTools.IsDeveloperPC())
                        {
                            _log.WarnFormat("Mögliche Auspraegung für {0} fehlt in SetValidationStatus:",
                                            internalNameOfField);
                        }
                    }
                    else
                    {
                        if (DebugTools.IsDeveloperPC())
                        {
                            _log.WarnFormat("Keine Auspraegung für {0} in SetValidationStatus:", internalNameOfField);
                        }
                        // Set so that the null handling after the switch reports the name as not
                        // covered.
                        valiAsObj = null;
                    }

                    break;
            }


            // A non-null result is applied only if its state or value changed, so a field with
            // neither change is left alone.
            if (valiAsObj != null)
            {
                if (valiAsObj.StateChanged || valiAsObj.ValueChanged)
                {
                    // The control is looked up by the same internal name the switch used, so a
                    // renamed control or field name breaks this link.
                    IFieldCompletionControl control =
                        _completionControlContainer.GetByInternalNameOfField(internalNameOfField);

                    // With a control present, SetValidationResult decides whether the new status
                    // may replace the control's status.
                    if (control != null)
                    {
                        SetValidationResult(control, valiAsObj);
                    }
                    else
                    {
                        // A missing control is only logged at debug level, and the result then
                        // goes to the document below.
                        if (_log.IsDebugEnabled)
                        {
                            _log.DebugFormat("Kein Control für {0} vorhanden.", internalNameOfField);
                        }
                        //evtl. existiert aber ein Feld im Dokument und es muss gefüllt und validiert gesichert werden

                        IFieldService _fieldService = Kernel.Instance.Get<IFieldService>();
                        // Without a control, the field definition is looked up by internal name so
                        // that the value and validity can still be saved on the document. An
                        // unknown name stops here and nothing is stored.
                        Field fld = _fieldService.GetFieldByInternalName(internalNameOfField);
                        if (fld != null)
                        {
                            // Uses the session's current document at call time, the same singleton
                            // source the input side reads from.
                            DocumentContainer document = CompletionSession.Instance.CurrentDocument;
                            // Creates the document field if the document lacks it, so a validated
                            // value can be saved even for a field that is never shown.
                            DocumentField know = document.GetOrCreateDocumentField(fld);

                            // State and value are applied independently. A state-only change
                            // updates the validity and leaves the stored value as it was, and a
                            // value-only change keeps the old validity.
                            if (valiAsObj.StateChanged)
                            {
                                know.Validity = valiAsObj.Validity;
                            }
                            if (valiAsObj.ValueChanged)
                            {
                                // Starts from the validated value. The next check can replace it
                                // for one kind of field.
                                object newValue = valiAsObj.Value;

                                // For factual-check header status text fields, the validity
                                // message is stored instead of the field's value.
                                if (InternalNameFieldMapper.IsFactualCheckHeaderStatusTextField(fld.InternalName))
                                {
                                    newValue = valiAsObj.Validity.Message;
                                }

                                // Each value written this way is logged, giving a trace of
                                // document fields changed without a control.
                                _log.InfoFormatOrConsole(string.Format("Set {0} to {1} ({2})", newValue, fld.DisplayName, internalNameOfField));
                                // The new value is stored on the document field.
                                know.Set(newValue);
                            }
                        } 
                    } 

                }
            }
            else
            {
                if (_log.IsDebugEnabled)
                {
                    _log.DebugFormat("{0} ist nicht durch die Validierung abgedeckt!", internalNameOfField);
                }
            }

        }

        /// <summary>
        /// Applies one validation result to one control, but only when the status engine allows the
        /// control's current validity to be replaced by the new one for the control's linked field.
        /// In both outcomes the control's info text is set to the new validity's message. It is
        /// static and uses no mapper state, only the engine resolved from the kernel.
        /// </summary>
        public static void SetValidationResult(IFieldCompletionControl control, ValidationInputField<object> valiAsObj)
        {
            // Only the control is checked. The result is used without a check and has to carry a
            // validity.
            if (control == null) throw new ArgumentNullException("control");

            ICanStatusBeChangedEngine engine = Kernel.Instance.Get<ICanStatusBeChangedEngine>();
            // The engine is given the field, the current validity and the proposed validity, and
            // its answer decides between the two branches below.
            bool ok = engine.CanBeChangedByValidation(control.LinkedField, control.Validity, valiAsObj.Validity);

            if (ok)
            {
                // The new validity is set before any text is changed, so SetText below runs with
                // the new status already in place.
                control.Validity = valiAsObj.Validity;

                // Only controls that expose a CompletionInternalValue can be tested for emptiness.
                // Other controls reach the text update only when the value changed.
                var cmappable = control as ICanBeMappedForValidation;

                // The text is updated if the value changed, or if the validity is safe and the
                // control is mappable and empty (null or an empty string). Example: safe validity,
                // mappable control with a null internal value, ValueChanged false: the text is
                // filled. The same result on a control that already holds a value changes only the
                // status and the info text.
                if ((valiAsObj.Validity.IsSafe() && cmappable != null && (cmappable.CompletionInternalValue == null || cmappable.CompletionInternalValue.ToString() == "")) || valiAsObj.ValueChanged)
                {
                    //z.b. externe Doctypeeeorr. - wird dann gelöscht!
                    if (!valiAsObj.Validity.IsSafe() && control.Behavior == FieldBehaviour.CompletionFieldBehavior.OnlySelectableFromList)
                    {
                        // This branch is reachable only through ValueChanged, because the other
                        // half of the outer condition requires a safe validity. A control limited
                        // to list selection is then cleared instead of being given the validator's
                        // value.
                        control.Validity = valiAsObj.Validity;

                        control.SetText(string.Empty, null, null);

                    }
                    else
                    {
                        // A non-null value is shown as text, passed on as the value with the new
                        // validity, and raises a completion-changed notification. A null value
                        // clears the control without those extras.
                        object value = valiAsObj.Value;
                        if (value != null)
                        {
                            control.SetText(value.ToString(), null, value, cStatus: valiAsObj.Validity, informCompletionChanged: true);
                        }
                        else
                        {
                            control.SetText(string.Empty, null, null);
                        }
                    }
                }
                // The message is set after any text change, so the info text always reflects the
                // result that was just applied.
                control.ValidationInfoText = valiAsObj.Validity.Message;
            }
            else
            {
                // The control keeps its current validity, and the log shows the blocked change
                // from the old status to the new one.
                _log.DebugFormat("Currentstatus for {0} cannot be changed from {1} to {2}", control.FieldName,
                                 control.Validity, valiAsObj.Validity);
                // The new message is shown even though the status was not changed, so the control
                // can show the validator's remark next to an unchanged status.
                control.ValidationInfoText = valiAsObj.Validity.Message;
            }
        }

    }

}

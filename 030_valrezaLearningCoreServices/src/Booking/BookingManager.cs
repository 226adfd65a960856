/*
 * Builds the accounting rows of a line-item table from the document's recognized single-field
 * results: net, VAT and gross amounts, tax rates and keys, currency and posting text.
 * CheckToFillBookingTable is the entry point. It decides from the required fields and profile
 * settings whether rows may be made, then maps the recognized totals onto up to three tax slots.
 * CreateAccountingRow writes one row per slot and split index, after which extra rows come from
 * used-part tax, net parts or goods and delivery, and decimal-place differences. FillTaxRate then
 * completes or checks each row's tax rate, empty cells are filled from field values, and
 * SolveCentDiffs checks the sums. The helpers keep no instance state; they read and write field
 * results through the base class and change only the table passed in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.FormatProvider;
using valreza.Learning.Domain.ValueObjects;
using valreza.Workflow.Core;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Workflow;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Exceptions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Translation;
using valreza.Workflow.Core.Util;
using Ninject;

namespace valreza.Learning.Core.Services.Booking
{
    /// <summary>
    /// Reads and writes the current document's field results through the ProgrammabilityHelper base
    /// (GetFieldResult, GetOrCreateFieldResult, SetFieldValue, WriteLog, AllFieldsSafe,
    /// IsSaveStateOkForDarkProcessing). It resolves field, value-list, tax-rate, doctype and client
    /// services from the Ninject kernel inside each call rather than holding them in fields.
    /// </summary>
    public class BookingManager : ProgrammabilityHelper
    {
        /// <summary>
        /// One logger for the type, shared by the instance methods and the static helpers alike.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(BookingManager));

        /// <summary>
        /// Only forwards to the base constructor; a clientId of 0 and a null profile are handed on
        /// unchanged.
        /// </summary>
        public BookingManager(IProgrammabilityBase programmabilityBase, int clientId = 0, Profile profile = null) : base(programmabilityBase, clientId, profile)
        {
        }

        /// <summary>
        /// prüft ob alle für die Erzeugung notwendigen Felder mindestens 2 als Validierungsstatus haben
        /// </summary>
        /// <param name="profile">das Profil, in welchem gesetzt werden kann, welche die Pflichtfelder sind </param>
        /// <returns>trifft alle Prüfungen zu </returns>
        private bool AllRequiredFieldsAreSafe(Profile profile)
        {
            // The values of this profile setting name the fields that must pass the AllFieldsSafe
            // check before booking rows may be built.
            var requiredFields = profile.GetCustomSettingValues(ProfileCustomSettingConstants.ACCOUNTING_CREATE_ROWS_IF_FOLLOWING_FIELDS_ARE_SAVE);

            var listRequiredFields = requiredFields.ToList();
            // An empty setting falls back to checking Gross alone, so a profile with nothing
            // configured still needs a passing gross amount.
            if (listRequiredFields.Count == 0)
            {
                listRequiredFields.Add("Gross");
            }

            // AllFieldsSafe in the base class decides per listed field; its result selects the
            // whole path taken by CheckToFillBookingTable.
            var result = AllFieldsSafe(listRequiredFields);
            return result;
        }

        /// <summary>
        /// Fills an empty booking table and returns true only when rows were built and the cent
        /// check passed. A table that already has rows is left alone, and the required-field result
        /// is returned instead. The optional flag, like the matching profile setting, allows
        /// building even when required fields fail. That path builds only one row and resets the
        /// validity of the tax-key fields.
        /// </summary>
        public bool CheckToFillBookingTable(int clientId, Doctype doctype, LineItemDataTable table, ValidityContainer validity4Doctype,
            Profile profile, bool createRowIfNotAllValuesAreSave = false)
        {
            try
            {
                // The required-field result is computed first because every later branch depends
                // on it. The profile setting is read only when the fields fail and the caller did
                // not already pass true, so a true argument cannot be switched off by the profile.
                var allRequiredFieldsAreSafe = AllRequiredFieldsAreSafe(profile);
                bool createRowIfNotAllValuesAreSaveWithUnsaveValues = false;
                if(!allRequiredFieldsAreSafe && !createRowIfNotAllValuesAreSave)
                    createRowIfNotAllValuesAreSave = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ACCOUNTING_CREATE_BOOKINGROW_IN_RECOGNITION_IF_NOT_ALL_VALUES_SAVE, false);

                // This second setting only matters when building without all required fields. Its
                // default is the current flag, which is true here, so unless the profile turns it
                // off, CreateAccountingRow will take amounts regardless of their own validity in
                // the first grid.
                if (createRowIfNotAllValuesAreSave)
                {
                    createRowIfNotAllValuesAreSaveWithUnsaveValues = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ACCOUNTING_CREATE_BOOKINGROW_WITH_NON_SAVE_VALUES, createRowIfNotAllValuesAreSave);
                }

                // Both services are passed down to almost every helper below, so they are resolved
                // once here rather than per row.
                var fieldService = Kernel.Instance.Get<IFieldService>();
                var valueListService = Kernel.Instance.Get<IValueListService>();

                // Gives an empty string for clientId 0 or less; otherwise it is the client's
                // external number, used to pick client-specific profile settings before global
                // ones.
                var externalClientNumber = GetExternalClientNumber(clientId);
                var currencyField = fieldService.GetFieldByInternalName("CurrencyUnit");
                // The currency cache is built from the first value list of the CurrencyUnit field;
                // a field without any list makes First throw, which the outer catch turns into a
                // false result.
                var currencyList = valueListService.CreateDatabaseSearchCache(currencyField.ValueListIds.First());

                // The fallback to a new DocumentField means the default currency below can still
                // be computed even when no result object exists, though then only SetFieldValue
                // reaches the document.
                DocumentField result4CurrencyUnit = GetOrCreateFieldResult("CurrencyUnit") ?? new DocumentField();
                // Only a blank currency gets the default, so a recognized or entered currency is
                // never replaced here.
                if (string.IsNullOrWhiteSpace(result4CurrencyUnit.Text))
                {
                    this.SetDefaultCurrency(profile, externalClientNumber, currencyList, result4CurrencyUnit, currencyField, clientId);
                }

                // Posting text is prepared before the empty-table check, so it is updated even on
                // calls that end early because rows already exist.
                DocumentField result4PostingText = this.GetAndSetPostingText(profile);
                // Only an empty table is built; a table with rows skips to the closing log and
                // returns the required-field result.
                if (table.Rows.Count == 0)
                {
                    // Building needs either passing required fields or permission to build without
                    // them; otherwise the method logs and returns false with the table untouched.
                    if (allRequiredFieldsAreSafe || createRowIfNotAllValuesAreSave)
                    {
                        // GetFieldResult can give null for these fields and later code checks for
                        // that. The tax-key and tax-rate slot fields use GetOrCreateFieldResult
                        // instead, because CreateAccountingRow reads them without null checks.
                        DocumentField result4Net1 = GetFieldResult("Net");
                        DocumentField result4Net2 = GetFieldResult("Net2");
                        DocumentField result4Net3 = GetFieldResult("Net3");
                        DocumentField result4Net = GetFieldResult("NetTotal");
                        DocumentField result4NoDecimalPlaceDiffValue = GetFieldResult("NoDecimalPlaceDiffValue");
                        DocumentField result4UsedPartTax = GetFieldResult("UsedPartsTax");
                        DocumentField result4OldPartsTaxBaseAmount = GetFieldResult("OldPartsTaxBaseAmount");

                        DocumentField result4Vat1 = GetFieldResult("VAT");
                        DocumentField result4Vat2 = GetFieldResult("VAT2");
                        DocumentField result4Vat3 = GetFieldResult("VAT3");
                        DocumentField result4VatTotal = GetFieldResult("VatTotal");

                        DocumentField result4Gross = GetFieldResult("Gross");
                        DocumentField result4TaxRate = GetFieldResult("TaxRate");
                        DocumentField result4TaxRateKey = GetFieldResult("TaxRateKey");
                        DocumentField result4TaxRateKey1 = GetOrCreateFieldResult("TaxRateKey1");
                        DocumentField result4TaxRateKey2 = GetOrCreateFieldResult("TaxRateKey2");
                        DocumentField result4TaxRateKey3 = GetOrCreateFieldResult("TaxRateKey3");

                        DocumentField result4TaxRate1 = GetOrCreateFieldResult("TaxRate1");
                        DocumentField result4TaxRate2 = GetOrCreateFieldResult("TaxRate2");
                        DocumentField result4TaxRate3 = GetOrCreateFieldResult("TaxRate3");

                        // A missing doctype is replaced by the profile's default, because
                        // formatting and the credit-note sign logic below both need one.
                        doctype = doctype ?? Kernel.Instance.Get<IDoctypeService>()
                                      .GetDefaultDoctype(profile);
                        var taxRateService = Kernel.Instance.Get<ITaxRateService>();
                        // The container holds the profile's three tax rates with their
                        // alternatives for this client; it drives both the slot choice here and
                        // GetVatRowIndex later.
                        var taxRateContainer = taxRateService.GetTaxRateContainer(profile, clientId);

                        decimal? taxRate = null;
                        // A tax rate can only be derived when both NetTotal and VatTotal exist.
                        // Otherwise the recognized TaxRate field value is used as the rate, with
                        // no mapping of totals onto slots.
                        if (result4Net != null && result4VatTotal != null)
                        {
                            var taxRates = taxRateContainer.GetList();
                            // GetTaxRate matches the net, VAT and gross totals against the
                            // configured rates and gives null when none fits or the calculation
                            // fails.
                            taxRate = GetTaxRate(result4Net, result4VatTotal, result4Gross, taxRates);
                            if (taxRate != null)
                            {
                                // A slot counts as unset when its field is missing or holds no
                                // value; these flags decide whether the totals may be moved into
                                // one slot.
                                var net1NotSet = result4Net1 == null || result4Net1.InternalValue == null;
                                var net2NotSet = result4Net2 == null || result4Net2.InternalValue == null;
                                var net3NotSet = result4Net3 == null || result4Net3.InternalValue == null;

                                bool net1ValueIsNullOrZero = false;
                                bool net2ValueIsNullOrZero = false;
                                // If the Net or Net2 field is missing, the dereference below
                                // throws and is logged, leaving both zero flags false.
                                try
                                {
                                    if (decimal.TryParse(result4Net1.InternalValue?.ToString() ?? "", out var net1Decimal))
                                    {
                                        net1ValueIsNullOrZero = net1Decimal == decimal.Zero;
                                        // Net2 is only examined after Net parsed as exactly zero,
                                        // so net2ValueIsNullOrZero can only become true when both
                                        // first slots hold a recognized zero.
                                        if (net1ValueIsNullOrZero && decimal.TryParse(result4Net2.InternalValue?.ToString() ?? "", out var net2Decimal))
                                        {
                                            net2ValueIsNullOrZero = net2Decimal == decimal.Zero;

                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    _log.Error(ex);
                                }

                                // The totals go into slot 1 only when the derived rate equals rate
                                // 1 or its alternative and slots 2 and 3 are unset; existing Net
                                // or VAT values are kept. Example: rates 19/7/0, NetTotal 100 and
                                // VatTotal 19 give rate 19, so result4Net1 and result4Vat1 now
                                // refer to the NetTotal and VatTotal field objects themselves.
                                if ((taxRate == taxRateContainer.TaxRate1 || taxRate == taxRateContainer.TaxRate1Alternative)
                                    && net2NotSet && net3NotSet)
                                {
                                    if (net1NotSet)
                                        result4Net1 = result4Net;
                                    if (result4Vat1 == null || result4Vat1.InternalValue == null)
                                        result4Vat1 = result4VatTotal;
                                }
                                else if ((taxRate == taxRateContainer.TaxRate2 || taxRate == taxRateContainer.TaxRate2Alternative) && net1NotSet && net3NotSet)
                                {
                                    if (net2NotSet)
                                        result4Net2 = result4Net;
                                    if (result4Vat2 == null || result4Vat2.InternalValue == null)
                                        result4Vat2 = result4VatTotal;
                                }
                                else if ((taxRate == taxRateContainer.TaxRate3 || taxRate == taxRateContainer.TaxRate3Alternative) && net1NotSet && net2NotSet || (net1ValueIsNullOrZero && net2ValueIsNullOrZero))
                                {
                                    if (net3NotSet)
                                        result4Net3 = result4Net;
                                    if (result4Vat3 == null || result4Vat3.InternalValue == null)
                                        result4Vat3 = result4VatTotal;
                                }
                                else
                                {
                                    //Mind. einer der Positionen ist schon gesetzt
                                }
                            }
                            else
                            {
                                // No matching rate means no slot is filled from the totals; rows
                                // then depend only on the Net, Net2 and Net3 fields as recognized.
                                _log.WarnFormat("No TaxRate recognized for {0}, {1} and {2}", result4Net, result4VatTotal, result4Gross);
                            }
                        }
                        else
                        {
                            //Empty values for TaxRate => no recognition possible
                            if (result4TaxRate != null)
                            {
                                // A TaxRate value that is not a decimal gives null here, which
                                // later leads GetVatRowIndex to choose slot 3.
                                taxRate = result4TaxRate.InternalValue as decimal?;
                            }
                        }

                        // GetDecimalValue returns absolute values, so all amounts below are
                        // unsigned; the sign is restored through the DebitAndCreditSign column,
                        // which reads the fields' own values.
                        var net1 = GetDecimalValue(result4Net1);
                        var net2 = GetDecimalValue(result4Net2);
                        var net3 = GetDecimalValue(result4Net3);
                        var nodecimalplacediffvalue = GetDecimalValue(result4NoDecimalPlaceDiffValue);
                        var usedParsTax = GetDecimalValue(result4UsedPartTax);

                        var vat1 = GetDecimalValue(result4Vat1);
                        var vat2 = GetDecimalValue(result4Vat2);
                        var vat3 = GetDecimalValue(result4Vat3);

                        // A slot 1 or 2 net without a non-zero VAT is dropped, so such an amount
                        // can only reach the table through slot 3. Example: Net 50 with no VAT
                        // makes net1 null, and the slot 1 row gets neither net nor gross.
                        if (vat1 == null || vat1 == 0.0m)
                            net1 = null;
                        if (vat2 == null || vat2 == 0.0m)
                            net2 = null;

                        // This runs after the nulling above, because it uses the adjusted net1 and
                        // net2 to decide which field should borrow the other's position.
                        Check4SwapedNetFields(net2, result4Net2, net1, result4Net1);

                        try
                        {
                            // When VAT1 passes IsSafe and the Net field exists but is empty, the
                            // net is derived as vat / rate * 1000 * 0.1. Example: VAT 19.00 and
                            // TaxRate1 19 give 19 / 19 * 1000 * 0.1 = 100.00, stored with
                            // SafeByCalculation. A rate of 0 makes the decimal division throw,
                            // which is logged as a warning.
                            if (result4Vat1 != null && result4Vat1.Validity.IsSafe())
                            {
                                if (result4Net1 == null || result4Net1.InternalValue == null)
                                {
                                    if (result4Net1 != null)
                                    {
                                        var vat_total4item = result4Vat1.InternalValue as decimal?;
                                        var rate = taxRateContainer.TaxRate1;
                                        net1 = vat_total4item / rate * 1000 * 0.1m;
                                        result4Net1.Set(net1);
                                        result4Net1.Validity = ValidityContainer.SafeByCalculation;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.Warn(ex);
                        }

                        // The gross is absolute like the other amounts; CreateAccountingRow
                        // compares it against net plus VAT.
                        var gross = GetDecimalValue(result4Gross);

                        // The sign value-list cache is built once from the field's first list and
                        // shared by every row builder below.
                        Field field = fieldService.GetFieldByInternalName("DebitAndCreditSign");
                        IDatabaseSearchCache valueListCache4CreditDebitSign =
                            valueListService.CreateDatabaseSearchCache(field.ValueListIds.First());
                        // A default tax key per slot is looked up from the TaxRate1, TaxRate2 and
                        // TaxRate3 fields; an empty rate yields no default, leaving only the
                        // recognized keys for that slot.
                        var tax4net1 = GetDecimalValue(result4TaxRate1);
                        var default4taxKey1 = GetDefault4TaxRateKey(clientId, profile, tax4net1, valueListService,
                            fieldService, "TaxRateKey1");
                        var tax4net2 = GetDecimalValue(result4TaxRate2);
                        var default4taxKey2 = GetDefault4TaxRateKey(clientId, profile, tax4net2, valueListService,
                            fieldService, "TaxRateKey2");
                        var tax4net3 = GetDecimalValue(result4TaxRate3);
                        var default4taxKey3 = GetDefault4TaxRateKey(clientId, profile, tax4net3, valueListService,
                            fieldService, "TaxRateKey3");

                        // For each table column the matching field's results are gathered;
                        // GetResults can return several results per field, one per split index, so
                        // one field may appear more than once. A missing field contributes the
                        // results of an empty DocumentField.
                        List<DocumentField> documentFields = new List<DocumentField>();
                        string[] columnInternalNames = table.Columns.Select(x => x.InternalNameOfField).ToArray();
                        foreach (string internalName in columnInternalNames)
                        {
                            var documentFiled = this.GetFieldResult(internalName) ?? new DocumentField();
                            var tempResults = documentFiled.GetResults();
                            documentFields.AddRange(tempResults);
                        }

                        // The posting text is appended when no column supplied it, so the global
                        // fields given to the extra-row builders include it.
                        if (!documentFields.Any(x => x.InternalFieldName == "PostingText"))
                        {
                            documentFields.Add(result4PostingText);
                        }

                        // A result without a split index counts as 0. Example: indexes null, 0 and
                        // 2 give maxSplitIndex 2, so each slot tries splits 0, 1 and 2.
                        var maxSplitIndex = documentFields.Max(x => x.SplitDistributionIndex.GetValueOrDefault());

                        table.Rows.Clear();
                        bool breakIt = false;

                        //drei VAT-Positionen und je nach RowSplitIndex müssen entsprechend viele Zeilen erzeugt werden
                        if (result4Gross != null)
                            table.RecognitionSource = result4Gross.RecognitionSource;

                        // Up to three slots times maxSplitIndex + 1 splits give the row attempts;
                        // with maxSplitIndex 1 that is six rows, of which empty ones are removed
                        // on the normal path.
                        for (int vatRowIndex = 1; vatRowIndex <= 3; vatRowIndex++)
                        {
                            if (breakIt)
                                break;

                            for (int splitIndex = 0; splitIndex <= maxSplitIndex; splitIndex++)
                            {
                                // Results without a split index belong to every split, results
                                // with this index only to this split. The second array keeps only
                                // the indexed ones, because only they carry the distribution used
                                // for the factor.
                                var documentFieldsForSplitIndex = documentFields.Where(x => x.SplitDistributionIndex == splitIndex || !x.SplitDistributionIndex.HasValue).ToArray();
                                var documentFieldsForLine = documentFieldsForSplitIndex
                                    .Where(x => x.SplitDistributionIndex == splitIndex)
                                    .ToArray();

                                var factorForRow = 1.0m;
                                // On the build-anyway path the loop counter is overwritten with
                                // the slot matching the tax rate, and the key fields' validity is
                                // reset. The break below then stops both loops after this one row.
                                // The normal path keeps the counter and computes a split factor
                                // instead.
                                if (allRequiredFieldsAreSafe == false && createRowIfNotAllValuesAreSave == true)
                                    vatRowIndex = GetVatRowIndexAndSetTaxRateKeys(taxRateContainer, taxRate, result4TaxRateKey1, result4TaxRateKey2, result4TaxRateKey3, result4TaxRateKey);
                                else
                                    factorForRow = GetFactorForRow(maxSplitIndex, documentFieldsForLine);

                                // The row is added before it is filled because CreateAccountingRow
                                // writes cells into it; the check below removes it again when
                                // nothing was set.
                                var newRow = new LineItemDataRow();
                                table.Rows.Add(newRow);

                                var rowAttatched = CreateAccountingRow(newRow, fieldService, doctype, table, validity4Doctype, result4TaxRate, result4TaxRateKey,
                                                                       result4TaxRateKey1, result4TaxRateKey2, result4TaxRateKey3,
                                                                       default4taxKey1, default4taxKey2, default4taxKey3, valueListCache4CreditDebitSign,
                                                                       currencyList, result4Gross, gross, vatRowIndex, vat1, vat2, vat3, result4Net1, net1,
                                                                       result4Net2, net2, result4Net3, net3, result4NoDecimalPlaceDiffValue, nodecimalplacediffvalue,
                                                                       result4UsedPartTax, usedParsTax, clientId, factorForRow, createRowIfNotAllValuesAreSaveWithUnsaveValues,
                                                                       documentFieldsForSplitIndex);
                                // Only the normal path removes rows that received no net or gross;
                                // the single row of the build-anyway path is kept even when empty.
                                if (allRequiredFieldsAreSafe && !rowAttatched)
                                {
                                    table.Rows.Remove(newRow);
                                }
                                // breakIt is needed because the break only leaves the split loop;
                                // the flag stops the slot loop on its next pass.
                                if (!allRequiredFieldsAreSafe && createRowIfNotAllValuesAreSave)
                                {
                                    breakIt = true;
                                    break;
                                }
                            }
                        }

                        // Used-part tax rows are added only when some row exists and the used-part
                        // tax amount is non-zero.
                        if (table.Rows.Count > 0 && result4UsedPartTax != null && (usedParsTax != null && usedParsTax != 0m))
                        {
                            // Only results without a split index are handed to the extra rows,
                            // since those rows do not belong to any split.
                            DocumentField[] globalDocumentFields = documentFields.Where(x => !x.SplitDistributionIndex.HasValue).ToArray();

                            var result4PostingAccount = GetFieldResult("PostingAccount") ?? new DocumentField();
                            var result4CostCentre = GetFieldResult("CostCentre") ?? new DocumentField();
                            var result4Project = GetFieldResult("Project") ?? new DocumentField();
                            var result4CostObject = GetFieldResult("CostObject") ?? new DocumentField();
                            CreateBookingRowsForUsedPartTax(clientId, table, profile, result4UsedPartTax, result4OldPartsTaxBaseAmount, valueListCache4CreditDebitSign, result4CurrencyUnit, result4PostingText,
                                                            result4PostingAccount.Copy(), result4CostCentre.Copy(), result4Project.Copy(), result4CostObject.Copy(), fieldService, valueListService, doctype, result4TaxRate1,
                                                            globalDocumentFields);
                        }

                        // Rows cleared during this rebuild are dropped from the deleted-rows table
                        // as well.
                        if (table.DeletedRowsTable != null)
                            table.DeletedRowsTable.ClearRows();
                        // Goods and delivery handling is on by default when the profile's display
                        // name contains a fixed substring; the profile setting overrides that
                        // default either way.
                        var createRowsFromGoodsAndDelivery = profile.DisplayName.Contains("Lorlalix");
                        var goodsDeliveryRowsCreated = false;
                        createRowsFromGoodsAndDelivery = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ACCOUNTING_CREATE_ROWS_FROM_GOODS_AND_DELIVERY, createRowsFromGoodsAndDelivery);
                        if (createRowsFromGoodsAndDelivery)
                        {
                            try
                            {
                                DocumentField result4Goods = GetFieldResult("InvoiceValueOfGoods");
                                DocumentField result4Delivery = GetFieldResult("Packaging");
                                DocumentField result4Shipping = GetFieldResult("Shipping");
                                DocumentField result4DiscountTotal = GetFieldResult("DiscountTotal");
                                DocumentField result4AdditionalChargeTotal = GetFieldResult("AdditionalChargeTotal");
                                DocumentField result4UsedPartsTax = GetFieldResult("UsedPartsTax");

                                bool taxRateUsedInFielsOrRecognition = false;
                                // These extra paths run only with a known tax rate and at most one
                                // row, so they split a single row rather than reworking a
                                // multi-slot table.
                                if (taxRate.HasValue && table.Rows.Count <= 1)
                                {
                                    // The net-parts path succeeds only when at least two of the
                                    // listed amounts are present and non-zero.
                                    taxRateUsedInFielsOrRecognition = this.CreateBookingRowsByNetParts(doctype, clientId, table, profile, fieldService, valueListService, taxRate, result4Goods, result4Delivery, result4Shipping, result4DiscountTotal, result4AdditionalChargeTotal, result4UsedPartsTax);
                                    if (taxRateUsedInFielsOrRecognition == false)
                                    {
                                        taxRateUsedInFielsOrRecognition = this.CreateBookingRowsByNetParts(doctype, clientId, table, profile, fieldService, valueListService, taxRate, result4Goods, result4Delivery, result4Shipping, result4DiscountTotal, result4AdditionalChargeTotal, result4UsedPartsTax);
                                    }

                                    // The goods and PackagingAndShipping fallback also needs all
                                    // three validities accepted by IsSaveStateOkForDarkProcessing;
                                    // a missing NetTotal makes that check throw into the catch
                                    // below.
                                    if (taxRateUsedInFielsOrRecognition == false)
                                    {
                                        _log.Info("Do not CreateBookingRowsByNetParts");
                                        DocumentField result4PackagingAndShipping = GetFieldResult("PackagingAndShipping");
                                        if (result4Goods != null && result4PackagingAndShipping != null && table.Rows.Count <= 1
                                            && IsSaveStateOkForDarkProcessing(result4Net.Validity)
                                            && IsSaveStateOkForDarkProcessing(result4PackagingAndShipping.Validity)
                                            && IsSaveStateOkForDarkProcessing(result4Goods.Validity))
                                        {
                                            goodsDeliveryRowsCreated = this.CreateBookingRowsByGoodsAndDelivery(doctype, clientId, table, profile, fieldService, valueListService, taxRate, result4PackagingAndShipping, result4Goods);
                                        }
                                        else
                                        {
                                            _log.Info("Do not CreateBookingRowsByGoodsAndDelivery");
                                        }
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                _log.Error(exc);
                            }

                        }
                        try
                        {
                            // A last single row is built when the earlier steps left the table
                            // empty but building is allowed. It uses the slot for the tax rate,
                            // factor 1, the normal validity checks and only global fields. Its
                            // return value is not used, so the row stays even when it received no
                            // amounts.
                            if (table.Rows.Count < 1 && (createRowIfNotAllValuesAreSave || allRequiredFieldsAreSafe))
                            {
                                var newRow = new LineItemDataRow();
                                table.Rows.Add(newRow);

                                var vatRowIndex = GetVatRowIndexAndSetTaxRateKeys(taxRateContainer, taxRate, result4TaxRateKey1, result4TaxRateKey2, result4TaxRateKey3, result4TaxRateKey);
                                var globalDocumentFields = documentFields.Where(x => !x.SplitDistributionIndex.HasValue).ToArray();
                                var rowAttatched = CreateAccountingRow(newRow, fieldService, doctype, table, validity4Doctype, result4TaxRate, result4TaxRateKey,
                                                                       result4TaxRateKey1, result4TaxRateKey2, result4TaxRateKey3,
                                                                       default4taxKey1, default4taxKey2, default4taxKey3, valueListCache4CreditDebitSign,
                                                                       currencyList, result4Gross, gross, vatRowIndex, vat1, vat2, vat3, result4Net1, net1,
                                                                       result4Net2, net2, result4Net3, net3, result4NoDecimalPlaceDiffValue, nodecimalplacediffvalue,
                                                                       result4UsedPartTax, usedParsTax, clientId, 1.0m, false
                                                                       , globalDocumentFields);

                            }

                        }
                        catch (Exception exc)
                        {
                            _log.Error(exc);
                        }


                        // The decimal-place difference row is only added beside existing rows;
                        // CreateBookingRowsForDecimalPlaceDiffValue also returns early on an empty
                        // table.
                        if (table.Rows.Count > 0)
                        {
                            try
                            {
                                if (result4NoDecimalPlaceDiffValue != null)
                                {
                                    DocumentField[] globalDocumentFields = documentFields.Where(x => !x.SplitDistributionIndex.HasValue).ToArray();
                                    CreateBookingRowsForDecimalPlaceDiffValue(fieldService, valueListService, clientId, table, profile, doctype,
                                                                              valueListCache4CreditDebitSign, result4NoDecimalPlaceDiffValue, result4CurrencyUnit, result4PostingText, globalDocumentFields);
                                }
                            }
                            catch (Exception exc)
                            {
                                _log.Error(exc);
                            }
                        }

                        // FillTaxRate can remove rows whose rate is not configured, so the row
                        // count is checked only after it.
                        FillTaxRate(doctype, table, profile, clientId);

                        if (table.Rows.Count < 1)
                        {
                            return false;
                        }

                        // Empty cells are filled from field values only after all rows exist, so
                        // the extra rows built above receive them too.
                        var forEmptyCellsFieldValueUpdater = new TableByFieldUpdater();
                        forEmptyCellsFieldValueUpdater.UpdateEmptyCellsByFieldValues(table, this);
                        // A failed cent check returns false but leaves the built rows in the
                        // table.
                        if (!SolveCentDiffs(table, profile))
                        {
                            return false;
                        }
                        return true;
                    }

                    // Required fields failed and building was not allowed, so the table stays
                    // empty.
                    _log.Info("Nicht alle Felder sind sicher");
                    return false;
                }

                _log.Info($"Es sind bereits {table.Rows.Count} Buchungszeilen vorhanden!");
                // Existing rows are never rebuilt; the caller only learns whether the required
                // fields pass.
                return allRequiredFieldsAreSafe;
            }
            catch (Exception exc)
            {
                // Any exception ends here, is logged and written to the document log, and gives
                // false; rows added before the failure remain in the table.
                _log.Error(exc);
                WriteLog(exc.Message, SeverityCode.Error.ToString());
                return false;
            }
        }

        /// <summary>
        /// The factor is the average SplitDistribution of the results indexed for this split, used
        /// only when splits exist. Example: two results with 0.4 each give 0.4, so that row's
        /// decimal amounts are multiplied by 0.4. A value above 1 is logged as an error but still
        /// returned; with no splits or no indexed results the factor stays 1.
        /// </summary>
        private static decimal GetFactorForRow(int maxSplitIndex, DocumentField[] documentFieldsForLine)
        {
            var factorForRow = 1.0m;
            if (maxSplitIndex != 0 && documentFieldsForLine.Length > 0)
            {
                factorForRow = documentFieldsForLine.Average(x => x.SplitDistribution);
                if (factorForRow > 1)
                {
                    _log.ErrorFormatOrConsole($"GetFactorForRow={factorForRow} wurde falsch aus {string.Join(",", documentFieldsForLine.Select(x => x.SplitDistribution))} ermittelt");
                }
            }

            return factorForRow;
        }

        /// <summary>
        /// Looks up the profile's company currency in the currency list and writes it to both the
        /// result object and the document field.
        /// </summary>
        private void SetDefaultCurrency(Profile profile, string externalClientNumber, IDatabaseSearchCache currencyList, DocumentField result4CurrencyUnit, Field currencyField, int clientId)
        {
            try
            {
                // The client-specific setting is preferred over the global one, with "EUR" as the
                // default when neither is set.
                string defaultValue =
                    profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.ACCOUNTING_COMPANY_CURRENCY, "EUR", externalClientNumber);
                if (!string.IsNullOrWhiteSpace(defaultValue))
                {
                    // The key is looked up in the currency value list; an unknown key leaves the
                    // currency untouched.
                    var valueRow = currencyList.GetEntryByKey(defaultValue, clientId);
                    if (valueRow != null)
                    {
                        // Reset clears the result before the value row is set, and SetFieldValue
                        // pushes the same text and value row to the document field.
                        result4CurrencyUnit.Reset();
                        result4CurrencyUnit.Set(valueRow.Text, valueRow);
                        this.SetFieldValue(currencyField, valueRow.Text, valueRow);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are only logged, so the currency can remain blank.
                _log.Error(e);
            }
        }

        /// <summary>
        /// Resolves the client's external number through the client service; a clientId of 0 or
        /// below returns an empty string without any lookup.
        /// </summary>
        private static string GetExternalClientNumber(int clientId)
        {
            var result = "";
            if (clientId > 0)
            {
                // get ExternalClientNumber
                var clientService = Kernel.Instance.Get<IClientService>();
                var client = clientService.Get(clientId);
                result = client.ExternalNumber;
            }

            return result;
        }

        /// <summary>
        /// Returns the slot for the tax rate and resets the validity of the general key and all
        /// three slot keys to Default. It is used on the build-anyway row and the last fallback
        /// row.
        /// </summary>
        private static int GetVatRowIndexAndSetTaxRateKeys(TaxRateContainer taxRateContainer, decimal? taxRate,
            DocumentField result4TaxRateKey1, DocumentField result4TaxRateKey2, DocumentField result4TaxRateKey3,
            DocumentField result4TaxRateKey)
        {
            int vatRowIndex = GetVatRowIndex(taxRateContainer, taxRate);
            if (result4TaxRateKey != null)
                result4TaxRateKey.Validity = ValidityContainer.Default;
            if (result4TaxRateKey1 != null)
                result4TaxRateKey1.Validity = ValidityContainer.Default;
            if (result4TaxRateKey2 != null)
                result4TaxRateKey2.Validity = ValidityContainer.Default;
            if (result4TaxRateKey3 != null)
                result4TaxRateKey3.Validity = ValidityContainer.Default;
            return vatRowIndex;
        }

        /// <summary>
        /// gibt den Index der Steuerzeile zurück, welche befüllt werden kann/soll
        /// </summary>
        /// <param name="taxRateContainer">Steuersätze im Profil</param>
        /// <param name="recognizedTaxRate">der erkannte Steuersatz</param>
        /// <returns>1.Index, 2.Index, 3.Index oder 3 falls kein Steuersatz passt</returns>
        private static int GetVatRowIndex(TaxRateContainer taxRateContainer, decimal? recognizedTaxRate)
        {
            int vatRowIndex = 3;
            if (taxRateContainer != null)
            {
                if (recognizedTaxRate == taxRateContainer.TaxRate1)
                {
                    vatRowIndex = 1;
                }
                else if (recognizedTaxRate == taxRateContainer.TaxRate2)
                {
                    vatRowIndex = 2;
                }
                else if (recognizedTaxRate == taxRateContainer.TaxRate3)
                {
                    vatRowIndex = 3;
                }
            }

            return vatRowIndex;
        }

        /// <summary>
        /// Fills PostingText with the sender name unless an existing value is protected;
        /// ignoreExistingValue forces the overwrite. GetOrCreateFieldResult ensures a result object
        /// exists even before anything was recognized.
        /// </summary>
        public DocumentField GetAndSetPostingText(Profile profile, bool ignoreExistingValue = false)
        {
            var result = this.GetOrCreateFieldResult("PostingText"); // prepare result- also for immediately update of ui in Admin
            if (result != null)
            {
                // A value is protected when its validity is user or IsSafe, or its source is user,
                // learning, IsSafe or DocumentIssueControlServer.
                var allowToFill = result.Validity.IsUser() || result.Validity.IsSafe() || result.RecognitionSource.IsUser() || result.RecognitionSource.IsLearning() || result.RecognitionSource.IsSafe() || result.RecognitionSource == RecognitionSource.DocumentIssueControlServer;
                // The text is replaced when it is empty, when the caller forces it, or when the
                // value is not protected. Example: an OCR value with default validity is replaced
                // by the sender name.
                if (result.IsEmpty || ignoreExistingValue || !allowToFill)
                { // otherwise result text/value will override manual inputted settings
                    // Using the sender name is on unless the profile setting turns it off.
                    if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.ACCOUNTING_USE_SENDERNAME_FOR_POSTINGTEXT, true))
                    {
                        var sendername = this.GetSenderName();
                        // A blank sender name leaves the posting text as it was.
                        if (!string.IsNullOrWhiteSpace(sendername))
                        {
                            result.Set(sendername);
                            this.SetFieldValue(result.FieldId, sendername); // for immediately update of ui in Admin
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Ermittelt anhand der Netto-, Steuer- und Brutto-Werte aind en EinzelfeldResults den vorhandenen Steuersatz
        /// </summary>
        /// <param name="result4NetTotal"></param>
        /// <param name="result4VatTotal"></param>
        /// <param name="result4GrossTotal"></param>
        /// <param name="taxeRates"></param>
        /// <returns></returns>
        private static decimal? GetTaxRate(DocumentField result4NetTotal, DocumentField result4VatTotal, DocumentField result4GrossTotal, IEnumerable<decimal?> taxRates)
        {
            try
            {
                var net = result4NetTotal?.InternalValue as decimal?;
                var vat = result4VatTotal?.InternalValue as decimal?;
                var gross = result4GrossTotal?.InternalValue as decimal?;
                var tax_rate = TaxRateCalculator.TryCalcTaxRate(net, vat, gross, taxRates);
                return tax_rate;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return null;
        }

        /// <summary>
        /// Wenn die ermittelten Totals nicht BW=Netto+Steuer entsprechen, so wird der Differenzbetrag zu den Netto-Feldern/Buchungstabelle addiert.
        /// (Idee: somit sind die Buchungstabelle und die Totals konsistent)
        /// </summary>
        /// <param name="table"></param>
        /// <returns>ob alle Differenzen gelöst werden konnten</returns>
        private bool SolveCentDiffs(LineItemDataTable table, Profile profile)
        {
            var maxCentsDifferenceToSolve = profile.GetCustomSettingValue(ProfileCustomSettingConstants.MaxAmountDiffernceToSolve, 1.0m);
            if (maxCentsDifferenceToSolve == decimal.Zero)
                return true;

            string sumOfNetTotal;
            string[] internalNamesOfFieldsWithWrongValues;
            var centDifferenceSolver = new CentDifferenceSolverIGetFieldResult(this);
            // The solver gets this instance as its source of field results and reports the net sum
            // and the names of the fields that did not agree.
            if (centDifferenceSolver.SolveDifference(table, maxCentsDifferenceToSolve, out sumOfNetTotal, out internalNamesOfFieldsWithWrongValues) == false)
            {
                var message = DocumentIssueControlConstants.Prefix_SplitMessage + " " + TranslationKeys.Betraege_Buchungstabelle_Differenzen
                              + DocumentIssueControlConstants.SeparatorChar + sumOfNetTotal;
                var stationName = this.GetStationName();
                this.WriteLog(message, SeverityCode.Error.ToString(), stationName, internalNamesOfFieldsWithWrongValues,
                                     ActionCode.BUT.ToString(), ResolveAction.TU_BUT_Absender_Tabellentraining_pruefen);
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Gives the profile's default tax key for a rate from the value list of the named key
        /// field; a null rate gives null without any service call.
        /// </summary>
        private static IValueRow GetDefault4TaxRateKey(int clientId, Profile profile, decimal? taxRate, IValueListService valueListService,
            IFieldService fieldService, string internalNameOfField)
        {
            if (taxRate == null)
                return null;

            var taxRateKey4NetField = fieldService.GetFieldByInternalName(internalNameOfField);
            var row = valueListService.GetDefaultTaxRateKey(profile, taxRate.Value, taxRateKey4NetField, clientId);
            return row;
        }

        /// <summary>
        /// Appends one row that carries the decimal-place difference as both net and gross with tax
        /// rate 0, so the table reaches the printed total. Account, key, cost centre and posting
        /// text come from profile settings first and from the global fields otherwise.
        /// </summary>
        private void CreateBookingRowsForDecimalPlaceDiffValue(IFieldService fieldService, IValueListService valueListService, int clientId, LineItemDataTable table, Profile profile, Doctype doctype,
            IDatabaseSearchCache valueListCache4CreditDebitSign, ISimpleRecognitionResult result4NoDecimalPlaceDiffValue, ISimpleRecognitionResult result4Currency, ISimpleRecognitionResult result4BookingText, params DocumentField[] globalDocumentFields)
        {
            int factorForRow = -1;
            try
            {
                // Exits without a row when the table is empty, the difference is zero or not a
                // decimal; a non-decimal value makes the cast throw into the catch.
                if (table.Rows.Count < 1)
                    return;

                bool recognizedScoreIsZero = result4NoDecimalPlaceDiffValue.InternalValue != null && (decimal)result4NoDecimalPlaceDiffValue.InternalValue == 0.0m;
                if (recognizedScoreIsZero)
                    return;

                decimal? decimalPlaceVat = result4NoDecimalPlaceDiffValue.InternalValue as decimal?;
                if (decimalPlaceVat == null)
                    return;

                var externalClientNumber = GetExternalClientNumber(clientId);

                var newRow = table.CreateNewRow();

                Profile profileOfDocument = profile;

                var columnPostingNet = table.GetColumnByInternalNameOrName("PostingNet");
                var columnPostingGross = table.GetColumnByInternalNameOrName("PostingGross");
                var columnTaxRateKey = table.GetColumnByInternalNameOrName("TaxRateKey");
                var columnTaxRate = table.GetColumnByInternalNameOrName("TaxRate");
                var columnDebitAndCreditSign = table.GetColumnByInternalNameOrName("DebitAndCreditSign");
                var columnCurrencyUnit = table.GetColumnByInternalNameOrName("CurrencyUnit");
                var columnCostCentre = table.GetColumnByInternalNameOrName("CostCentre");
                var columnBookingText = table.GetColumnByInternalNameOrName("PostingText");

                // PostingNet and PostingGross columns are required; if either is missing the
                // dereference throws and the catch only logs it.
                var fieldPostingNet = fieldService.GetField(columnPostingNet.FieldId);
                var fieldPostingGross = fieldService.GetField(columnPostingGross.FieldId);
                // create row
                if (columnDebitAndCreditSign != null)
                {
                    // These keys select the sign rows; the doctype decides which of them is the
                    // default for this document.
                    var creditValueRow = valueListCache4CreditDebitSign.GetEntryByKey("S", clientId);
                    var debitValueRow = valueListCache4CreditDebitSign.GetEntryByKey("H", clientId);
                    var isDocumentDebit = doctype.StandardDoctype.IncomingDocumentAsDebit();
                    var valueIsPositive = valreza.Workflow.Core.Util.UseAmountSignForCreditDebitHelper.IsDecimalValuePositive(decimalPlaceVat);
                    // A positive difference takes the doctype's default sign. A negative one is
                    // turned positive with the factor -1 and the sign row is swapped. Example:
                    // -0.03 becomes 0.03 with the other sign row.
                    IValueRow valueToSet4DebitAndCreditSignColumn = CreditDebitColumnTableSetter.GetInternalValueToSet(isDocumentDebit, debitValueRow, creditValueRow);
                    if (valueIsPositive == false)
                    {
                        decimalPlaceVat = decimalPlaceVat * factorForRow;
                        if (valueToSet4DebitAndCreditSignColumn.Key == creditValueRow.Key)
                        {
                            valueToSet4DebitAndCreditSignColumn = debitValueRow;
                        }
                        else if (valueToSet4DebitAndCreditSignColumn.Key == debitValueRow.Key)
                        {
                            valueToSet4DebitAndCreditSignColumn = creditValueRow;
                        }
                    }

                    var dataCell4DebitAndCreditSign = newRow.GetOrCreateCell(columnDebitAndCreditSign.ColumnName);
                    dataCell4DebitAndCreditSign.Set(valueToSet4DebitAndCreditSignColumn);
                }

                // Gross and net get the same amount because the row has no tax, and both cells
                // take page, region and validity from the difference field.
                var dataCell4Gross = newRow.GetOrCreateCell(columnPostingGross.ColumnName);
                dataCell4Gross.ClearData();
                var formattedPostingGross = ColumnFormatterService.GetFormattedTextForColumn(fieldPostingGross, decimalPlaceVat, doctype);
                dataCell4Gross.Set(formattedPostingGross, decimalPlaceVat);
                dataCell4Gross.Region = result4NoDecimalPlaceDiffValue.Region;
                dataCell4Gross.Page = result4NoDecimalPlaceDiffValue.Page;
                dataCell4Gross.Validity = result4NoDecimalPlaceDiffValue.Validity;

                var dataCell4Net = newRow.GetOrCreateCell(columnPostingNet.ColumnName);
                dataCell4Net.ClearData();
                var formattedPostingNet = ColumnFormatterService.GetFormattedTextForColumn(fieldPostingNet, decimalPlaceVat, doctype);
                dataCell4Net.Set(formattedPostingNet, decimalPlaceVat);
                dataCell4Net.Region = result4NoDecimalPlaceDiffValue.Region;
                dataCell4Net.Page = result4NoDecimalPlaceDiffValue.Page;
                dataCell4Net.Validity = result4NoDecimalPlaceDiffValue.Validity;

                var documentField4PostingAccount = globalDocumentFields.FirstOrDefault(x => x.InternalFieldName == "PostingAccount");
                // The configured account wins; only when it is blank is the global PostingAccount
                // field's text used.
                var postingAccount = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_DEFAULT_POSTINGACCOUNT_DECIMAL_DIFF_ROW, "", externalClientNumber);

                var result4PostingAccount = "";
                if (string.IsNullOrWhiteSpace(postingAccount))
                {
                    if (documentField4PostingAccount != null && !string.IsNullOrWhiteSpace(documentField4PostingAccount.Text))
                    {
                        result4PostingAccount = documentField4PostingAccount.Text;
                    }
                }
                else
                {
                    result4PostingAccount = postingAccount;
                }

                if (!string.IsNullOrWhiteSpace(result4PostingAccount))
                {
                    IDatabaseSearchCache postingAccountValueListCache = null;
                    var columnPostingAccount = table.GetColumnByInternalNameOrName("PostingAccount");
                    if (columnPostingAccount != null)
                    {
                        var postingAccountField = fieldService.GetField(columnPostingAccount.FieldId);
                        postingAccountValueListCache = valueListService.CreateDatabaseSearchCache(postingAccountField.ValueListIds.First());
                    }

                    if (columnPostingAccount != null)
                    {
                        var newCell = newRow.GetOrCreateCell(columnPostingAccount.ColumnName);
                        if (postingAccountValueListCache != null)
                        {
                            // An account missing from the value list is logged and its cell
                            // cleared, so no unchecked key reaches the row.
                            var valueRow = postingAccountValueListCache.GetEntryByKey(result4PostingAccount, clientId);
                            if (valueRow != null)
                            {
                                newCell.Set(valueRow.DisplayValue, valueRow);
                            }
                            else
                            {
                                _log.WarnFormat("Das Sachkonto für Dezimal-Differenzen '{0}' ist nicht in der Werteliste enhalten!", result4PostingAccount);
                                newCell.ClearData();
                            }
                        }
                    }
                }

                //Set empty TaxRate after check the values are available
                decimal taxRateValue = 0.0m;
                if (columnTaxRate != null)
                {
                    var newCell = newRow.GetOrCreateCell(columnTaxRate.ColumnName);
                    newCell.Set(taxRateValue);
                }

                if (columnTaxRateKey != null)
                {
                    // The configured key wins; otherwise the profile's default key for rate 0 is
                    // taken, and without either no key cell is written.
                    var taxRateKey = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_DEFAULT_TAXRATEKEY_DECIMAL_DIFF_ROW, "", externalClientNumber);
                    var taxField = fieldService.GetField(columnTaxRateKey.FieldId);
                    if (string.IsNullOrWhiteSpace(taxRateKey))
                    {
                        var tempValueRow = valueListService.GetDefaultTaxRateKey(profileOfDocument, taxRateValue, taxField, clientId);
                        if (tempValueRow != null)
                        {
                            taxRateKey = tempValueRow.Key;
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(taxRateKey))
                    {
                        var taxValueListCache = valueListService.CreateDatabaseSearchCache(taxField.ValueListIds.First());
                        var newCell = newRow.GetOrCreateCell(columnTaxRateKey.ColumnName);
                        if (taxValueListCache != null)
                        {
                            var valueRow = taxValueListCache.GetEntryByKey(taxRateKey, clientId);
                            if (valueRow != null)
                            {
                                newCell.Set(valueRow.DisplayValue, valueRow);
                            }
                            else
                            {
                                _log.WarnFormat("Der Steuerschlüssel für Dezimal-Differenzen '{0}' ist nicht in der Werteliste enhalten!", taxRateKey);
                            }
                        }
                    }
                }

                if (columnCurrencyUnit != null)
                {
                    var dataCell4Currency = newRow.GetOrCreateCell(columnCurrencyUnit.ColumnName);
                    // The currency cell receives the currency result's internal value as it is,
                    // without a value-list lookup.
                    dataCell4Currency.Set(result4Currency.InternalValue);
                }

                if (columnBookingText != null)
                {
                    // A configured posting text wins; otherwise the posting-text result's value is
                    // used, or an empty string when it has none.
                    var postingText = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_DEFAULT_POSTINGTEXT_DECIMAL_DIFF_ROW, "", externalClientNumber);
                    var dataCell4BookingText = newRow.GetOrCreateCell(columnBookingText.ColumnName);
                    if (string.IsNullOrEmpty(postingText))
                    {
                        postingText = result4BookingText.InternalValue?.ToString() ?? ""; //overwrite postingText, because it has another value for row and result
                    }
                    dataCell4BookingText.Set(postingText);
                }

                // A configured cost centre is written straight into a new cell of the CostCentre
                // column, which must then exist. That cell is passed to SetColumnValue to be
                // resolved against the value list. Without a setting, the global CostCentre result
                // is passed instead.
                var costCentre = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_DEFAULT_COSTCENTRE_DECIMAL_DIFF_ROW, "", externalClientNumber);
                ISimpleRecognitionResult result4CostCentre = globalDocumentFields.FirstOrDefault(x => x.InternalFieldName == "CostCentre");
                if (!string.IsNullOrWhiteSpace(costCentre))
                {
                    result4CostCentre = newRow.GetOrCreateCell(columnCostCentre.ColumnName);
                    result4CostCentre.Text = costCentre;
                    result4CostCentre.InternalValue = costCentre;
                }

                SetColumnValue(clientId, table, result4CostCentre, fieldService, valueListService, newRow);
                // Whatever the steps above left empty is filled from the global fields at factor
                // 1.
                this.UpdateRowByColumnValuesIfEmpty(fieldService, doctype, globalDocumentFields, newRow);
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }
        }

        /// <summary>
        /// Fills each still-empty cell of the row from the matching document field, always at
        /// factor 1; filled cells are kept.
        /// </summary>
        private void UpdateRowByColumnValuesIfEmpty(IFieldService fieldService, Doctype doctype, DocumentField[] documentFields, LineItemDataRow newRow)
        {
            foreach (var documentField in documentFields)
            {
                this.UpdateRowByColumnValueIfEmpty(newRow, 1.0m, documentField, fieldService, doctype);
            }
        }

        /// <summary>
        /// Builds two rows for the used-part tax: one with the tax at the document rate and one
        /// that books the same net back at rate 0. Each row's key, account, cost centre and posting
        /// text can be overridden by profile settings.
        /// </summary>
        private void CreateBookingRowsForUsedPartTax(int clientId, LineItemDataTable table, Profile profile,
            ISimpleRecognitionResult result4UsedPartTax,
            ISimpleRecognitionResult result4OldPartsTaxBaseAmount,
            IDatabaseSearchCache valueListCache4CreditDebitSign,
            DocumentField result4CurrencyUnit,
            ISimpleRecognitionResult result4BookingText,
            ISimpleRecognitionResult result4PostingAccount, ISimpleRecognitionResult result4CostCentre, ISimpleRecognitionResult result4Project, ISimpleRecognitionResult result4CostObject,
            IFieldService fieldService, IValueListService valueListService, Doctype doctype, DocumentField result4TaxRate1, params DocumentField[] globalDocumentFields)
        {
            int factorForRow = -1;
            try
            {
                var resultvalue4UsedPartTax = GetDecimalValue(result4UsedPartTax);
                // A missing or zero used-part tax builds no rows.
                if (resultvalue4UsedPartTax == null || resultvalue4UsedPartTax == 0.0m)
                {
                    return;
                }

                // The rate comes from the TaxRate1 field, or from the BaseTaxRate1 setting with a
                // default of 19 when that field has no value.
                var tempTaxRate = result4TaxRate1.DecimalValue();
                if (tempTaxRate == null)
                {
                    tempTaxRate = profile.GetCustomSettingValue(ProfileCustomSettingConstants.BaseTaxRate1,
                                                                (decimal?)19.0m);
                }

                // A recognized base amount is used only when it is a decimal; otherwise the
                // derivation below applies.
                decimal? oldPartsTaxBaseAmount = null;
                if (result4OldPartsTaxBaseAmount != null
                    && result4OldPartsTaxBaseAmount.InternalValue != null)
                {
                    oldPartsTaxBaseAmount = result4OldPartsTaxBaseAmount.InternalValue as decimal?;
                }

                // The base amount is recognized if present. Otherwise it is derived as parts tax /
                // rate * 1000, the full base whose tenth is the taxable share.
                if (oldPartsTaxBaseAmount == null)
                    oldPartsTaxBaseAmount = resultvalue4UsedPartTax / tempTaxRate * 1000.0m;

                // Example: UsedPartsTax 19.00, no OldPartsTaxBaseAmount and rate 19 give a base of
                // 19.00 / 19 * 1000 = 1000.00. The net is that base divided by 10, so 100.00, and
                // the gross is 100.00 + 19.00 = 119.00.
                var netValue = oldPartsTaxBaseAmount / 10.0m;
                var grossValue = netValue + resultvalue4UsedPartTax;

                var externalClientNumber = GetExternalClientNumber(clientId);

                var columnPostingNet = table.GetColumnByInternalNameOrName("PostingNet");
                var columnPostingGross = table.GetColumnByInternalNameOrName("PostingGross");
                var columnTaxRate = table.GetColumnByInternalNameOrName("TaxRate");
                var columnTaxRateKey = table.GetColumnByInternalNameOrName("TaxRateKey");
                var columnDebitAndCreditSign = table.GetColumnByInternalNameOrName("DebitAndCreditSign");
                var columnPostingAccount = table.GetColumnByInternalNameOrName("PostingAccount");
                var columnCurrencyUnit = table.GetColumnByInternalNameOrName("CurrencyUnit");
                var columnCostCentre = table.GetColumnByInternalNameOrName("CostCentre");
                var columnBookingText = table.GetColumnByInternalNameOrName("PostingText");

                //Row with tax (default: tax rate is 19%)
                var fieldPostingNet = fieldService.GetField(columnPostingNet.FieldId);
                var fieldPostingGross = fieldService.GetField(columnPostingGross.FieldId);
                // With tax
                var taxRate = (decimal?)tempTaxRate;
                // Overrides are built as manually sourced results for the table's column, so
                // SetColumnValue can place and resolve them like recognized values.
                var taxRateKey = "";
                RecognitionResult result4TaxRateKey = null;
                taxRateKey = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_DEFAULT_USEDPART_WITH_TAX_ROW_TAXKEY, "", externalClientNumber);
                if (columnTaxRateKey != null && !string.IsNullOrWhiteSpace(taxRateKey))
                {
                    result4TaxRateKey = new RecognitionResult(RecognitionSource.Manually, columnTaxRateKey.FieldId,
                                                              columnTaxRateKey.FieldName,
                                                              columnTaxRateKey.InternalNameOfField);
                    result4TaxRateKey.Text = taxRateKey;
                    result4TaxRateKey.InternalValue = taxRateKey;
                }

                var postingAccount = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_DEFAULT_USEDPART_WITH_TAX_ROW_POSTINGACCOUNT, "", externalClientNumber);
                if (columnPostingAccount != null && !string.IsNullOrWhiteSpace(postingAccount))
                {
                    result4PostingAccount = new RecognitionResult(RecognitionSource.Manually, columnPostingAccount.FieldId, columnPostingAccount.FieldName, columnPostingAccount.InternalNameOfField);
                    result4PostingAccount.Text = postingAccount;
                    result4PostingAccount.InternalValue = postingAccount;
                }

                string costCentre = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_DEFAULT_USEDPART_WITH_TAX_ROW_COSTCENTRE, "", externalClientNumber);
                if (columnCostCentre != null && !string.IsNullOrWhiteSpace(costCentre))
                {
                    result4CostCentre = new RecognitionResult(RecognitionSource.Manually, columnCostCentre.FieldId, columnCostCentre.FieldName, columnCostCentre.InternalNameOfField);
                    result4CostCentre.Text = costCentre;
                    result4CostCentre.InternalValue = costCentre;
                }

                var postingText = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_DEFAULT_USEDPART_WITH_TAX_ROW_POSTINGTEXT, "", externalClientNumber);
                // Only the second call passes the global fields, so only the zero-rate row is
                // filled from them afterwards.
                this.AddRowForUsedPartTax(clientId, table, valueListCache4CreditDebitSign, result4CurrencyUnit, result4TaxRateKey, result4PostingAccount, result4CostCentre, result4Project, result4CostObject, result4BookingText, fieldService, valueListService, doctype, columnDebitAndCreditSign,
                                          netValue, grossValue, taxRate, columnPostingGross, fieldPostingGross, columnPostingNet, fieldPostingNet,
                                          columnTaxRate, columnCurrencyUnit, columnBookingText, postingText);

                // The second row carries the net again with the opposite sign and rate 0. Its
                // gross is set to the same value as its net, as a zero rate implies. In the
                // example it is -100.00 / -100.00, which AddRowForUsedPartTax turns into 100.00
                // with the sign key swapped.
                var multipliedNetValue = netValue * factorForRow;
                var multiplicatedGrossValue = netValue * factorForRow;
                taxRate = 0.0m;
                taxRateKey = "";
                // If a without-tax setting is blank, the value chosen for the first row is still
                // in its variable and is used again for the second row.
                taxRateKey = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_DEFAULT_USEDPART_WITHOUT_TAX_ROW_TAXKEY, "", externalClientNumber);
                if (columnTaxRateKey != null && !string.IsNullOrWhiteSpace(taxRateKey))
                {
                    result4TaxRateKey = new RecognitionResult(RecognitionSource.Manually, columnTaxRateKey.FieldId,
                                                              columnTaxRateKey.FieldName,
                                                              columnTaxRateKey.InternalNameOfField);
                    result4TaxRateKey.Text = taxRateKey;
                    result4TaxRateKey.InternalValue = taxRateKey;
                }

                postingAccount = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_DEFAULT_USEDPART_WITHOUT_TAX_ROW_POSTINGACCOUNT, "", externalClientNumber);
                if (columnPostingAccount != null && !string.IsNullOrWhiteSpace(postingAccount))
                {
                    result4PostingAccount = new RecognitionResult(RecognitionSource.Manually, columnPostingAccount.FieldId, columnPostingAccount.FieldName, columnPostingAccount.InternalNameOfField);
                    result4PostingAccount.Text = postingAccount;
                    result4PostingAccount.InternalValue = postingAccount;
                }

                costCentre = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_DEFAULT_USEDPART_WITHOUT_TAX_ROW_COSTCENTRE, "", externalClientNumber);
                if (columnCostCentre != null && !string.IsNullOrWhiteSpace(costCentre))
                {
                    result4CostCentre = new RecognitionResult(RecognitionSource.Manually, columnCostCentre.FieldId, columnCostCentre.FieldName, columnCostCentre.InternalNameOfField);
                    result4CostCentre.Text = costCentre;
                    result4CostCentre.InternalValue = costCentre;
                }

                postingText = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_DEFAULT_USEDPART_WITHOUT_TAX_ROW_POSTINGTEXT, "", externalClientNumber);
                this.AddRowForUsedPartTax(clientId, table, valueListCache4CreditDebitSign, result4CurrencyUnit, result4TaxRateKey, result4PostingAccount, result4CostCentre, result4Project, result4CostObject, result4BookingText, fieldService, valueListService, doctype, columnDebitAndCreditSign,
                                          multipliedNetValue, multiplicatedGrossValue, taxRate, columnPostingGross, fieldPostingGross, columnPostingNet, fieldPostingNet,
                                          columnTaxRate, columnCurrencyUnit, columnBookingText, postingText, globalDocumentFields);
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }
        }

        /// <summary>
        /// Appends one used-part row with net, gross and tax rate marked SafeByCalculation, plus
        /// currency, posting text and the given overrides. It then fills remaining empty cells from
        /// the global fields.
        /// </summary>
        private void AddRowForUsedPartTax(int clientId, LineItemDataTable table, IDatabaseSearchCache valueListCache4CreditDebitSign, DocumentField result4CurrencyUnit, ISimpleRecognitionResult result4TaxRateKey,
            ISimpleRecognitionResult result4PostingAccount, ISimpleRecognitionResult result4CostCentre, ISimpleRecognitionResult result4Project,
            ISimpleRecognitionResult result4CostObject, ISimpleRecognitionResult result4BookingText, IFieldService fieldService, IValueListService valueListService, Doctype doctype, LineItemDataColumn debitAndCreditSignCol,
            decimal? netValue, decimal? grossValue, decimal? taxRate, LineItemDataColumn postingGrossCol, Field postingGrossField, LineItemDataColumn postingNetCol,
            Field postingNetField, LineItemDataColumn taxRateCol, LineItemDataColumn currencyCol, LineItemDataColumn bookingTextCol, string postingText, params DocumentField[] globalDocumentFields)
        {
            // The factor -1 turns a negative amount positive when the sign column expresses the
            // direction.
            int factorForRow = -1;
            var newRow = table.CreateNewRow();

            // Sign handling happens only when the sign column exists; without it, negative amounts
            // are written as they are.
            if (debitAndCreditSignCol != null)
            {
                var creditValueRow = valueListCache4CreditDebitSign.GetEntryByKey("S", clientId);
                var debitValueRow = valueListCache4CreditDebitSign.GetEntryByKey("H", clientId);
                var isDocumentDebit = doctype.StandardDoctype.IncomingDocumentAsDebit();
                var valueIsPositive = valreza.Workflow.Core.Util.UseAmountSignForCreditDebitHelper.IsDecimalValuePositive(netValue);
                IValueRow valueToSet4DebitAndCreditSignColumn = CreditDebitColumnTableSetter.GetInternalValueToSet(isDocumentDebit, debitValueRow, creditValueRow);
                // A negative net flips both amounts and swaps the sign row. Example: -100.00 /
                // -100.00 become 100.00 / 100.00 with the other sign row.
                if (valueIsPositive == false)
                {
                    netValue = netValue * factorForRow;
                    grossValue = grossValue * factorForRow;
                    if (valueToSet4DebitAndCreditSignColumn.Key == creditValueRow.Key)
                    {
                        valueToSet4DebitAndCreditSignColumn = debitValueRow;
                    }
                    else if (valueToSet4DebitAndCreditSignColumn.Key == debitValueRow.Key)
                    {
                        valueToSet4DebitAndCreditSignColumn = creditValueRow;
                    }
                }

                var dataCell4DebitAndCreditSign = newRow.GetOrCreateCell(debitAndCreditSignCol.ColumnName);
                dataCell4DebitAndCreditSign.Set(valueToSet4DebitAndCreditSignColumn);
            }

            var dataCell4Gross = newRow.GetOrCreateCell(postingGrossCol.ColumnName);
            dataCell4Gross.ClearData();
            var formattedPostingGross = ColumnFormatterService.GetFormattedTextForColumn(postingGrossField, grossValue, doctype);
            dataCell4Gross.Set(formattedPostingGross, grossValue);
            dataCell4Gross.Validity = ValidityContainer.SafeByCalculation;
            var dataCell4Net = newRow.GetOrCreateCell(postingNetCol.ColumnName);
            dataCell4Net.ClearData();
            var formattedPostingNet = ColumnFormatterService.GetFormattedTextForColumn(postingNetField, netValue, doctype);
            dataCell4Net.Set(formattedPostingNet, netValue);
            dataCell4Net.Validity = ValidityContainer.SafeByCalculation;

            // The tax rate column is used without a null check and must exist; its field is looked
            // up by internal name rather than by id.
            var dataCell4TaxRate = newRow.GetOrCreateCell(taxRateCol.ColumnName);
            dataCell4TaxRate.ClearData();
            var taxRateField = fieldService.GetField(taxRateCol.InternalNameOfField);
            var formattedValue = ColumnFormatterService.GetFormattedTextForColumn(taxRateField, taxRate, doctype);
            dataCell4TaxRate.Set(formattedValue, taxRate);
            dataCell4TaxRate.Validity = ValidityContainer.SafeByCalculation;

            // Set extra column values
            if (currencyCol != null)
            {
                var dataCell4Currency = newRow.GetOrCreateCell(currencyCol.ColumnName);
                // The currency is copied as the raw internal value of the currency result.
                dataCell4Currency.Set(result4CurrencyUnit.InternalValue);
            }

            if (bookingTextCol != null)
            {
                var dataCell4BookingText = newRow.GetOrCreateCell(bookingTextCol.ColumnName);
                // A blank configured text falls back to the posting-text result's value, or an
                // empty string.
                if (string.IsNullOrEmpty(postingText))
                {
                    postingText = result4BookingText.InternalValue?.ToString() ?? ""; //overwrite postingText, because it has another value for row and result
                }
                dataCell4BookingText.Set(postingText);
            }

            // Each result with blank text is skipped by SetColumnValue, so only real overrides or
            // copied field values reach the row.
            SetColumnValue(clientId, table, result4TaxRateKey, fieldService, valueListService, newRow);
            SetColumnValue(clientId, table, result4PostingAccount, fieldService, valueListService, newRow);
            SetColumnValue(clientId, table, result4CostCentre, fieldService, valueListService, newRow);
            SetColumnValue(clientId, table, result4Project, fieldService, valueListService, newRow);
            SetColumnValue(clientId, table, result4CostObject, fieldService, valueListService, newRow);
            this.UpdateRowByColumnValuesIfEmpty(fieldService, doctype, globalDocumentFields, newRow);
        }

        /// <summary>
        /// Places one result into its column of the row, resolving it to a value row when possible.
        /// Null results and results with blank text change nothing.
        /// </summary>
        private static void SetColumnValue(int clientId, LineItemDataTable table, ISimpleRecognitionResult recognitionResult, IFieldService fieldService, IValueListService valueListService, LineItemDataRow newRow)
        {
            if (recognitionResult != null && !string.IsNullOrWhiteSpace(recognitionResult.Text))
            {
                LineItemDataColumn column = null;
                // A positive FieldId finds the column by id; otherwise the internal name is used.
                // A blank name only triggers the debug break and ends in the missing-column
                // warning.
                if (recognitionResult.FieldId > 0)
                {
                    column = table.GetColumnByFieldId(recognitionResult.FieldId);
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(recognitionResult.InternalNameOfField))
                    {
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("InternalName nicht gesetzt!");
                    }
                    else
                    {
                        column = table.GetColumnByInternalNameOrName(recognitionResult.InternalNameOfField);
                    }
                }

                if (column != null)
                {
                    var newCell = newRow.GetOrCreateCell(column.ColumnName);
                    // A result that already holds a value row is used directly. Otherwise its text
                    // is looked up as a key in the first value list of its field, and without a
                    // list or match the raw text and value are written.
                    IValueRow valueRow = recognitionResult.InternalValue as IValueRow;
                    if (valueRow == null)
                    {
                        Field field = fieldService.GetField(recognitionResult.FieldId);
                        if (field.ValueListIds.Any())
                        {
                            var postingAccountTaxValueListCache = valueListService.CreateDatabaseSearchCache(field.ValueListIds.First());
                            if (postingAccountTaxValueListCache != null)
                            {
                                valueRow = postingAccountTaxValueListCache.GetEntryByKey(recognitionResult.Text, clientId);
                            }
                        }
                    }

                    // Page, region, source and validity are copied before the value is set, so the
                    // cell points to where the value came from.
                    newCell.Page = recognitionResult.Page;
                    newCell.Region = recognitionResult.Region;
                    newCell.RecognitionSource = recognitionResult.RecognitionSource;
                    newCell.Validity = recognitionResult.Validity;

                    if (valueRow != null)
                    {
                        newCell.Set(valueRow.DisplayValue, valueRow);
                    }
                    else
                    {
                        newCell.Set(recognitionResult.Text, recognitionResult.InternalValue);
                    }
                }
                else
                {
                    _log.WarnFormat("Spalte für {0} nicht vorhanden!", recognitionResult.FieldName);
                }
            }
        }

        /// <summary>
        /// Splits the booking into one row per non-zero net part and returns true when any part was
        /// written. Fewer than two usable parts change nothing. Example: goods 100 and shipping 10
        /// with one existing row give that row net 100, then a copy of it with net 10, each with
        /// its line category.
        /// </summary>
        private bool CreateBookingRowsByNetParts(Doctype doctype, int clientId, LineItemDataTable table,
            Profile profile, IFieldService fieldService,
            IValueListService valueListService, decimal? taxRate,
            params DocumentField[] result4NetParts)
        {
            bool oneBookingRowCreated = false;
            if (result4NetParts.Length > 1)
            {
                result4NetParts = result4NetParts
                    .Where(result4NetPart => result4NetPart != null && result4NetPart.InternalValue != null && result4NetPart.IsNullOrZero() == false)
                    .ToArray();

                if (result4NetParts.Length > 1)
                {
                    var columnPostingNet = table.GetColumnByInternalNameOrName("PostingNet");
                    var columnPostingGross = table.GetColumnByInternalNameOrName("PostingGross");
                    var columnLineCategory = table.GetColumnByInternalNameOrName("LineCategory");
                    Field fieldPostingNet = fieldService.GetField(columnPostingNet.FieldId);
                    Field fieldPostingGross = fieldService.GetField(columnPostingGross.FieldId);
                    Field fieldLineCategory = fieldService.GetFieldByInternalName("LineCategory");
                    IDatabaseSearchCacheList lineCategoryValueListCache = null;
                    if (fieldLineCategory != null)
                    {
                        // The line category cache spans all value lists of that field.
                        lineCategoryValueListCache = valueListService.CreateDatabaseSearchCache(fieldLineCategory.ValueLists);
                    }

                    foreach (var result4NetPart in result4NetParts)
                    {
                        if (result4NetPart == null || result4NetPart.InternalValue == null || result4NetPart.IsNullOrZero())
                        {
                            continue;
                        }

                        LineItemDataRow newLineItemDataRow = null;
                        // The first part writes into row 0, or a new row on an empty table. Each
                        // later part copies row 0 again, cells included, then overwrites net,
                        // gross and category on the copy.
                        if (table.Rows.Count == 0)
                        {
                            newLineItemDataRow = table.CreateNewRow();
                        }
                        else if (table.Rows.Count >= 1)
                        {
                            newLineItemDataRow = table.Rows[0];
                            if (oneBookingRowCreated)
                            {
                                var clonedLineItemDataRow = newLineItemDataRow.Copy(true);
                                table.Add(clonedLineItemDataRow);
                                foreach (LineItemDataCell column in newLineItemDataRow)
                                {
                                    var newCell = clonedLineItemDataRow.GetOrCreateCell(column.FieldName);
                                    newCell.CopyFrom(column);
                                }

                                newLineItemDataRow = clonedLineItemDataRow;
                            }
                        }
                        else
                        {
                            return false;
                        }

                        var dataCell4BookingGross = newLineItemDataRow.GetOrCreateCell(columnPostingGross.ColumnName);
                        // Gross is cleared first and stays empty when no rate is known or the
                        // calculator gives null.
                        dataCell4BookingGross.ClearData();
                        if (taxRate != null)
                        {
                            var net = result4NetPart.InternalValue as decimal?;
                            var gross = TaxRateCalculator.CalcGrossByNetAndTaxRate(net, taxRate);
                            if (gross != null)
                            {
                                dataCell4BookingGross.Set(ColumnFormatterService.GetFormattedTextForColumn(fieldPostingGross, gross, doctype), gross);
                                dataCell4BookingGross.Validity = ValidityContainer.SafeByCalculation;
                            }
                        }


                        var dataCell4BookingNet = newLineItemDataRow.GetOrCreateCell(columnPostingNet.ColumnName);
                        var netText = ColumnFormatterService.GetFormattedTextForColumn(fieldPostingNet, result4NetPart.InternalValue, doctype);
                        // The net keeps the part's raw signed value, unlike the absolute values
                        // used for the slot rows.
                        dataCell4BookingNet.Set(netText, result4NetPart.InternalValue);

                        dataCell4BookingNet.Region = result4NetPart.Region;
                        dataCell4BookingNet.Page = result4NetPart.Page;

                        if (columnLineCategory != null && lineCategoryValueListCache != null)
                        {
                            // The category is mapped from the part's internal field name; an
                            // unmapped name or a key missing from the list leaves no category
                            // cell.
                            var lineCategory = InternalNameLineCategoryMapper.GetByInternalNameOfField(result4NetPart.InternalNameOfField);
                            if (!string.IsNullOrWhiteSpace(lineCategory))
                            {
                                var lineCategoryValueRow = lineCategoryValueListCache.GetEntryByKey(lineCategory, clientId);
                                if (lineCategoryValueRow != null)
                                {
                                    var dataCell = newLineItemDataRow.GetOrCreateCell(columnLineCategory.ColumnName);
                                    dataCell.Set(lineCategoryValueRow);
                                    dataCell.Region = result4NetPart.Region;
                                    dataCell.Page = result4NetPart.Page;
                                }
                            }
                        }

                        oneBookingRowCreated = true;
                    }
                }
            }

            return oneBookingRowCreated;
        }

        /// <summary>
        /// Splits one booking into a goods row and, when a delivery amount exists, a delivery row.
        /// Each gets the net, a calculated gross, a configured account and a fixed line category.
        /// The caller passes PackagingAndShipping as the delivery amount.
        /// </summary>
        private bool CreateBookingRowsByGoodsAndDelivery(Doctype doctype, int clientId, LineItemDataTable table,
            Profile profile, IFieldService fieldService,
            IValueListService valueListService, decimal? taxRate,
            DocumentField result4Delivery, DocumentField result4Goods)
        {
            WriteLog("CreateBookingRowsByGoodsAndDelivery", "Info");
            _log.InfoFormat("CreateBookingRowsByGoodsAndDelivery");

            // With a zero or missing goods value nothing is written but true is still returned; a
            // non-decimal value makes the cast throw to the caller's catch.
            bool continueRecognition = result4Goods.InternalValue != null && (decimal)result4Goods.InternalValue != 0.0m;
            if (continueRecognition)
            {
                var fieldLineCategory = fieldService.GetFieldByInternalName("LineCategory");
                IDatabaseSearchCacheList lineCategoryValueListCache = null;
                if (fieldLineCategory != null)
                {
                    lineCategoryValueListCache = valueListService.CreateDatabaseSearchCache(fieldLineCategory.ValueLists);
                }
                _log.InfoFormat("result4TaxRate    " + taxRate);
                _log.InfoFormat("result4Delivery " + result4Delivery.InternalValue);
                _log.InfoFormat("result4Goods    " + result4Goods.InternalValue);

                // A delivery row is only made for a non-zero delivery amount.
                bool wantSaparateBookingRowForDelivery = result4Delivery.InternalValue != null && (decimal)result4Delivery.InternalValue != 0.0m;

                LineItemDataRow goodsPartLineItemDataRow = null;
                LineItemDataRow deliveryPartLineItemDataRow = null;
                // One existing row becomes the goods row and is copied for delivery. An empty
                // table gets new rows, and more than one row stops with false.
                if (table.Rows.Count == 1)
                {
                    _log.InfoFormat("reuseGoodsRow");
                    goodsPartLineItemDataRow = table.Rows[0];
                    if (wantSaparateBookingRowForDelivery)
                    {
                        _log.InfoFormat("createDeliveryRow");
                        deliveryPartLineItemDataRow = goodsPartLineItemDataRow.Copy(true);
                        table.Add(deliveryPartLineItemDataRow);
                        foreach (LineItemDataCell column in goodsPartLineItemDataRow)
                        {
                            var newCell = deliveryPartLineItemDataRow.GetOrCreateCell(column.FieldName);
                            newCell.CopyFrom(column);
                        }
                    }
                }
                else if (table.Rows.Count == 0)
                {
                    _log.InfoFormat("createGoodsRow");
                    goodsPartLineItemDataRow = table.CreateNewRow();
                    if (wantSaparateBookingRowForDelivery)
                    {
                        _log.InfoFormat("createDeliveryRow");
                        deliveryPartLineItemDataRow = table.CreateNewRow();
                    }
                }
                else
                {
                    _log.InfoFormat("Break Goods and Delivery Logik");
                    return false; //only if bookingrow created continue
                }

                Profile profile4CurrentDoctype = profile;
                // The goods and delivery accounts come from profile settings without a
                // client-specific lookup.
                String goodsPartPostingAccount =
                    profile4CurrentDoctype.GetCustomSettingValue<string>(ProfileCustomSettingConstants.ACCOUNTING_DEFAULT_POSTINGACCOUNT_GOODS);
                string deliveryPartPostingAccount =
                    profile4CurrentDoctype.GetCustomSettingValue<string>(ProfileCustomSettingConstants.ACCOUNTING_DEFAULT_POSTINGACCOUNT_DELIVERY);

                var columnPostingNet = table.GetColumnByInternalNameOrName("PostingNet");
                var columnPostingGross = table.GetColumnByInternalNameOrName("PostingGross");
                var columnLineCategory = table.GetColumnByInternalNameOrName("LineCategory");
                IDatabaseSearchCache postingAccountValueListCache = null;
                var columnPostingAccount = table.GetColumnByInternalNameOrName("PostingAccount");
                if (columnPostingAccount != null)
                {
                    var postingAccountField = fieldService.GetField(columnPostingAccount.FieldId);
                    postingAccountValueListCache = valueListService.CreateDatabaseSearchCache(postingAccountField.ValueListIds.First());
                }

                Field fieldPostingNet = fieldService.GetField(columnPostingNet.FieldId);
                Field fieldPostingGross = fieldService.GetField(columnPostingGross.FieldId);

                var dataCell4GoodsPartGross = goodsPartLineItemDataRow.GetOrCreateCell(columnPostingGross.ColumnName);
                dataCell4GoodsPartGross.ClearData();
                if (taxRate != null)
                {
                    var net = result4Goods.InternalValue as decimal?;
                    var gross = TaxRateCalculator.CalcGrossByNetAndTaxRate(net, taxRate);
                    if (gross != null)
                    {
                        dataCell4GoodsPartGross.Set(ColumnFormatterService.GetFormattedTextForColumn(fieldPostingGross, gross, doctype), gross);
                        dataCell4GoodsPartGross.Validity = ValidityContainer.SafeByCalculation;
                    }
                }

                var dataCell4GoodsPartNet = goodsPartLineItemDataRow.GetOrCreateCell(columnPostingNet.ColumnName);
                var netText = ColumnFormatterService.GetFormattedTextForColumn(fieldPostingNet, result4Goods.InternalValue, doctype);
                dataCell4GoodsPartNet.Set(netText, result4Goods.InternalValue);

                dataCell4GoodsPartNet.Region = result4Goods.Region;
                dataCell4GoodsPartNet.Page = result4Goods.Page;

                //set Account
                if (columnPostingAccount != null)
                {
                    LineItemDataCell dataCell = goodsPartLineItemDataRow.GetOrCreateCell(columnPostingAccount.ColumnName);
                    if (postingAccountValueListCache != null)
                    {
                        // An account missing from the value list is only logged; the cell is
                        // created but left as it was.
                        var valueRow = postingAccountValueListCache.GetEntryByKey(goodsPartPostingAccount, clientId);
                        if (valueRow != null)
                        {
                            dataCell.Set(valueRow.DisplayValue, valueRow);
                        }
                        else
                        {
                            _log.WarnFormat("Das Sachkonto für Warenwert '{0}' ist nicht in der Werteliste enhalten!", goodsPartPostingAccount);
                        }
                    }
                }

                if (columnLineCategory != null && lineCategoryValueListCache != null)
                {
                    // The category key is fixed, so the lookup below only fails when that key is
                    // missing from the value list.
                    var lineCategory = "AmountOfGoods";
                    if (!string.IsNullOrWhiteSpace(lineCategory))
                    {
                        var lineCategoryValueRow = lineCategoryValueListCache.GetEntryByKey(lineCategory, clientId);
                        if (lineCategoryValueRow != null)
                        {
                            var dataCell = goodsPartLineItemDataRow.GetOrCreateCell(columnLineCategory.ColumnName);
                            dataCell.Set(lineCategoryValueRow);
                            dataCell.Region = result4Goods.Region;
                            dataCell.Page = result4Goods.Page;
                        }
                    }
                }

                if (wantSaparateBookingRowForDelivery)
                {
                    var dataCell4DeliveryPartGross = deliveryPartLineItemDataRow.GetOrCreateCell(columnPostingGross.ColumnName);
                    dataCell4DeliveryPartGross.ClearData();
                    if (taxRate != null)
                    {
                        var net = result4Delivery.InternalValue as decimal?;
                        var gross = TaxRateCalculator.CalcGrossByNetAndTaxRate(net, taxRate);
                        if (gross != null)
                        {
                            _log.WarnFormat("Delivery Gross: " + gross);
                            dataCell4DeliveryPartGross.Set(ColumnFormatterService.GetFormattedTextForColumn(fieldPostingGross, gross, doctype), gross);
                            dataCell4DeliveryPartGross.Validity = ValidityContainer.SafeByCalculation;
                        }
                    }
                    else
                    {
                        _log.WarnFormat("TaxRate is null");
                    }

                    var dataCell4DeliveryPartNet = deliveryPartLineItemDataRow.GetOrCreateCell(columnPostingNet.ColumnName);
                    var deliveryNetText = ColumnFormatterService.GetFormattedTextForColumn(fieldPostingNet, result4Delivery.InternalValue, doctype);
                    dataCell4DeliveryPartNet.Set(deliveryNetText, result4Delivery.InternalValue);

                    dataCell4DeliveryPartNet.Region = result4Delivery.Region;
                    dataCell4DeliveryPartNet.Page = result4Delivery.Page;

                    //set deliveryPostingAccount
                    if (columnPostingAccount != null)
                    {
                        var dataCell = deliveryPartLineItemDataRow.GetOrCreateCell(columnPostingAccount.ColumnName);
                        if (postingAccountValueListCache != null)
                        {
                            var valueRow = postingAccountValueListCache.GetEntryByKey(deliveryPartPostingAccount, clientId);
                            if (valueRow != null)
                            {
                                dataCell.Set(valueRow.DisplayValue, valueRow);
                            }
                            else
                            {
                                _log.WarnFormat("Das Sachkonto für Bezugskosten '{0}' ist nicht in der Werteliste enhalten!", deliveryPartPostingAccount);
                            }
                        }
                    }

                    if (columnLineCategory != null && lineCategoryValueListCache != null)
                    {
                        var lineCategory = "PackagingAndShipping";
                        if (!string.IsNullOrWhiteSpace(lineCategory))
                        {
                            var lineCategoryValueRow = lineCategoryValueListCache.GetEntryByKey(lineCategory, clientId);
                            if (lineCategoryValueRow != null)
                            {
                                var dataCell = deliveryPartLineItemDataRow.GetOrCreateCell(columnLineCategory.ColumnName);
                                dataCell.Set(lineCategoryValueRow);
                                dataCell.Region = result4Delivery.Region;
                                dataCell.Page = result4Delivery.Page;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Fills one row column by column from the values of the chosen slot and returns true only
        /// when net or gross received a value. Other columns take values from the row's field
        /// results, and every decimal is multiplied by factorForRow. A cell is added only when its
        /// formatted text is not blank.
        /// </summary>
        private bool CreateAccountingRow(LineItemDataRow lineItemDataRow, IFieldService fieldService, Doctype doctype, LineItemDataTable table, ValidityContainer validity4Doctype, DocumentField result4TaxRate, DocumentField result4TaxRateKey,
                                         DocumentField result4TaxRateKey1, DocumentField result4TaxRateKey2, DocumentField result4TaxRateKey3,
                                         IValueRow default4TaxKey1, IValueRow default4TaxKey2, IValueRow default4TaxKey3, IDatabaseSearchCache valueListCache4CreditDebitSign, IDatabaseSearchCache currencyList,
                                         DocumentField result4Gross, decimal? gross, int vatRowIndex,
                                         decimal? vat1, decimal? vat2, decimal? vat3,
                                         DocumentField result4Net1, decimal? net1,
                                         DocumentField result4Net2, decimal? net2,
                                         DocumentField result4Net3, decimal? net3,
                                         DocumentField result4NoDecimalPlaceDiffValue, decimal? noDecimalPlaceDiffValue,
                                         DocumentField result4UsedPartTax, decimal? usedPartTax,
                                         int clientId,
                                         decimal factorForRow = 1.0m, bool ignoreValidity = false, params DocumentField[] fieldResultsForThisRow)
        {
            bool setSomeValues = false;
            foreach (var column in table.Columns)
            {
                //get Values for all columns
                LookupViewResultForCompletion lookupViewResult = null;
                RecognitionSource recognitionSource = RecognitionSource.None;
                var validity = ValidityContainer.Default;
                object val = null;
                Rectangle element = Rectangle.Empty;
                int page = -1;
                // The net is taken only when non-zero and, unless ignoreValidity is set, when
                // IsSaveStateOkForDarkProcessing accepts its validity; a rejected value writes a
                // warning entry to the document log.
                if (column.InternalNameOfField == "PostingNet")
                {
                    if (vatRowIndex == 1)
                    {
                        if (net1 != null && net1 != 0.0m)
                        {
                            if (ignoreValidity || IsSaveStateOkForDarkProcessing(result4Net1.Validity))
                            {
                                val = net1;
                                validity = result4Net1.Validity;
                                element = result4Net1.Region;
                                page = result4Net1.Page;
                                recognitionSource = result4Net1.RecognitionSource;
                            }
                            else
                            {
                                ValidityStateNotSaveEnougth(result4Net1);
                            }
                        }
                    }
                    else if (vatRowIndex == 2)
                    {
                        if (net2 != null && net2 != 0.0m)
                        {
                            if (ignoreValidity || IsSaveStateOkForDarkProcessing(result4Net2.Validity))
                            {
                                val = net2;
                                validity = result4Net2.Validity;
                                element = result4Net2.Region;
                                page = result4Net2.Page;
                                recognitionSource = result4Net2.RecognitionSource;
                            }
                            else
                            {
                                ValidityStateNotSaveEnougth(result4Net2);
                            }
                        }
                    }
                    else if (vatRowIndex == 3)
                    {
                        // Slot 3 also accepts a zero net when VAT3 is zero or the gross is zero,
                        // so a zero-rated or zero-sum document still gets amounts in this row.
                        var net3IsNotZero = net3 != null && net3 != 0.0m;
                        var net3IsZeroWithVat3 = net3 != null && net3 == 0.0m && vat3 != null && vat3 == 0.0m;
                        if (net3IsNotZero || net3IsZeroWithVat3 || gross == 0.0m && net3 == 0.0m)
                        {
                            if (ignoreValidity || IsSaveStateOkForDarkProcessing(result4Net3.Validity))
                            {
                                val = net3;
                                validity = result4Net3.Validity;
                                element = result4Net3.Region;
                                page = result4Net3.Page;
                                recognitionSource = result4Net3.RecognitionSource;
                            }
                            else
                            {
                                ValidityStateNotSaveEnougth(result4Net3);
                            }
                        }
                    }

                    if (val != null)
                        setSomeValues = true;
                }
                else if (column.InternalNameOfField == "PostingGross")
                {
                    if (vatRowIndex == 1)
                    {
                        if (net1 != null && net1 != 0.0m)
                        {
                            if (ignoreValidity || IsSaveStateOkForDarkProcessing(result4Net1.Validity))
                            {
                                // Net plus VAT stays null when VAT is null, as lifted decimal
                                // arithmetic gives null.
                                val = net1 + vat1;
                                validity = result4Net1.Validity;
                                element = result4Net1.Region;
                                page = result4Net1.Page;
                                recognitionSource = result4Net1.RecognitionSource;
                            }
                            else
                            {
                                ValidityStateNotSaveEnougth(result4Net1);
                            }
                        }
                    }
                    else if (vatRowIndex == 2)
                    {
                        if (net2 != null && net2 != 0.0m)
                        {
                            if (ignoreValidity || IsSaveStateOkForDarkProcessing(result4Net2.Validity))
                            {
                                val = net2 + vat2;
                                validity = result4Net2.Validity;
                                element = result4Net2.Region;
                                page = result4Net2.Page;
                                recognitionSource = result4Net2.RecognitionSource;
                            }
                            else
                            {
                                ValidityStateNotSaveEnougth(result4Net2);
                            }
                        }
                    }
                    else if (vatRowIndex == 3)
                    {
                        var net3IsNotZero = net3 != null && net3 != 0.0m;
                        var net3IsZeroWithVat3 = net3 != null && net3 == 0.0m && vat3 != null && vat3 == 0.0m;
                        if (net3IsNotZero || net3IsZeroWithVat3 || gross == 0.0m && net3 == 0.0m)
                        {
                            if (ignoreValidity || IsSaveStateOkForDarkProcessing(result4Net3.Validity))
                            {
                                // Slot 3 treats a missing VAT as 0, so its gross equals its net.
                                if (vat3 == null)
                                    vat3 = 0.0m;
                                val = net3 + vat3;
                                validity = result4Net3.Validity;
                                element = result4Net3.Region;
                                page = result4Net3.Page;
                                recognitionSource = result4Net3.RecognitionSource;
                            }
                            else
                            {
                                ValidityStateNotSaveEnougth(result4Net3);
                            }
                        }
                    }

                    // If IsSimilar accepts the recognized gross within 0.03 of net plus VAT, the
                    // recognized gross replaces the sum and brings its validity. Its region, page
                    // and source are only taken when it has a region.
                    if (gross != null)
                    {
                        if (val != null && gross.IsSimilar((decimal)val, 0.03m))
                        {
                            val = gross;
                            if (result4Gross != null)
                            {
                                validity = result4Gross.Validity;
                                if (result4Gross.Region != Rectangle.Empty)
                                {
                                    element = result4Gross.Region;
                                    page = result4Gross.Page;
                                    recognitionSource = result4Gross.RecognitionSource;
                                }
                            }
                        }
                    }

                    if (val != null)
                        setSomeValues = true;
                }
                else if (column.InternalNameOfField == "TaxRateKey")
                {
                    // The key comes from the slot's key field, then from the slot's default key,
                    // then from the general TaxRateKey field.
                    if (vatRowIndex == 1)
                    {
                        val = result4TaxRateKey1.InternalValue;
                        if (val != null)
                        {
                            validity = result4TaxRateKey1.Validity;
                            element = result4TaxRateKey1.Region;
                            page = result4TaxRateKey1.Page;
                            lookupViewResult = result4TaxRateKey1.LookupViewResult;
                            recognitionSource = result4TaxRateKey1.RecognitionSource;
                        }
                    }
                    else if (vatRowIndex == 2)
                    {
                        val = result4TaxRateKey2.InternalValue;
                        if (val != null)
                        {
                            validity = result4TaxRateKey2.Validity;
                            element = result4TaxRateKey2.Region;
                            page = result4TaxRateKey2.Page;
                            lookupViewResult = result4TaxRateKey2.LookupViewResult;
                            recognitionSource = result4TaxRateKey2.RecognitionSource;
                        }
                    }
                    else if (vatRowIndex == 3)
                    {
                        val = result4TaxRateKey3.InternalValue;
                        if (val != null)
                        {
                            validity = result4TaxRateKey3.Validity;
                            element = result4TaxRateKey3.Region;
                            page = result4TaxRateKey3.Page;
                            lookupViewResult = result4TaxRateKey3.LookupViewResult;
                            recognitionSource = result4TaxRateKey3.RecognitionSource;
                        }
                    }

                    if (val == null)
                    {
                        try
                        {
                            if (vatRowIndex == 1)
                            {
                                if (default4TaxKey1 != null)
                                    val = default4TaxKey1;
                            }
                            else if (vatRowIndex == 2)
                            {
                                if (default4TaxKey2 != null)
                                    val = default4TaxKey2;
                            }
                            else if (vatRowIndex == 3)
                            {
                                if (default4TaxKey3 != null)
                                    val = default4TaxKey3;
                            }
                        }
                        catch (Exception exc)
                        {
                            _log.Error(exc);
                        }

                        if (val == null)
                        {
                            if (result4TaxRateKey != null && result4TaxRateKey.InternalValue != null)
                            {

                                if (result4TaxRate != null)
                                {
                                    _log.DebugFormat("{0}", result4TaxRate.InternalValue);
                                }

                                _log.DebugFormat("{0}", result4TaxRateKey.InternalValue);
                                val = result4TaxRateKey.InternalValue;

                                if (val != null)
                                {
                                    validity = result4TaxRateKey.Validity;
                                    element = result4TaxRateKey.Region;
                                    page = result4TaxRateKey.Page;
                                    lookupViewResult = result4TaxRateKey.LookupViewResult;
                                    recognitionSource = result4TaxRateKey.RecognitionSource;
                                }
                            }
                        }
                    }
                }
                else if (column.InternalNameOfField == "DebitAndCreditSign")
                {
                    // The sign follows the raw value of the slot's net field, not the absolute
                    // amount used above.
                    bool? isCredit;
                    switch (vatRowIndex)
                    {
                        case 1:
                            isCredit = UseAmountSignForCreditDebitHelper.IsDecimalValuePositive(result4Net1);
                            break;
                        case 2:
                            isCredit = UseAmountSignForCreditDebitHelper.IsDecimalValuePositive(result4Net2);
                            break;
                        case 3:
                            isCredit = UseAmountSignForCreditDebitHelper.IsDecimalValuePositive(result4Net3);
                            break;
                        default:
                            // A slot outside 1 to 3 throws; the callers' catch blocks log it.
                            throw new ArgumentOutOfRangeException(nameof(vatRowIndex));
                    }

                    // For credit notes, a false answer about the amounts forces the credit
                    // direction. A true or null direction then gives "S" and false gives "H";
                    // other doctypes use the opposite mapping, with null giving "H". Both take the
                    // doctype's validity.
                    if (doctype != null && doctype.StandardDoctype.IsCreditNote())
                    {
                        bool? incomingIsCredit = UseAmountSignForCreditDebitHelper.UseAmountSignForCreditDebit(result4Net1, result4Net2, result4Net3, result4Gross);
                        if (incomingIsCredit == false)
                        {
                            isCredit = true;
                        }

                        if (isCredit == false)
                        {
                            val = valueListCache4CreditDebitSign.GetEntryByKey("H", clientId);
                        }
                        else
                        {
                            val = valueListCache4CreditDebitSign.GetEntryByKey("S", clientId);
                        }

                        validity = validity4Doctype;
                    }
                    else
                    {
                        if (isCredit == false)
                        {
                            val = valueListCache4CreditDebitSign.GetEntryByKey("S", clientId);
                        }
                        else
                        {
                            val = valueListCache4CreditDebitSign.GetEntryByKey("H", clientId);
                        }

                        validity = validity4Doctype;
                    }
                }
                else if (!string.IsNullOrWhiteSpace(column.InternalNameOfField))
                {
                    // Any other column takes the first result for this row with the same internal
                    // field name, using its completion value.
                    var result4field2 = fieldResultsForThisRow.FirstOrDefault(x => x.InternalFieldName == column.InternalNameOfField);
                    if (result4field2 != null)
                    {
                        val = result4field2.CompletionInternalValue;
                        validity = result4field2.Validity;
                        element = result4field2.Region;
                        page = result4field2.Page;
                        lookupViewResult = result4field2.LookupViewResult;
                        recognitionSource = result4field2.RecognitionSource;
                    }
                }

                string rowValue = string.Empty;
                if (val != null)
                {
                    // Only decimal values are scaled, so value rows such as keys are unchanged.
                    // Example: factor 0.5 turns a net of 100 into 50.
                    if (val is decimal)
                    {
                        val = (decimal)val * factorForRow;
                    }

                    var field = fieldService.GetField(column.FieldId);
                    rowValue = ColumnFormatterService.GetFormattedTextForColumn(field, val, doctype);
                }

                // A value whose formatted text is blank leaves no cell at all.
                if (!string.IsNullOrWhiteSpace(rowValue))
                {
                    var dataCell = lineItemDataRow.AddDataCell(column.ColumnName, rowValue, val, element, element,
                                                               validity, page,
                                                               source: recognitionSource);
                    if (dataCell != null)
                        dataCell.LookupViewResult = lookupViewResult;
                }
            }

            return setSomeValues;
        }

        /// <summary>
        /// Fills one empty cell from a field result, scaling decimals by the factor. A missing
        /// column or a cell that already holds data leaves the row unchanged.
        /// </summary>
        private void UpdateRowByColumnValueIfEmpty(LineItemDataRow lineItemDataRow, decimal factorForRow,
                                                        DocumentField fieldResultsForThisRow, IFieldService fieldService, Doctype doctype)
        {
            var column = lineItemDataRow.DataTable.Columns.FirstOrDefault(x => x.InternalNameOfField == fieldResultsForThisRow.InternalFieldName);
            if (column == null)
                return;

            var dataCell = lineItemDataRow.GetOrCreateCell(column);
            if (dataCell.IsEmpty == false)
                return;

            object val = fieldResultsForThisRow.CompletionInternalValue;
            ValidityContainer validity = fieldResultsForThisRow.Validity;
            Rectangle element = fieldResultsForThisRow.Region;
            int page = fieldResultsForThisRow.Page;
            LookupViewResultForCompletion lookupViewResult = fieldResultsForThisRow.LookupViewResult;
            RecognitionSource recognitionSource = fieldResultsForThisRow.RecognitionSource;

            string rowValue = string.Empty;
            if (val != null)
            {
                if (val is decimal)
                {
                    val = (decimal)val * factorForRow;
                }

                var field = fieldService.GetField(column.FieldId);
                rowValue = ColumnFormatterService.GetFormattedTextForColumn(field, val, doctype);
            }

            if (!string.IsNullOrWhiteSpace(rowValue))
            {
                dataCell.Set(rowValue, val);
                dataCell.Region = element;
                dataCell.Page = page;
                dataCell.Validity = validity;
                dataCell.RecognitionSource = recognitionSource;
                dataCell.LookupViewResult = lookupViewResult;
            }
        }

        /// <summary>
        /// Returns the absolute decimal value of a result, or null when the result or its value is
        /// missing or not a decimal; the last case is logged. Example: -119.00 gives 119.00.
        /// </summary>
        private decimal? GetDecimalValue(ISimpleRecognitionResult documentField)
        {
            try
            {
                if (documentField == null)
                {
                    return null;
                }

                if (documentField.InternalValue == null)
                {
                    return null;
                }

                decimal? result = documentField.InternalValue as decimal?;
                if (result == null)
                {
                    _log.Error($"Value of {documentField.InternalNameOfField}: '{documentField.InternalValue}' is no decimal");
                    return null;
                }

                return Math.Abs(result.Value);
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }

            return null;
        }

        /// <summary>
        /// Writes a warning to the document log naming the field, its validity and value; the
        /// amount is simply not used.
        /// </summary>
        private void ValidityStateNotSaveEnougth(DocumentField documentField)
        {
            var message = $"Validierungsstatus nicht ausreichend> Feld: {documentField.FieldName} Validierungsstatus: {documentField.Validity} Wert: {documentField.InternalValue}";
            WriteLog(message, SeverityCode.Warning.ToString());
        }

        /// <summary>
        /// When one slot's net has a value but no region and the other has a region but no value,
        /// the region, page and source are moved across. The used amount then points to where it
        /// was printed.
        /// </summary>
        private static void Check4SwapedNetFields(decimal? net2, DocumentField result4Net2,
      decimal? net1, DocumentField result4Net1)
        {
            if (net1 != null && result4Net1.Region.IsEmpty && net2 == null && !result4Net2.Region.IsEmpty)
            {
                result4Net1.Page = result4Net2.Page;
                result4Net1.Region = result4Net2.Region;
                result4Net1.RecognitionSource = result4Net2.RecognitionSource;
            }

            if (net2 != null && result4Net2.Region.IsEmpty && net1 == null && !result4Net1.Region.IsEmpty)
            {
                result4Net2.Page = result4Net1.Page;
                result4Net2.Region = result4Net1.Region;
                result4Net2.RecognitionSource = result4Net1.RecognitionSource;
            }
        }

        /// <summary>
        /// set TaxRate-value by TaxRateKey-value
        /// </summary>
        /// <param name="table"></param>
        /// <param name="profileOfDocument"></param>
        private static void FillTaxRate(Doctype doctype, LineItemDataTable table, Profile profileOfDocument, int clientId)
        {
            if (table == null || table.Rows.Count == 0)
                return;
            LineItemDataColumn taxRateKeyCol = table.GetColumnByInternalNameOrName("TaxRateKey");
            if (taxRateKeyCol == null)
                return;

            LineItemDataColumn taxRateCol = table.GetColumnByInternalNameOrName("TaxRate");
            if (taxRateCol == null)
                return;

            var fieldService = Kernel.Instance.Get<IFieldService>();
            var taxRateField = fieldService.GetField(taxRateCol.FieldId);
            var taxRateKeyField = fieldService.GetField(taxRateKeyCol.FieldId);

            var rowsToDelete = new List<LineItemDataRow>();
            // The key values are parsed with German number formatting, so a comma is the decimal
            // separator; for example "7,5" reads as 7.5.
            CultureInfo provider = new CultureInfo("de-DE");

            IList<decimal?> taxRates = Kernel.Instance.Get<ITaxRateService>().GetTaxRates(profileOfDocument, clientId);
            foreach (var row in table.Rows)
            {
                decimal? taxRate = null;
                LineItemDataCell taxRateKeyCell = row.GetCellByColumn(taxRateKeyCol);
                if (taxRateKeyCell != null && taxRateKeyCell.InternalValue != null)
                {
                    ValueRow tempValue = taxRateKeyCell.InternalValue as ValueRow;
                    if (tempValue != null)
                    {
                        if (tempValue.DecimalValue != null)
                        {
                            taxRate = tempValue.DecimalValue.Value;
                        }
                        else
                        {
                            decimal decimalVaue = 0m;
                            if (!decimal.TryParse((tempValue.Value?.ToString() ?? ""), NumberStyles.Any, provider, out decimalVaue))
                            {
                                _log.ErrorFormat("Can not parse {0} for TaxRate", tempValue.Value);
                            }
                            else
                            {
                                // A rate above 100 only triggers the debug break and is still
                                // used.
                                if (decimalVaue > 100)
                                {
                                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce();
                                }
                                taxRate = decimalVaue;
                            }
                        }
                    }
                    else
                    {
                        _log.WarnFormat("TaxRateKey ist keine ValueRow");
                    }
                }

                // Without a usable key the rate is computed from the row's net and gross against
                // the configured rates. A non-decimal cell makes the cast throw, which is logged
                // as a warning.
                if (taxRate == null)
                {
                    //get Taxrate from calculation
                    try
                    {
                        LineItemDataColumn grossColumn = table.GetColumnByInternalNameOrName("PostingGross");
                        LineItemDataColumn netColumn = table.GetColumnByInternalNameOrName("PostingNet");

                        var grossValue = row.GetCellByColumn(grossColumn);
                        var netValue = row.GetCellByColumn(netColumn);

                        if (grossValue != null && netValue != null)
                        {
                            var gross = (decimal?)grossValue.InternalValue;
                            var net = (decimal?)netValue.InternalValue;
                            taxRate = TaxRateCalculator.CalcTaxRateByNetAndGrossTotal(net, gross, taxRates);
                        }
                    }
                    catch (Exception exc)
                    {
                        _log.Warn(exc);
                    }
                }

                // A rate accepted by IsSimilar with a tolerance of 0.09 against any configured
                // rate is kept. A key is then only added when the row lacks one.
                if (taxRate != null && taxRates.Any(x =>
                                                    x.IsSimilar(taxRate, 0.09m)))
                {
                    var existingTaxRateKeyCell = row.GetCellByColumn(taxRateKeyCol);
                    if (existingTaxRateKeyCell == null || existingTaxRateKeyCell.InternalValue == null)
                    {
                        IValueListService valueListService = Kernel.Instance.Get<IValueListService>();
                        var taxRateKeyRow = valueListService.GetDefaultTaxRateKey(profileOfDocument, taxRate.Value, taxRateKeyField, clientId);
                        if (taxRateKeyRow != null)
                        {
                            row.AddDataCell(taxRateKeyCol.FieldName, taxRateKeyRow.DisplayValue, taxRateKeyRow,
                                              Rectangle.Empty, Rectangle.Empty, ValidityContainer.SafeByCalculation, -1, true, RecognitionSource.None);
                        }
                    }
                    else
                    {
                        _log.DebugFormat("TaxRateKeyCol bereits gesetzt und muss nicht angepasst werden: {0}", existingTaxRateKeyCell.InternalValue);
                    }


                    // The rate is rounded to one decimal place and written with SafeByCalculation,
                    // with page and regions cleared because it was calculated.
                    decimal? round = taxRate.Round(1);
                    var taxrateFormatted = ColumnFormatterService.GetFormattedTextForColumn(taxRateField, round, doctype);

                    var newRowValue = row.GetCellByColumn(taxRateCol);
                    if (newRowValue == null)
                    {
                        newRowValue = row.AddDataCell(taxRateCol.FieldName, taxrateFormatted, round, Rectangle.Empty,
                                                          Rectangle.Empty, ValidityContainer.SafeByCalculation, -1, true, RecognitionSource.None);
                    }
                    else
                    {
                        newRowValue.Set(taxrateFormatted, round);
                        newRowValue.Validity = ValidityContainer.SafeByCalculation;
                        newRowValue.Page = -1;
                        newRowValue.Region = Rectangle.Empty;
                        newRowValue.OriginalRegion = Rectangle.Empty;
                        newRowValue.ScaledRegion = Rectangle.Empty;

                    }

                    newRowValue.FieldId = taxRateCol.FieldId;
                }
                else
                {
                    // A rate that matches no configured rate marks the row for removal.
                    if (taxRate != null)
                    {
                        var wrongTaxRateMessage = String.Format("Taxrate {0}% is wrong!", taxRate);
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(wrongTaxRateMessage);
                        _log.Warn(wrongTaxRateMessage);
                        rowsToDelete.Add(row);
                    }
                }
            }

            // Removal waits until after the loop so the rows collection is not changed while it is
            // enumerated.
            foreach (var rowToDelete in rowsToDelete)
            {
                table.Rows.Remove(rowToDelete);
            }
        }

        /// <summary>
        /// Adds the decimal-place difference row to a table that already has rows when the
        /// difference is non-zero. The PostingAccount, CostCentre, Project and CostObject results
        /// serve as the global fields, and the same table instance is returned.
        /// </summary>
        public LineItemDataTable UpdateLineItems(int clientId, Doctype doctype, LineItemDataTable table, ValidityContainer validityforDoctype, Profile profile)
        {
            if (table != null && table.Rows.Any())
            {
                DocumentField result4NoDecimalPlaceDiffValue = GetFieldResult("NoDecimalPlaceDiffValue");
                bool hasDecimalPlaceDiffValue = result4NoDecimalPlaceDiffValue != null
                                                && result4NoDecimalPlaceDiffValue.InternalValue != null
                                                && (decimal?)result4NoDecimalPlaceDiffValue.InternalValue != 0.0m;
                if (hasDecimalPlaceDiffValue)
                {
                    // Missing results are replaced by empty DocumentField objects, so the
                    // difference row's lookups get no value from them and no null reference.
                    var result4PostingAccount = GetFieldResult("PostingAccount") ?? new DocumentField();
                    var result4CostCentre = GetFieldResult("CostCentre") ?? new DocumentField();
                    var result4Project = GetFieldResult("Project") ?? new DocumentField();
                    var result4CostObject = GetFieldResult("CostObject") ?? new DocumentField();
                    var result4CurrencyUnit = GetOrCreateFieldResult("CurrencyUnit") ?? new DocumentField();
                    var result4PostingText = this.GetAndSetPostingText(profile);

                    var fieldService = Kernel.Instance.Get<IFieldService>();
                    var valueListService = Kernel.Instance.Get<IValueListService>();
                    Field field = fieldService.GetFieldByInternalName("DebitAndCreditSign");
                    IDatabaseSearchCache valueListCache4CreditDebitSign =
                        valueListService.CreateDatabaseSearchCache(field.ValueListIds.First());

                    CreateBookingRowsForDecimalPlaceDiffValue(fieldService, valueListService, clientId, table, profile, doctype,
                                                              valueListCache4CreditDebitSign, result4NoDecimalPlaceDiffValue, result4CurrencyUnit, result4PostingText,
                                                              result4PostingAccount, result4CostCentre, result4Project, result4CostObject);
                }
            }

            return table;
        }
    }
}

/*
 * Builds an ERP delivery table on an invoice document from delivery positions looked up by
 * delivery note number, order number and supplier number, then reconciles that table's net and
 * gross sums against the document's header totals. FillPositionsByDeliveredDataFromERP is the
 * entry point. It checks profile settings and the doctype, collects delivery/order pairs from the
 * header and the line items, and calls CreateTable once per pair; a shared processedRows list
 * keeps a position from being added twice. If the sums still differ, it adds shipping, packaging,
 * charge and discount rows and copies matching invoice line items. CreateAutoDiffRow may then add
 * a difference row. Rows built from position data go through CreateRow, which fills each column
 * the table has and stamps every cell with one recognition source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.Services.Validation;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using Ninject;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Validation;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Validation.FactualCheck;
using valreza.Translation;
// ReSharper disable LocalizableElement

namespace valreza.Learning.Core.Services.ERP
{
    public class DeliveryDataService : ERPServiceBase, IDeliveryDataService
    {
        #region Fields

        /// <summary>
        /// Shared by every instance. It only receives technical warnings and caught exceptions;
        /// document-facing messages go through ILogService.WriteLog instead.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof (DeliveryDataService));

        #endregion

        #region IDeliveryDataService implementation

        /// <summary>
        /// Every exception raised anywhere in this method is caught at the end and logged, so a
        /// failure part-way leaves whatever rows and value rows were already added on the document.
        /// The many early returns are quiet exits: a return before the pair handling adds nothing.
        /// A return after it leaves the ERP table as CreateTable filled it.
        /// </summary>
        public void FillPositionsByDeliveredDataFromERP(RecognitionDocument currentDocument)
        {
            try
            {
                var profileService = ServiceFactory.Get<IProfileService>();
                var profile = profileService.GetById(currentDocument.ProfileId);

                // The factual-check setting defaults to true when the profile does not define it.
                // Only an explicit false switches the whole step off.
                if (!profile.GetCustomSettingValue(ProfileCustomSettingConstants.Task_FactualCheck, true))
                {
                    return;
                }

                // A doctype id of zero or below means no doctype is set. The method then exits, so
                // an invoice check is never attempted on an untyped document.
                var doctypeId = currentDocument.GetDoctypeId();
                Doctype doctype = null;
                if (doctypeId > 0)
                {
                    var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                    doctype = doctypeService.GetDoctype(doctypeId);
                    if (doctype.InternalName.IsInvoice() == false)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }

                var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
                var fields = profileService.GetRelevantFieldsForProfile(profile);

                // The supplier number is required. Without a non-blank final result there is
                // nothing to pass as the sender to the delivery lookup, and the method stops.
                var supplierNoField = fields.FirstOrDefault(x => x.InternalName == "SupplierRefId");
                var supplierResult = currentDocument.GetFinalResult(supplierNoField);

                if (supplierResult == null || string.IsNullOrWhiteSpace(supplierResult.Text))
                {
                    return;
                }
                var erpTables = profileService.GetRelevantTablesForProfile(profile, false);
                // A missing ERP delivery table, or one not active on the doctype, only produces a
                // warning. Processing goes on, and CreateTable later returns false for a null
                // structure after it has registered the positions as value rows.
                var erpTableStructure = erpTables.FirstOrDefault(x =>
                    x.InternalName == "CommoditiesManagementDelivered");
                if(erpTableStructure is null || !doctype.ActiveTableIds.Any(x=> x == erpTableStructure.Id))
                    _log.WarnFormat("ERP-Liefertabelle auf Dokumenttyp {0} NICHT vorhanden!", doctype.DisplayName);

                // The invoice line item table is required, because the per-row delivery/order
                // pairs are read from its final table.
                var lineItemTableStructure = erpTables.FirstOrDefault(x =>
                    x.InternalName == "Invoice Line Items");

                if (lineItemTableStructure == null)
                    return;

                // The delivery note and order number fields must both exist and be value lists.
                // Their final results are read as IValueRow below, and a plain field would never
                // yield one.
                var deliveryNumberField = fields.FirstOrDefault(x =>
                    x.InternalName == "DeliveryNoteNumber");
                if (deliveryNumberField == null || !deliveryNumberField.IsValueList) return;

                var deliveryResult = currentDocument.GetFinalResult(deliveryNumberField);

                var orderNoField = fields.FirstOrDefault(x =>
                    x.InternalName == "OrderNo");
                if (orderNoField == null || !orderNoField.IsValueList) return;

                var poResult = currentDocument.GetFinalResult(orderNoField);

                var valueRowForDeliveryNote =
                    deliveryResult?.InternalValue as IValueRow;
                // Picks the header delivery note number to use. A dummy value row contributes its
                // Text. A real row contributes its Lieferscheinnummer row data. No row gives an
                // empty string. The single-pair path below looks up deliveries with this value,
                // not just logs it.
                var deliveryNumberToLog = valueRowForDeliveryNote is not null && valueRowForDeliveryNote.IsDummy
                    ? valueRowForDeliveryNote.Text
                    : valueRowForDeliveryNote is not null
                        ? valueRowForDeliveryNote.TryGetRowData<string>("Lieferscheinnummer")
                        : string.Empty;
                var valueRowForOrderNo =
                    poResult?.InternalValue as IValueRow;
                // For the order number the value row Key is used directly, with an empty string
                // when there is no row.
                var orderToLog = valueRowForOrderNo != null ? valueRowForOrderNo.Key : string.Empty;

                var deliveryCheckStatusField =
                    fields.FirstOrDefault(x => x.InternalName == "DeliveryCheckStatus");
                var deliveryCheckTextField =
                    fields.FirstOrDefault(x => x.InternalName == "DeliveryCheckText");

                // The header delivery check status acts as the fallback for every line whose own
                // status cell has no keyed value row. It may stay null when the field or its
                // result is absent.
                IValueRow deliveryCheckStatusValueRow = null;
                if (deliveryCheckStatusField != null)
                {
                    var deliveryCheckStatusResult =
                        currentDocument.GetFinalResult(deliveryCheckStatusField);

                    if (deliveryCheckStatusResult != null)
                    {
                        deliveryCheckStatusValueRow =
                            deliveryCheckStatusResult.InternalValue as IValueRow;
                    }
                }

                var logService_WriteLogDelegates = logService.CreateWriteLogDelegate(currentDocument);

                // One entry per distinct order/delivery combination found on the line items, keyed
                // by DeliveryOrderPair.ToString. The dictionary is empty when the line item table
                // has no rows.
                var orderDeliveryPairs = CreateDeliveryOrderPairs(currentDocument,
                    lineItemTableStructure,
                    valueRowForDeliveryNote,
                    valueRowForOrderNo, deliveryCheckStatusValueRow);

                

                // Rows built directly from ERP data carry this source. The reconciliation rows
                // added further down switch to TimeProposal.
                var recognitionSource = GetRecognitionSourceForTableFromERP(profile,
                    GetExternalClientNumber(currentDocument.ClientId));

                var isTableFromERPcreated = false;
                // Shared across all CreateTable calls of this run. Each call skips positions whose
                // PositionId is already in the list and appends the new ones, which is what keeps
                // a position from being written twice when several pairs return it.
                var processedRows = new List<DeliveryPositionData>();

                // Poolmodell für mehrere Lieferscheine mit unterschiedlichen Lieferscheinnummern auf einem Dokument
                // So kann zu Rechnungen mit mehreren Lieferscheinnummern jeder Lieferschein beachtet werden
                // OHNE dass dabei die Rechnungsposition mehrfach angelegt wird!
                if (orderDeliveryPairs.Any() && orderDeliveryPairs.Count > 1)
                {
                    // In this branch the flag is set to true as soon as there are pairs, before
                    // any CreateTable call. The later reconciliation therefore runs whenever the
                    // ERP table structure exists, even if no pair produced rows.
                    isTableFromERPcreated = orderDeliveryPairs.Any();
                    foreach (var deliveryOrderPair in orderDeliveryPairs.Values)
                    {
                        var deliveryNumber = deliveryOrderPair.DeliveryNote;
                        var orderNo = deliveryOrderPair.OrderNo;
                        // A pair can have only one number. It is skipped only when both the
                        // delivery note and the order number are blank, for example when neither
                        // the line's cells nor the header supplied a keyed value row.
                        if (string.IsNullOrWhiteSpace(deliveryNumber) && string.IsNullOrWhiteSpace(orderNo))
                        {
                            _log.InfoFormat(TranslationKeys.BestellLieferscheinnummer_nicht_gefunden);
                            continue;
                        }

                        // ((A∧B) ∨ (A∧¬B) ∨ (B∧¬A))
                        var added = CreateTable(currentDocument,
                            profile,
                            deliveryNumber,
                            orderNo,
                            erpTableStructure,
                            recognitionSource,
                            supplierResult,
                            deliveryOrderPair.DeliveryCheckStatusValue,
                            processedRows);

                        if (!added)
                        {
                            // The pair is read back through its own ToString key, which maps to
                            // this same entry. The two numbers logged are therefore the pair's own
                            // order number and delivery note.
                            var copyOrderToLog = orderDeliveryPairs[deliveryOrderPair.ToString()].OrderNo;
                            var copyDeliveryNoteToLog = orderDeliveryPairs[deliveryOrderPair.ToString()].DeliveryNote;
                            LogDataIncomplete(currentDocument, logService, copyOrderToLog,
                                copyDeliveryNoteToLog);
                        }

                        isTableFromERPcreated = added || isTableFromERPcreated;
                    }
                }
                else
                {
                    // With zero or one distinct pair the header values are used, not the pair's
                    // values. A single line-level pair that differs from the header is therefore
                    // not looked up here.
                    if (string.IsNullOrWhiteSpace(deliveryNumberToLog) && string.IsNullOrWhiteSpace(orderToLog))
                    {
                        _log.InfoFormat(TranslationKeys.BestellLieferscheinnummer_nicht_gefunden);
                        return;
                    }

                    // ((A∧B) ∨ (A∧¬B) ∨ (B∧¬A))
                    isTableFromERPcreated = CreateTable(currentDocument,
                        profile,
                        deliveryNumberToLog,
                        orderToLog,
                        erpTableStructure,
                        recognitionSource,
                        supplierResult,
                        deliveryCheckStatusValueRow,
                        processedRows) || isTableFromERPcreated;

                    // In this branch the flag comes from CreateTable alone, since it was still
                    // false before. A false result logs which of the two numbers were present.
                    if (!isTableFromERPcreated)
                    {
                        LogDataIncomplete(currentDocument, logService, orderToLog, deliveryNumberToLog);
                    }
                }


                // This setting is read only after the ERP table has been filled. When it is false
                // the ERP rows stay on the document, and the sum comparison, extra cost rows and
                // difference row are all skipped.
                if (!profile.GetCustomSettingValue(ProfileCustomSettingConstants.CanFillPositionsFromCommoditiesManagement, true))
                {
                    //("Erp-Tabelle soll nicht beachtet werden, Belegpositionen bleiben unverändert.")
                    _log.WarnFormat(TranslationKeys.ERP_Tabelle_deaktiviert);
                    return;
                }

                if (isTableFromERPcreated && erpTableStructure != null)
                {
                    var table = GetOrCreateTable(currentDocument, erpTableStructure);

                    var totalTaxFieldNetERP = erpTableStructure.GetColumnByInternalName("TotalPrice");
                    if (totalTaxFieldNetERP is null)
                    {
                        _log.Warn("TotalPriceNet not on ERP-Table");
                        return; 

                    }

                    // The second argument is passed as false in every sum call in this file. A sum
                    // of exactly zero is treated as a missing amount, and the method stops after
                    // logging an ERP issue for the column.
                    var totalNetERP = table.GetSumForColumn(totalTaxFieldNetERP.Id, false);

                    if (totalNetERP == 0m)
                    {
                        logService.WriteLog(currentDocument, TranslationKeys.p0_Betrag_nicht_vorhanden,
                            "Error", new[] { "TotalPrice" }, "ERP", DocumentIssueConstants.ERP_ResolveAction);
                        return;
                    }

                    var totalTaxFieldGrossERP = erpTableStructure.GetColumnByInternalName("TotalPriceGross");
                    if (totalTaxFieldGrossERP is null)
                    {
                        _log.Warn("TotalPriceGross not on ERP-Table");
                        return;
                    }

                    var totalGrossERP = table.GetSumForColumn(totalTaxFieldGrossERP.Id, false);

                    if (totalGrossERP == 0m)
                    {
                        logService.WriteLog(currentDocument, TranslationKeys.p0_Betrag_nicht_vorhanden,
                            "Error", new[] { "TotalPriceGross" }, "ERP", DocumentIssueConstants.ERP_ResolveAction);
                        return;
                    }

                    // Both header totals must have a final result. If either is missing, the ERP
                    // table is left as built and no difference row is attempted.
                    var netTotalDocumentResult = GetFinalResult(currentDocument, "NetTotal");
                    var grossTotalDocumentResult = GetFinalResult(currentDocument, "Gross");

                    if (netTotalDocumentResult != null &&
                        grossTotalDocumentResult != null)
                    {
                        var netTotalDocument =
                            netTotalDocumentResult.GetDecimal();
                        var grossTotalDocument =
                            grossTotalDocumentResult.GetDecimal();
                        // The profile tolerance defaults to 0.04. Only a net or gross gap that
                        // IsSimilar does not accept within it starts the reconciliation below.
                        // CreateAutoDiffRow still runs afterwards either way.
                        var epsilonForRowGeneration = profile.GetCustomSettingValue(
                            ProfileCustomSettingConstants.ERP_CREATE_AUTOMATIC_DIFFERENCE_ROW_FROM_VALUE,
                            0.04m);
                        if (!netTotalDocument.IsSimilar(totalNetERP, epsilonForRowGeneration) ||
                            !grossTotalDocument.IsSimilar(totalGrossERP, epsilonForRowGeneration))
                        {
                            var taxRateService =
                                IoC_Kernel.Kernel.Instance.Get<ITaxRateService>();
                            var taxRates = taxRateService
                                .GetTaxRates(profile, currentDocument.ClientId);
                            // The header net and gross totals give the tax rate for the extra cost
                            // rows. If they do not match a configured rate, the rate is later
                            // derived from the differences instead.
                            var taxRate =
                                TaxRateCalculator.CalcTaxRateByNetAndGrossTotal(netTotalDocument, grossTotalDocument, taxRates);

                            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                            var lineCategoriesField = fieldService.GetFieldByInternalName("LineCategory");
                            var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                            // The line category value list is loaded once into a search cache. The
                            // AmountOfGoods entry is used both to tag rows below and to exclude
                            // goods rows from the line item search further down.
                            var lineCategoryCache = valueListService.CreateDatabaseSearchCache(lineCategoriesField.ValueLists, true);
                            var lineCategoryAmountOfGoods = lineCategoryCache.GetEntryByKey("AmountOfGoods", currentDocument.ClientId);
                            var lineCategoryColumn = table.GetColumnByInternalNameOrName("LineCategory");

                            // Warenwert entspricht der ERP-Tabelle: alle Zeilen als Warenwert kennzeichnen
                            var valueOfGoods = GetFinalResult(currentDocument, "InvoiceValueOfGoods")?.GetDecimal();
                            // If the document's value of goods is within 0.99 of the ERP net sum,
                            // the ERP rows are taken to be the goods. For example, a value of
                            // goods of 1000.50 against an ERP net of 1000.00 passes, and every ERP
                            // row's LineCategory cell is set to AmountOfGoods.
                            if (valueOfGoods.HasValue && valueOfGoods.IsSimilar(totalNetERP, 0.99m))
                            {
                                logService.WriteLog(currentDocument, TranslationKeys.Erp_p0_inHoehevon_p1_hinterlegt,
                                    "Info", new[] { "InvoiceValueOfGoods", totalNetERP.ToString() }, null, null);
                                if (lineCategoryColumn != null)
                                {
                                    foreach (var row in table.Rows)
                                    {
                                        var cell = row.GetOrCreateCell(lineCategoryColumn.ColumnName);
                                        cell.Set(lineCategoryAmountOfGoods);
                                    }
                                }
                            }

                            var orderPositionNumberColumn = table.GetColumnByInternalNameOrName("OrderPositionNumber");
                            var deliveryPositionIdColumn = table.GetColumnByInternalNameOrName("DeliveryCheckPositionId");
                            var deliveryNoteNumberColumn = table.GetColumnByInternalNameOrName("DeliveryNoteNumber");
                            var orderNoColumn = table.GetColumnByInternalNameOrName("OrderNo");
                            var descriptionColumn = table.GetColumnByInternalNameOrName("Description");
                            var articleNoColumn = table.GetColumnByInternalNameOrName("ArticleNo");
                            var articleNoColumn2 = table.GetColumnByInternalNameOrName("ArticleNo2");
                            var articleNoColumn3 = table.GetColumnByInternalNameOrName("ArticleNo3");
                            var quantityColumn = table.GetColumnByInternalNameOrName("Quantity");
                            var totalPriceNetColumn = table.GetColumnByInternalNameOrName("TotalPrice");
                            var taxRateColumn = table.GetColumnByInternalNameOrName("TaxRate");
                            var totalPriceGrossColumn = table.GetColumnByInternalNameOrName("TotalPriceGross");
                            var currencyColumn = table.GetColumnByInternalNameOrName("CurrencyUnit");
                            var taxRateKeyColumn = table.GetColumnByInternalNameOrName("TaxRateKey");
                            var postingAcountColumn = table.GetColumnByInternalNameOrName("PostingAccount");
                            var postingTextColumn = table.GetColumnByInternalNameOrName("PostingText");
                            var costCentreColumn = table.GetColumnByInternalNameOrName("CostCentre");
                            var costObjectColumn = table.GetColumnByInternalNameOrName("CostObject");
                            var projectColumn = table.GetColumnByInternalNameOrName("Project");

                            // Positive differences mean the document header is higher than the ERP
                            // table. For example, a net total of 120.00 against an ERP net of
                            // 100.00 gives netDiff 20.00, which the cost, charge and discount rows
                            // try to cover.
                            var netDiff = netTotalDocument - totalNetERP;
                            var grossDiff = grossTotalDocument - totalGrossERP;

                            // A negative difference means the ERP rows already exceed the header.
                            // This is logged as an error, but the method goes on; the helper below
                            // works on the absolute value.
                            if (netDiff < 0)
                            {
                                logService.WriteLog(currentDocument, TranslationKeys.SummeErp_p0_hoeher_SummeKopfdaten_p1,
                                    "Error", new[] { totalNetERP.ToString(), netTotalDocument.ToString() },
                                    "ERP", DocumentIssueConstants.ERP_ResolveAction);
                            }

                            // If the header totals yield no rate, the rate is derived from the net
                            // and gross differences. If that also fails, an error is logged and
                            // the method returns before any extra row or difference row is
                            // created.
                            if (!taxRate.HasValue)
                            {
                                var diffTaxRate = TaxRateCalculator.CalcTaxRateByNetAndGrossTotal(netDiff, grossDiff, taxRates);
                                if (!diffTaxRate.HasValue)
                                {
                                    logService.WriteLog(currentDocument, TranslationKeys.Steuersatz_Differenzen_p0p1_nicht_berechnet,
                                        "Error", new[] { netDiff.ToString(), grossDiff.ToString() },
                                        "ERP", DocumentIssueConstants.ERP_ResolveAction);
                                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(string.Format(
                                        TranslationKeys.Steuersatz_Differenzen_p0p1_nicht_berechnet,
                                        netDiff.ToString(), grossDiff.ToString()));
                                    return;
                                }

                                taxRate = diffTaxRate;
                            }

                            // All rows added from here on are marked TimeProposal rather than the
                            // ERP source, which sets them apart from the delivered positions.
                            recognitionSource = RecognitionSource.TimeProposal;

                            // Local helper that captures table, columns, taxRate and the category
                            // cache. It builds one row with quantity 1, the given net value and
                            // the category's display value as description and posting text, and
                            // sets the row's LineCategory cell to that category entry.
                            void CreateCategoryRow(decimal? value, string lineCategoryKey)
                            {
                                var lineCategory = lineCategoryCache.GetEntryByKey(lineCategoryKey, currentDocument.ClientId);
                                CreateRowForField(currentDocument,
                                    CreateDeliveryPositionData(value, taxRate, lineCategory.DisplayValue),
                                    table,
                                    deliveryPositionIdColumn,
                                    orderPositionNumberColumn,
                                    deliveryNoteNumberColumn,
                                    orderNoColumn,
                                    descriptionColumn,
                                    quantityColumn,
                                    totalPriceNetColumn,
                                    totalPriceGrossColumn,
                                    taxRateColumn,
                                    profile,
                                    currencyColumn,
                                    taxRateKeyColumn,
                                    postingAcountColumn,
                                    postingTextColumn,
                                    costCentreColumn,
                                    costObjectColumn,
                                    projectColumn,
                                    articleNoColumn,
                                    articleNoColumn2,
                                    articleNoColumn3,
                                    recognitionSource,
                                    lineCategoryColumn,
                                    null,
                                    deliveryCheckStatusField,
                                    lineCategory);
                            }

                            var shippingNetResult = GetFinalResult(currentDocument, "Shipping");
                            var packagingNetResult = GetFinalResult(currentDocument, "Packaging");
                            var packagingAndShippingNetResult = GetFinalResult(currentDocument, "PackagingAndShipping");
                            var additionalChargeTotalResult = GetFinalResult(currentDocument, "AdditionalChargeTotal");
                            var discountTotalResult = GetFinalResult(currentDocument, "DiscountTotal");

                            // Cost rows are added if a subset of the header cost values matches
                            // the net difference, or if the ERP table has no net cell near the
                            // shipping, packaging or combined value. They are skipped only when
                            // nothing matched and the table already seems to contain such a cost.
                            if (CheckExistingRowsAndClearNonRequiredResults(table, netDiff,
                                    ref shippingNetResult,
                                    ref packagingNetResult,
                                    ref packagingAndShippingNetResult,
                                    ref additionalChargeTotalResult,
                                    ref discountTotalResult) ||
                                !TableFromERPhasPackagingAndOrShipping(table, shippingNetResult, packagingNetResult,
                                    packagingAndShippingNetResult))
                            {
                                var rowAdded = false;
                                // Shipping and packaging each get their own row when their value
                                // is non-zero. The combined packaging-and-shipping value is used
                                // only when neither separate row was added, so the same cost is
                                // never booked twice.
                                if (shippingNetResult != null || packagingNetResult != null)
                                {
                                    var shippingValue = shippingNetResult?.GetDecimal();
                                    if (shippingValue.HasValue && shippingValue != 0)
                                    {
                                        CreateCategoryRow(shippingValue, "Shipping");
                                        rowAdded = true;
                                    }

                                    var packagingValue = packagingNetResult?.GetDecimal();
                                    if (packagingValue.HasValue && packagingValue != 0)
                                    {
                                        CreateCategoryRow(packagingValue, "Packaging");
                                        rowAdded = true;
                                    }
                                }

                                if (!rowAdded && packagingAndShippingNetResult != null)
                                {
                                    var packagingAndShippingValue = packagingAndShippingNetResult.GetDecimal();
                                    if (packagingAndShippingValue.HasValue && packagingAndShippingValue != 0)
                                    {
                                        CreateCategoryRow(packagingAndShippingValue, "PackagingAndShipping");
                                    }
                                }
                            }

                            // The additional charge is added only if the table's net sum, now
                            // including any cost rows, is still more than 0.99 below the header
                            // net total. If the table already reaches or exceeds the header, no
                            // charge row is added.
                            var totalNetAfterCosts = table.GetSumForColumn(totalTaxFieldNetERP.Id, false);
                            if (!netTotalDocument.IsSimilar(totalNetAfterCosts, 0.99m) && totalNetAfterCosts < netTotalDocument)
                            {
                                var additionalChargeValue = additionalChargeTotalResult?.GetDecimal();
                                if (additionalChargeValue.HasValue && additionalChargeValue != 0)
                                {
                                    CreateCategoryRow(additionalChargeValue, "AdditionalCharge");
                                }
                            }

                            // The discount row is checked the same way against the sum after
                            // charges. Its value goes into the row exactly as the document result
                            // gives it, so whether it lowers the sum depends on that value's sign.
                            var totalNetAfterCharges = table.GetSumForColumn(totalTaxFieldNetERP.Id, false);
                            if (!netTotalDocument.IsSimilar(totalNetAfterCharges, 0.99m) && totalNetAfterCharges < netTotalDocument)
                            {
                                var discountValue = discountTotalResult?.GetDecimal();
                                if (discountValue.HasValue && discountValue != 0)
                                {
                                    CreateCategoryRow(discountValue, "Discount");
                                }
                            }

                            // Both sums are recomputed after the added rows, and a zero sum again
                            // ends the method with an ERP issue. The tolerance for the final
                            // comparison is the fixed 0.99, not the profile epsilon used above.
                            totalNetERP = table.GetSumForColumn(totalTaxFieldNetERP.Id, false);
                            if (totalNetERP == 0m)
                            {
                                logService.WriteLog(currentDocument, TranslationKeys.p0_Betrag_nicht_vorhanden,
                                    "Error", new[] { totalTaxFieldNetERP.InternalName }, "ERP", DocumentIssueConstants.ERP_ResolveAction);
                                return;
                            }

                            totalGrossERP = table.GetSumForColumn(totalTaxFieldGrossERP.Id, false);
                            if (totalGrossERP == 0m)
                            {
                                logService.WriteLog(currentDocument, TranslationKeys.p0_Betrag_nicht_vorhanden,
                                    "Error", new[] { totalTaxFieldGrossERP.InternalName }, "ERP", DocumentIssueConstants.ERP_ResolveAction);
                                return;
                            }

                            if (!netTotalDocument.IsSimilar(totalNetERP, 0.99m) ||
                                !grossTotalDocument.IsSimilar(totalGrossERP, 0.99m))
                            {
                                // netDiff is recomputed from the updated sum. Only a remaining
                                // positive gap, with the header above the table, is searched for
                                // in the invoice line items.
                                netDiff = netTotalDocument - totalNetERP;

                                if (netDiff < 0)
                                {
                                    logService.WriteLog(currentDocument, TranslationKeys.SummeErp_p0_hoeher_SummeKopfdaten_p1,
                                        "Error", new[] { totalNetERP.ToString(), netTotalDocument.ToString() },
                                        "ERP", DocumentIssueConstants.ERP_ResolveAction);
                                }
                                else
                                {
                                    // Belegpositionen suchen, deren Summe die Differenz abdeckt, und in die ERP-Tabelle übernehmen
                                    var lineItemTable = currentDocument.GetFinalTable(lineItemTableStructure.Id);
                                    if (lineItemTable != null && lineItemTable.Rows.Any())
                                    {
                                        var lineItemCategoryColumn = lineItemTable.GetColumnByInternalNameOrName("LineCategory");
                                        if (lineItemCategoryColumn == null)
                                        {
                                            _log.WarnFormat("LineCategory Column does not exist!");
                                        }
                                        else
                                        {
                                            // Only line items whose LineCategory cell holds a
                                            // value row with a key other than AmountOfGoods are
                                            // candidates. Rows with no category value row are left
                                            // out.
                                            var candidateRows = new List<LineItemDataRow>();
                                            foreach (var row in lineItemTable.Rows)
                                            {
                                                var cell = row.GetOrCreateCell(lineItemCategoryColumn.ColumnName);
                                                if (cell.InternalValue is IValueRow rowCategory &&
                                                    rowCategory.Key != lineCategoryAmountOfGoods.Key)
                                                {
                                                    candidateRows.Add(row);
                                                }
                                            }

                                            if (candidateRows.Any())
                                            {
                                                // The test logic adds the rows' net values in the
                                                // order given. It accepts as soon as the running sum
                                                // is within 0.01 of netDiff and rejects as soon as
                                                // the sum exceeds it. For example, with netDiff
                                                // 15.00, rows of 10.00 and 5.00 are accepted after
                                                // the second row.
                                                var matchingRows = new AllPossibilitiesChecker().Test(candidateRows,
                                                    new AllPossibilitiesChecker.TestLogic<LineItemDataRow>(data =>
                                                    {
                                                        var sum = 0m;
                                                        foreach (var dataRow in data)
                                                        {
                                                            try
                                                            {
                                                                // An exception while reading a row's net cell is
                                                                // logged, and that row contributes nothing to the
                                                                // sum. The remaining rows are still added.
                                                                var netCell = dataRow.GetCellByFieldId(totalTaxFieldNetERP.Id);
                                                                var value = netCell.RecognitionResult.GetDecimal();
                                                                if (value.HasValue)
                                                                {
                                                                    sum += value.Value;
                                                                    if (netDiff.IsSimilar(sum, 0.01m))
                                                                    {
                                                                        return true;
                                                                    }

                                                                    if (sum > netDiff)
                                                                    {
                                                                        return false;
                                                                    }
                                                                }
                                                            }
                                                            catch (Exception exception)
                                                            {
                                                                _log.Error(exception);
                                                            }
                                                        }

                                                        return false;
                                                    }));

                                                // Each matching line item is copied into a new ERP
                                                // table row with WriteDataTo, not through CreateRow,
                                                // so these rows keep whatever data the line item
                                                // carries.
                                                foreach (var matchingRow in matchingRows)
                                                {
                                                    var newRow = table.CreateNewRow();
                                                    matchingRow.WriteDataTo(newRow);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Runs whenever both header totals exist, whether or not the
                        // reconciliation above ran. It compares the final ERP sums to the header
                        // once more and may add a single difference row.
                        CreateAutoDiffRow(currentDocument, profile, table, logService,
                            totalTaxFieldNetERP,
                            totalTaxFieldGrossERP, netTotalDocument, grossTotalDocument);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        #region Private Methods

        /// <summary>
        /// Returns an empty string when clientId is zero or below. It returns null when the client
        /// service finds no client for a positive id.
        /// </summary>
        private string GetExternalClientNumber(int clientId)
        {
            var client = "";
            if (clientId > 0)
            {
                IClientService clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                Client Client = clientService.Get(clientId);
                client = Client?.ExternalNumber;
            }

            return client;
        }


        /// <summary>
        /// Reads the MandantNo entry from the document results and returns its internal value as a
        /// string.
        /// </summary>
        private static string GetMandantNumber(RecognitionDocument currentDocument)
        {
            var mandant = currentDocument.Results["MandantNo"];
            return mandant.InternalValue.ToString();
        }

        #region Deliverypool methods

        /// <summary>
        /// Pairs are collected from the final line item table. Each line's own delivery note, order
        /// number and check status take precedence, and the header values fill any gaps.
        /// </summary>
        private static Dictionary<string, DeliveryOrderPair> CreateDeliveryOrderPairs(
            RecognitionDocument currentDocument,
            LineItemTable lineItemTableStructure, IValueRow totalValueRowForDeliveryNote,
            IValueRow totalValueRowForOrderNo, IValueRow totalDeliveryCheckStatusValue)
        {
            var result = new Dictionary<string, DeliveryOrderPair>();

            var resultLineItemTable =
                currentDocument.GetFinalTable(lineItemTableStructure.Id);

            if (resultLineItemTable is not null && resultLineItemTable.Rows.Any())
            {
                var deliveryNoteNumberColumn = resultLineItemTable.GetColumnByInternalNameOrName("DeliveryNoteNumber");
                var orderNoColumn = resultLineItemTable.GetColumnByInternalNameOrName("OrderNo");
                var deliveryCheckStatusColumn = resultLineItemTable.GetColumnByInternalNameOrName("DeliveryCheckStatus");

                // The dictionary is new at this point, so clearing it changes nothing.
                result.Clear();

                foreach (var row in resultLineItemTable.Rows)
                {
                    var pair = CreateDeliveryOrderPairFromRow(row,
                        deliveryNoteNumberColumn,
                        totalValueRowForDeliveryNote,
                        orderNoColumn,
                        totalValueRowForOrderNo, deliveryCheckStatusColumn, totalDeliveryCheckStatusValue);

                    // A line with neither an order nor a delivery note, even after the header
                    // fallback, yields no pair.
                    if (pair.IsEmpty)
                    {
                        continue;
                    }

                    // Keying by the pair's text collapses lines that share the same order number
                    // and delivery note into one entry. The first line's check status is the one
                    // kept for that key.
                    var key = pair.ToString();

                    if (result.ContainsKey(key) == false)
                    {
                        result.Add(key, pair);
                    }
                }
            }
     

            return result;
        }

        /// <summary>
        /// Each of the three cell values is taken only if the cell holds an IValueRow with a
        /// non-blank Key. A missing column, a plain text value or a blank key all fall back to the
        /// header value row passed in, which may itself be null.
        /// </summary>
        private static DeliveryOrderPair CreateDeliveryOrderPairFromRow(LineItemDataRow row,
            LineItemDataColumn deliveryNoteNumberColumn,
            IValueRow valueRowForDeliveryNote,
            LineItemDataColumn orderNoColumn,
            IValueRow valueRowForOrderNo, LineItemDataColumn deliveryCheckStatusColumn, IValueRow totalDeliveryCheckStatusValue)
        {
            var pair = new DeliveryOrderPair();

            var deliveryNoteNumberCell = row.GetCellByColumn(deliveryNoteNumberColumn);
            if (deliveryNoteNumberCell != null)
            {
                if (deliveryNoteNumberCell.InternalValue is IValueRow valueRow)
                {
                    if (!string.IsNullOrWhiteSpace(valueRow.Key))
                    {
                        pair.DeliveryNoteValue = valueRow;
                    }
                }
            }

            if (pair.DeliveryNoteValue is null)
            {
                pair.DeliveryNoteValue = valueRowForDeliveryNote;
            }

            var orderNoCell = row.GetCellByColumn(orderNoColumn);
            if (orderNoCell != null)
            {
                if (orderNoCell.InternalValue is IValueRow valueRow)
                {
                    if (!string.IsNullOrWhiteSpace(valueRow.Key))
                    {
                        pair.OrderNoValue = valueRow;
                    }
                }
            }

            if (pair.OrderNoValue is null)
            {
                pair.OrderNoValue = valueRowForOrderNo;
            }

            var deliveryCheckStatusCell = row.GetCellByColumn(deliveryCheckStatusColumn);
            if (deliveryCheckStatusCell != null)
            {
                if (deliveryCheckStatusCell.InternalValue is IValueRow valueRow)
                {
                    if (!string.IsNullOrWhiteSpace(valueRow.Key))
                    {
                        pair.DeliveryCheckStatusValue = valueRow;
                    }
                }
            }

            if (pair.DeliveryCheckStatusValue is null)
            {
                pair.DeliveryCheckStatusValue = totalDeliveryCheckStatusValue;
            }

            return pair;
        }

        /// <summary>
        /// Logs nothing when both numbers are present. One of three ERP issue messages is written
        /// depending on which number is missing; the order of the arguments differs per message.
        /// </summary>
        private static void LogDataIncomplete(RecognitionDocument currentDocument, ILogService logService,
            string orderNumberToLog, string deliveryNoteNumberToLog)
        {
            var existOrderNumber = !string.IsNullOrWhiteSpace(orderNumberToLog);
            var existDeliveryNumber = !string.IsNullOrWhiteSpace(deliveryNoteNumberToLog);

            if (!existDeliveryNumber && !existOrderNumber)
            {
                //( "Fehler bei der Verarbeitung aller Daten, Bestellnummer {1} bzw Lieferscheinnummer {0} nicht gefunden")
                logService.WriteLog(currentDocument,
                    TranslationKeys.KeineDaten_Bestellnummer_p0_Lieferscheinnummer_p1, 
                    "Error", new[] { deliveryNoteNumberToLog, orderNumberToLog },
                    "ERP", DocumentIssueConstants.ERP_ResolveAction);
            }
            else if (existOrderNumber && !existDeliveryNumber)
            {
                // ("Fehler bei der Verarbeitung aller Daten, Bestellnummer {0} gefunden, aber Lieferscheinnummer nicht gefunden")
                logService.WriteLog(currentDocument, TranslationKeys.Keine_Lieferscheinnummer_Bestellnummer_p0, 
                    "Error", new[] { orderNumberToLog }, "ERP", DocumentIssueConstants.ERP_ResolveAction);
            }
            else if (!existOrderNumber && existDeliveryNumber)
            {
                // ("Fehler bei der Verarbeitung aller Daten, Bestellnummer nicht gefunden, aber Lieferscheinnummer {0}")
                logService.WriteLog(currentDocument, TranslationKeys.Keine_Bestellnummer_Lieferschein_p0,
                    "Error", new[] { deliveryNoteNumberToLog }, "ERP", DocumentIssueConstants.ERP_ResolveAction);
            }
        }

        #endregion

        /// <summary>
        /// Used for the reconciliation rows. Quantity is fixed at 1, and gross is computed from net
        /// with the given rate, using 0 when no rate is known. The posting text repeats the
        /// description.
        /// </summary>
        private static DeliveryPositionData CreateDeliveryPositionData(decimal? totalPriceNet, decimal? taxRate,
            string description = "")
        {
            const int quantity = 1;
            var deliveryPositionData = new DeliveryPositionData
            {
                TotalPriceNet = totalPriceNet,
                TotalPriceGross = totalPriceNet.CalcGrossFromNet(taxRate ?? 0),
                Quantity = quantity,
                Description = description
            };
            deliveryPositionData.PostingText = deliveryPositionData.Description;

            return deliveryPositionData;
        }

        /// <summary>
        /// Returns null, with no row added, if an ERP sum is zero, a header total is missing,
        /// either difference is exactly zero, both gaps are within the profile epsilon, or the
        /// profile disables automatic difference rows. Only the first two zero-sum cases and the
        /// last two cases write a log entry.
        /// </summary>
        private LineItemDataRow CreateAutoDiffRow(
            RecognitionDocument currentDocument,
            Profile profile,
            LineItemDataTable erpDataTable,
            ILogService logService,
            Field netTotalColumn,
            Field grossTotalColumn,
            decimal? netTotal,
            decimal? grossTotal)
        {
            // Row on ERP-Table
            var totalNetFromErpTable = erpDataTable.GetSumForColumn(netTotalColumn.Id, false);

            if (totalNetFromErpTable == 0m)
            {
                logService.WriteLog(currentDocument, TranslationKeys.p0_Betrag_nicht_vorhanden, "Error",
                    new[] { netTotalColumn.InternalName }, "ERP", DocumentIssueConstants.ERP_ResolveAction);
                return null;
            }

            var totalGrossFromErpTable = erpDataTable.GetSumForColumn(grossTotalColumn.Id, false);

            if (totalGrossFromErpTable == 0m)
            {
                logService.WriteLog(currentDocument, TranslationKeys.p0_Betrag_nicht_vorhanden, "Error",
                    new[] { grossTotalColumn.InternalName }, "ERP", DocumentIssueConstants.ERP_ResolveAction);
                return null;
            }

            // Berechne Steuersatz denn es gibt eine Differenzzeile
            if (netTotal.HasValue && grossTotal.HasValue)
            {
                // Both differences are header minus ERP table. For example, a header of 119.00
                // gross and 100.00 net against an ERP table of 118.00 and 99.00 gives netDiff 1.00
                // and grossDiff 1.00.
                var netDiff = netTotal - totalNetFromErpTable;
                var grossDiff = grossTotal - totalGrossFromErpTable;

                // A difference row needs both differences to be non-zero. A net-only or gross-only
                // gap is left without a row and without a log entry.
                if (netDiff != 0 && grossDiff != 0)
                {
                    var epsilonForRowGeneration = profile.GetCustomSettingValue(
                        ProfileCustomSettingConstants.ERP_CREATE_AUTOMATIC_DIFFERENCE_ROW_FROM_VALUE,
                        0.04m);
                    // Within the epsilon the mismatch is accepted and only a Debug entry with the
                    // differences and the epsilon is written.
                    if (netTotal.IsSimilar(totalNetFromErpTable, epsilonForRowGeneration) &&
                        grossTotal.IsSimilar(totalGrossFromErpTable, epsilonForRowGeneration))
                    {
                        //("Buchungstabelle = Kopfdaten.", "Debug bei Epsilon von {2}.")
                        logService.WriteLog(currentDocument, TranslationKeys.Buchungstabelle_OK_Differenz_p0p1,
                                "Debug",
                                new[] { netDiff.ToString(), grossDiff.ToString(), epsilonForRowGeneration.ToString() },
                                "ERP", DocumentIssueConstants.ERP_ResolveAction);
                    }
                    else { 
                        // The setting defaults to true. It also decides the log level: Warning
                        // when a row will be added and Error when it will not.
                        var createAutomaticDifferenceRow = profile.GetCustomSettingValue(
                            ProfileCustomSettingConstants.ERP_CREATE_AUTOMATIC_DIFFERENCE_ROW,
                            true);

                        //("Buchungstabelle stimmt nicht mit Kopfdaten überein. Differenz {0} bzw. {1}")
                        logService.WriteLog(currentDocument, TranslationKeys.Buchungstabelle_NOK_Differenz_p0p1,
                            createAutomaticDifferenceRow ? "Warning" : "Error",
                            new[] { netDiff.ToString(), grossDiff.ToString() },
                            "ERP", DocumentIssueConstants.ERP_ResolveAction);

                        if (!createAutomaticDifferenceRow)
                        {
                            return null;
                        }

                        var taxRateService = IoC_Kernel.Kernel.Instance.Get<ITaxRateService>();
                        var taxRates = taxRateService.GetTaxRates(profile, currentDocument.ClientId);

                        // The rate is estimated from the net and gross differences against the
                        // profile's tax rates. A rate is only turned into a tax rate key when one
                        // is found; otherwise the row has no tax key.
                        var newTaxRate =
                            TaxRateCalculator.TryCalcTaxRate(netDiff, null, grossDiff, taxRates);

                        // neue Zeile im erpDataTable
                        var deliveryNoteNumberColumn = erpDataTable.GetColumnByInternalNameOrName("DeliveryNoteNumber");
                        var orderNoColumn = erpDataTable.GetColumnByInternalNameOrName("OrderNo");
                        
                        var descriptionColumn = erpDataTable.GetColumnByInternalNameOrName("Description");
                        var quantityColumn = erpDataTable.GetColumnByInternalNameOrName("Quantity");
                        var totalPriceNetColumn = erpDataTable.GetColumnByInternalNameOrName("TotalPrice");
                        var totalPriceGrossColumn = erpDataTable.GetColumnByInternalNameOrName("TotalPriceGross");
                        var taxRateColumn = erpDataTable.GetColumnByInternalNameOrName("TaxRate");
                        var currencyColumn = erpDataTable.GetColumnByInternalNameOrName("CurrencyUnit");
                        var taxRateKeyColumn = erpDataTable.GetColumnByInternalNameOrName("TaxRateKey");
                        var postingAcountColumn = erpDataTable.GetColumnByInternalNameOrName("PostingAccount");
                        var postingTextColumn = erpDataTable.GetColumnByInternalNameOrName("PostingText");
                        var costCentreColumn = erpDataTable.GetColumnByInternalNameOrName("CostCentre");
                        var costObjectColumn = erpDataTable.GetColumnByInternalNameOrName("CostObject");
                        var projectColumn = erpDataTable.GetColumnByInternalNameOrName("Project");
                        var articleNo1Column = erpDataTable.GetColumnByInternalNameOrName("ArticleNo");
                        var articleNo2Column = erpDataTable.GetColumnByInternalNameOrName("ArticleNo2");
                        var articleNo3Column = erpDataTable.GetColumnByInternalNameOrName("ArticleNo3");

                        var recognitionSource = RecognitionSource.TimeProposal;

                        var lineCategoryColumn = erpDataTable.GetColumnByInternalNameOrName("LineCategory");

                        IValueRow lineCategory = null;
                        Field deliveryCheckStatusField = null;
                        // The row carries the raw differences as net and gross, so adding it
                        // brings both ERP sums to the header totals. No quantity is set here.
                        var deliveryPositionData = new DeliveryPositionData
                        {
                            TotalPriceNet = netDiff,
                            TotalPriceGross = grossDiff,
                            Description = "Differenzzeile"
                        };

                        var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                        var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();

                        if (newTaxRate.HasValue)
                        {
                            var taxKeyField = fieldService.GetFieldByInternalName("TaxRateKey");
                            deliveryPositionData.TaxRateKey = valueListService
                                .GetDefaultTaxRateKey(profile, newTaxRate.Value, taxKeyField, currentDocument.ClientId).Key;
                        }

                        deliveryPositionData.Description = "Differenzzeile";

                        var lineCategoriesField = fieldService.GetFieldByInternalName("LineCategory");
                        var lineCategoryCache = valueListService.CreateDatabaseSearchCache(lineCategoriesField.ValueLists, true);

                        var lineCategoryDif = lineCategoryCache.GetEntryByKey("DifferenceRow", currentDocument.ClientId);

                        // No position id, order position column or delivery check status is
                        // passed, so those cells stay empty. The LineCategory cell is set to the
                        // DifferenceRow entry.
                        var newRow = CreateRowForField(currentDocument,
                            deliveryPositionData: deliveryPositionData,
                            erpDataTable: erpDataTable,
                            deliveryCheckPositionIdColumn: null,
                            orderPositionNumberColumn: null,
                            deliveryNoteNumberColumn: deliveryNoteNumberColumn,
                            orderNoColumn: orderNoColumn,
                            descriptionColumn: descriptionColumn,
                            quantityColumn: quantityColumn,
                            totalPriceNetColumn: totalPriceNetColumn,
                            totalPriceGrossColumn: totalPriceGrossColumn,
                            taxRateColumn: taxRateColumn,
                            profile: profile,
                            currencyColumn: currencyColumn,
                            taxRateKeyColumn: taxRateKeyColumn,
                            postingAcountColumn: postingAcountColumn,
                            postingTextColumn: postingTextColumn,
                            costCentreColumn: costCentreColumn,
                            costObjectColumn: costObjectColumn,
                            projectColumn: projectColumn,
                            articleNo1Column: articleNo1Column,
                            articleNo2Column: articleNo2Column,
                            articleNo3Column: articleNo3Column,
                            recognitionSource: recognitionSource,
                            lineCategoryColumn: lineCategoryColumn,
                            deliveryCheckStatusValue: lineCategory,
                            deliveryCheckStatusField: deliveryCheckStatusField,
                            lineCategory: lineCategoryDif);

                        return newRow;
                    }
                }
            }

            return null;
            
        }

        /// <summary>
        /// Works on the absolute net difference; the caller's netDiff is not changed because the
        /// nullable is passed by value. Given the header cost results, it finds the largest subset
        /// whose values sum to within 0.01 of that difference and sets every result outside that
        /// subset to null through its ref parameter.
        /// </summary>
        private static bool CheckExistingRowsAndClearNonRequiredResults(LineItemDataTable erpDataTable,
            decimal? netDiff,
            ref RecognitionResult shippingNetResult,
            ref RecognitionResult packagingNetResult,
            ref RecognitionResult packagingAndShippingNetResult,
            ref RecognitionResult additionalChargeTotal,
            ref RecognitionResult discountTotal)
        {
            var clearedResults = false;

            if (netDiff.HasValue)
            {
                netDiff = Math.Abs(netDiff.Value);

                // Differences of 0.01 or less are left alone. The method then returns false and
                // all results stay as they were.
                if (netDiff > 0.01m)
                {
                    var recognitionResults = new List<RecognitionResult>();
                    if (shippingNetResult != null)
                        recognitionResults.Add(shippingNetResult);
                    if (packagingNetResult != null)
                        recognitionResults.Add(packagingNetResult);

                    if (packagingAndShippingNetResult != null)
                        recognitionResults.Add(packagingAndShippingNetResult);

                    if (additionalChargeTotal != null)
                        recognitionResults.Add(additionalChargeTotal);

                    if (discountTotal != null)
                        recognitionResults.Add(discountTotal);

                    var values = new List<RecognitionResult>();

                    foreach (var recognitionResult in recognitionResults)
                    {
                        var value = recognitionResult.GetDecimal();
                        if (value.HasValue)
                        {
                            values.Add(recognitionResult);
                        }
                    }

                    // Results whose text does not give a decimal are dropped before the subset
                    // search. If none remain, the method returns false without clearing anything.
                    if (values.Any() == false)
                    {
                        return clearedResults;
                    }

                    // Each mask number below the count from AllPossibilitiesChecker stands for one
                    // subset: bit n set means values[n] is included.
                    var posibBitMask = AllPossibilitiesChecker.GetPossibilitiesByCountOfValues(values.Count);

                    var resultCalcPossibilities =
                        new List<List<RecognitionResult>>();

                    const decimal epsilon = 0.01m;
                    for (var maskNo = 0; maskNo < posibBitMask; maskNo++)
                    {
                        var recognitionResultsForCalc =
                            new List<RecognitionResult>();
                        for (var bit = 0; bit < values.Count; bit++)
                        {
                            if (AllPossibilitiesChecker.IsBitSet(maskNo, bit))
                            {
                                var valueInList = values[bit];

                                recognitionResultsForCalc.Add(valueInList);
                            }
                        }


                        var sumCalcs = 0m;

                        foreach (var recognitionResult in recognitionResultsForCalc)
                        {
                            var value = recognitionResult.GetDecimal();
                            if (value.HasValue == false)
                            {
                                continue;
                            }

                            sumCalcs += value.Value;


                            // Summing stops once the running sum passes netDiff plus epsilon. The
                            // subset is then rejected by the similarity check below.
                            if (sumCalcs > (netDiff + epsilon))
                            {
                                break;
                            }
                        }

                        if (netDiff.IsSimilar(sumCalcs, epsilon) == false)
                        {
                            continue;
                        }

                        // A single matching subset is enough for the method to return true, even
                        // if it ends up keeping every result.
                        resultCalcPossibilities.Add(recognitionResultsForCalc);
                        clearedResults = true;
                    }

                    if (resultCalcPossibilities.Any() == false)
                    {
                        return clearedResults;
                    }

                    // The subset with the most members wins, and ties go to the earliest mask
                    // because the LINQ sort is stable. For example, with an absolute difference of
                    // 12.50 and values shipping 7.50, packaging 5.00 and discount 3.00, only
                    // shipping plus packaging matches, so discount is set to null.
                    var listOfResultsToKeep = resultCalcPossibilities
                        .OrderByDescending(x => x.Count).First();

                    if (shippingNetResult != null)
                        if (listOfResultsToKeep.Contains(shippingNetResult) == false)
                            shippingNetResult = null;
                    if (packagingNetResult != null)
                        if (listOfResultsToKeep.Contains(packagingNetResult) == false)
                            packagingNetResult = null;
                    if (packagingAndShippingNetResult != null)
                        if (listOfResultsToKeep.Contains(packagingAndShippingNetResult) == false)
                            packagingAndShippingNetResult = null;
                    if (additionalChargeTotal != null)
                        if (listOfResultsToKeep.Contains(additionalChargeTotal) == false)
                            additionalChargeTotal = null;
                    if (discountTotal != null)
                        if (listOfResultsToKeep.Contains(discountTotal) == false)
                            discountTotal = null;
                }
            }

            return clearedResults;
        }

        /// <summary>
        /// Returns true if any net cell of the ERP table is within 0.02 of the shipping, packaging
        /// or combined value. That suggests the cost is already in the table. Cells without a
        /// decimal are skipped, and a table without a TotalPrice column gives false.
        /// </summary>
        private bool TableFromERPhasPackagingAndOrShipping(LineItemDataTable erpDataTable,
            RecognitionResult shippingNetResult,
            RecognitionResult packagingNetResult,
            RecognitionResult packagingAndShippingNetResult)
        {
            var totalPriceNetERP = erpDataTable.GetColumnByInternalNameOrName("TotalPrice");

            if (totalPriceNetERP != null)
            {
                var shippingValue = shippingNetResult?.GetDecimal();
                var packagingValue = packagingNetResult?.GetDecimal();
                var packagingAndShippingValue = packagingAndShippingNetResult?.GetDecimal();
                var epsilon = 0.02m;
                foreach (var erpCell in totalPriceNetERP.LinkedDataCells)
                {
                    var erpDecimalOrNull = erpCell.RecognitionResult.GetDecimal();

                    if (erpDecimalOrNull is null)
                    {
                        continue;
                    }

                    if (erpDecimalOrNull.IsSimilar(shippingValue, epsilon))
                    {
                        return true;
                    }

                    if (erpDecimalOrNull.IsSimilar(packagingValue, epsilon))
                    {
                        return true;
                    }

                    if (erpDecimalOrNull.IsSimilar(packagingAndShippingValue, epsilon))
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Looks up the delivery positions for one delivery note or order number and writes the
        /// positions not yet in processedRows into the ERP table. It returns true once the table
        /// exists, even if every position is then skipped by the sender or order checks.
        /// </summary>
        private bool CreateTable(RecognitionDocument currentDocument,
            Profile profile,
            string deliveryNoteNumber,
            string orderNo,
            LineItemTable erpTableStructure,
            RecognitionSource recognitionSource,
            RecognitionResult senderResult,
            IValueRow deliveryCheckStatusValue,
            List<DeliveryPositionData> processedRows)
        {
            var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
            var isTableFromERPcreated = false;
            // A fresh repository is initialised for the profile and client on every call, so each
            // pair in the pool loop triggers its own initialisation.
            var validationRepository = new InternalRepository();
            validationRepository.Initialize(profile, currentDocument.ClientId);


            // Strips the characters K and D from both ends of the supplier text. For example,
            // "K1234D" becomes "1234". This trimmed value is both passed to the lookup and
            // compared with each position's sender number.
            var sender = senderResult.Text.Trim('K', 'D');

            // The delivery note number takes precedence. When it is present only it is normalised,
            // and orderNo is passed on and later compared exactly as it came in.
            if (!string.IsNullOrWhiteSpace(deliveryNoteNumber))
            {
                deliveryNoteNumber = SimpleTextNormalizer.Normalize(deliveryNoteNumber);

                var deliveryNoteDatas = validationRepository.GetByDeliveryNoteNumber(deliveryNoteNumber);
                foreach (var deliveryNoteData in deliveryNoteDatas)
                {
                    // The delivery note value rows found are added to the document under
                    // DeliveryNoteNumber, once per result of the lookup.
                    currentDocument.ValueRowsByInternalNameOfField.Add(
                        "DeliveryNoteNumber", deliveryNoteData.ValueRow);
                }
            }
            else if (!string.IsNullOrWhiteSpace(orderNo))
            {
                orderNo = SimpleTextNormalizer.Normalize(orderNo);

                var deliveryNoteDatas = validationRepository.GetDeliveryDataByOrderNo(orderNo);
                foreach (var deliveryNoteData in deliveryNoteDatas)
                {
                    currentDocument.ValueRowsByInternalNameOfField.Add(
                        "DeliveryNoteNumber", deliveryNoteData.ValueRow);
                }
            }

            var deliveryData = validationRepository.GetDeliveryPositionData(deliveryNoteNumber, orderNo, sender);


            // Lieferschein->Lieferposition = absoluter PoolBereich
            var deliveryPositions = deliveryData;

            // No positions means the pair cannot be used. The missing numbers are logged and the
            // caller also logs for a false result.
            if (deliveryPositions == null || deliveryPositions.Any() == false)
            {
                LogDataIncomplete(currentDocument, logService, orderNo, deliveryNoteNumber);
                return false;
            }

            // Positions already taken by an earlier pair are dropped here. The survivors are
            // appended to processedRows before the table check and the sender and order filters
            // below, so a position is claimed even if it never becomes a row.
            var positionsThatShallBeAdded = deliveryPositions.Where(x =>
                !processedRows.Any(y => y.PositionId == x.PositionId)).ToList();
            processedRows.AddRange(positionsThatShallBeAdded);

            foreach (var deliveryPositionData in positionsThatShallBeAdded)
            {
                currentDocument.ValueRowsByInternalNameOfField.Add(
                    "DeliveryPositionData", deliveryPositionData.ValueRow);
            }

            // Without an ERP table structure the positions stay registered as value rows, but no
            // table is built and the call reports false.
            if (erpTableStructure is null)
            {
                return false;
            }

            var positionService = ServiceFactory.Get<IProfileService>();
            var fields = positionService.GetRelevantFieldsForProfile(profile);

            var table = GetOrCreateTable(currentDocument, erpTableStructure);
            // The table's source is overwritten on every call, so in the pool loop the last pair's
            // source remains.
            table.RecognitionSource = recognitionSource;
            isTableFromERPcreated = true;

            var orderPositionNumberColumn = table.GetColumnByInternalNameOrName("OrderPositionNumber");
            var deliveryPositionIdColumn = table.GetColumnByInternalNameOrName("DeliveryCheckPositionId");
            var deliveryNoteNumberColumn = table.GetColumnByInternalNameOrName("DeliveryNoteNumber");
            var orderNoColumn = table.GetColumnByInternalNameOrName("OrderNo");
            var descriptionColumn = table.GetColumnByInternalNameOrName("Description");
            var articleNoColumn = table.GetColumnByInternalNameOrName("ArticleNo");
            var articleNoColumn2 = table.GetColumnByInternalNameOrName("ArticleNo2");
            var articleNoColumn3 = table.GetColumnByInternalNameOrName("ArticleNo3");
            var quantityColumn = table.GetColumnByInternalNameOrName("Quantity");
            var totalPriceNetColumn = table.GetColumnByInternalNameOrName("TotalPrice");
            var taxRateColumn = table.GetColumnByInternalNameOrName("TaxRate");
            var totalPriceGrossColumn = table.GetColumnByInternalNameOrName("TotalPriceGross");
            var currencyColumn = table.GetColumnByInternalNameOrName("CurrencyUnit");
            var taxRateKeyColumn = table.GetColumnByInternalNameOrName("TaxRateKey");
            var postingAcountColumn = table.GetColumnByInternalNameOrName("PostingAccount");
            var postingTextColumn = table.GetColumnByInternalNameOrName("PostingText");
            var costCentreColumn = table.GetColumnByInternalNameOrName("CostCentre");
            var costObjectColumn = table.GetColumnByInternalNameOrName("CostObject");
            var projectColumn = table.GetColumnByInternalNameOrName("Project");

            var deliveryCheckStatusField =
                fields.FirstOrDefault(x => x.InternalName == "DeliveryCheckStatus");

            foreach (var deliveryPositionData in positionsThatShallBeAdded)
            {
                // Positions with a blank sender number are skipped without a warning. A differing
                // sender is skipped with a warning.
                if (string.IsNullOrWhiteSpace(deliveryPositionData.SenderNumber))
                {
                    continue;
                }

                if (deliveryPositionData.SenderNumber != sender)
                {
                    _log.WarnFormat(TranslationKeys.FalscherAbsender_p0p1,
                        deliveryPositionData.SenderNumber, sender);
                    continue;
                }


                // The order number is compared only when both the position and the caller have
                // one. A position without an order number, or a call by delivery note alone,
                // passes this check.
                if (!string.IsNullOrWhiteSpace(deliveryPositionData.OrderNumber))
                {
                    if (!string.IsNullOrWhiteSpace(orderNo))
                    {
                        if (deliveryPositionData.OrderNumber != orderNo)
                        {
                            _log.WarnFormat(TranslationKeys.FalscheBestellnummer_p0p1, 
                                deliveryPositionData.OrderNumber, orderNo);
                            continue;
                        }
                    }
                }


                CreateRow(currentDocument,
                    table,
                    deliveryPositionIdColumn,
                    orderPositionNumberColumn,
                    deliveryPositionData,
                    deliveryNoteNumberColumn,
                    orderNoColumn,
                    descriptionColumn,
                    quantityColumn,
                    totalPriceNetColumn,
                    totalPriceGrossColumn,
                    taxRateColumn,
                    profile,
                    currencyColumn,
                    taxRateKeyColumn,
                    postingAcountColumn,
                    postingTextColumn,
                    costCentreColumn,
                    costObjectColumn,
                    projectColumn,
                    articleNoColumn,
                    articleNoColumn2,
                    articleNoColumn3,
                    deliveryCheckStatusValue,
                    deliveryCheckStatusField,
                    recognitionSource);
            }

            return isTableFromERPcreated;
        }


        /// <summary>
        /// Wraps CreateRow and afterwards sets the LineCategory cell. Because that happens after
        /// CreateRow has stamped all cells with recognitionSource, this one cell ends up as Manual.
        /// The description parameter is not used in the body.
        /// </summary>
        protected LineItemDataRow CreateRowForField(RecognitionDocument currentDocument,
            DeliveryPositionData deliveryPositionData,
            LineItemDataTable erpDataTable,
            LineItemDataColumn deliveryCheckPositionIdColumn,
            LineItemDataColumn orderPositionNumberColumn,
            LineItemDataColumn deliveryNoteNumberColumn,
            LineItemDataColumn orderNoColumn,
            LineItemDataColumn descriptionColumn,
            LineItemDataColumn quantityColumn,
            LineItemDataColumn totalPriceNetColumn,
            LineItemDataColumn totalPriceGrossColumn,
            LineItemDataColumn taxRateColumn,
            Profile profile,
            LineItemDataColumn currencyColumn,
            LineItemDataColumn taxRateKeyColumn,
            LineItemDataColumn postingAcountColumn,
            LineItemDataColumn postingTextColumn,
            LineItemDataColumn costCentreColumn,
            LineItemDataColumn costObjectColumn,
            LineItemDataColumn projectColumn,
            LineItemDataColumn articleNo1Column,
            LineItemDataColumn articleNo2Column,
            LineItemDataColumn articleNo3Column,
            RecognitionSource recognitionSource, LineItemDataColumn lineCategoryColumn, IValueRow deliveryCheckStatusValue, Field deliveryCheckStatusField,
            IValueRow lineCategory,
            string description = "")
        {
            var row = CreateRow(currentDocument, erpDataTable,
                deliveryCheckPositionIdColumn, orderPositionNumberColumn, deliveryPositionData, deliveryNoteNumberColumn, orderNoColumn, descriptionColumn,
                quantityColumn, totalPriceNetColumn, totalPriceGrossColumn,
                taxRateColumn, profile, currencyColumn, taxRateKeyColumn, postingAcountColumn, postingTextColumn, costCentreColumn, costObjectColumn, projectColumn,
                articleNo1Column, articleNo2Column, articleNo3Column,
                deliveryCheckStatusValue, deliveryCheckStatusField,
                recognitionSource);
            if (lineCategoryColumn != null)
            {
                var cell = row.GetOrCreateCell(lineCategoryColumn);
                cell.Set(lineCategory);
                cell.RecognitionSource = RecognitionSource.Manual;
            }

            return row;
        }

        /// <summary>
        /// Creates one row in the ERP table and fills each column that is not null from the
        /// position data. A null column is simply skipped, which lets callers pass null for columns
        /// a table does not have.
        /// </summary>
        protected LineItemDataRow CreateRow(
            RecognitionDocument currentDocument,
            LineItemDataTable erpDataTable,
            LineItemDataColumn deliveryPositionIdColumn,
            LineItemDataColumn orderPositionNumberColumn,
            DeliveryPositionData deliveryPositionData,
            LineItemDataColumn deliveryNoteNumberColumn,
            LineItemDataColumn orderNoColumn,
            LineItemDataColumn descriptionColumn,
            LineItemDataColumn quantityColumn,
            LineItemDataColumn totalPriceNetColumn,
            LineItemDataColumn totalPriceGrossColumn,
            LineItemDataColumn taxRateColumn,
            Profile profile,
            LineItemDataColumn currencyColumn,
            LineItemDataColumn taxRateKeyColumn,
            LineItemDataColumn postingAcountColumn,
            LineItemDataColumn postingTextColumn,
            LineItemDataColumn costCentreColumn,
            LineItemDataColumn costObjectColumn,
            LineItemDataColumn projectColumn,
            LineItemDataColumn articleNo1Column,
            LineItemDataColumn articleNo2Column,
            LineItemDataColumn articleNo3Column,
            IValueRow deliveryCheckStatusValue,
            Field deliveryCheckStatusField,
            RecognitionSource recognitionSource)
        {
            var fieldParser = IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

            var deliveryDataRow = erpDataTable.CreateNewRow();

            if (deliveryPositionIdColumn != null)
            {
                deliveryDataRow.AddDataCell(deliveryPositionIdColumn.ColumnName, deliveryPositionData.PositionId);
            }

            if (orderPositionNumberColumn != null)
            {
                var orderPositionNumber = deliveryPositionData.OrderPositionNumber;
                // When the position has no order position number, its plain position number is
                // written to the same column.
                if (string.IsNullOrWhiteSpace(orderPositionNumber))
                {
                    orderPositionNumber = deliveryPositionData.PositionNumber;
                }
                deliveryDataRow.AddDataCell(orderPositionNumberColumn.ColumnName, orderPositionNumber);
            }

            if (deliveryNoteNumberColumn != null)
            {
                deliveryDataRow.AddDataCell(deliveryNoteNumberColumn.ColumnName, deliveryPositionData.DeliveryNoteNumber);
            }

            if (orderNoColumn != null)
            {
                deliveryDataRow.AddDataCell(orderNoColumn.ColumnName, deliveryPositionData.OrderNumber);
            }

            if (descriptionColumn != null)
            {
                deliveryDataRow.AddDataCell(descriptionColumn.ColumnName, deliveryPositionData.Description);
            }


            // A blank posting text falls back to the description, so the posting text cell is
            // always written when the column exists.
            if (postingTextColumn != null)
            {
                // ReSharper disable once MergeIntoPattern
                if (!string.IsNullOrWhiteSpace(deliveryPositionData.PostingText))
                {
                    deliveryDataRow.AddDataCell(postingTextColumn.ColumnName, deliveryPositionData.PostingText);
                }
                else
                {
                    deliveryDataRow.AddDataCell(postingTextColumn.ColumnName, deliveryPositionData.Description);
                }
            }

            if (quantityColumn != null)
            {
                deliveryDataRow.AddDataCell(quantityColumn.ColumnName, deliveryPositionData.Quantity.ToString(), deliveryPositionData.Quantity);
            }

            if (totalPriceNetColumn != null)
            {
                deliveryDataRow.AddDataCell(totalPriceNetColumn.ColumnName, deliveryPositionData.TotalPriceNet.ToString(), deliveryPositionData.TotalPriceNet);
            }

            if (totalPriceGrossColumn != null)
            {
                deliveryDataRow.AddDataCell(totalPriceGrossColumn.ColumnName, deliveryPositionData.TotalPriceGross.ToString(), deliveryPositionData.TotalPriceGross);
            }

            // The tax rate key text is parsed through the field's value list into an IValueRow.
            // The TaxRate cell is filled from that row's Value data. So a rate is written only
            // when the key column exists and parsing yields a value row.
            if (taxRateKeyColumn != null)
            {
                var fieldKeyTaxRate = fieldService.GetField(taxRateKeyColumn.FieldId);
                var parseResultKeyTaxRate =
                    fieldParser.Parse(fieldKeyTaxRate, deliveryPositionData.TaxRateKey, currentDocument.ClientId);

                var valueRowTaxRate = parseResultKeyTaxRate.ParsedValue as IValueRow;

                deliveryDataRow.AddDataCell(taxRateKeyColumn.ColumnName, valueRowTaxRate?.ToString() ?? "",
                    valueRowTaxRate);

                if (taxRateColumn != null)
                {
                    if (valueRowTaxRate != null)
                    {
                        var value = valueRowTaxRate.TryGetRowData<decimal?>("Value");
                        deliveryDataRow.AddDataCell(taxRateColumn.ColumnName, value.ToString() ?? "", value);
                    }
                }
            }

            // Runs after the amounts and tax rate are written, so it sees the filled net, gross
            // and rate cells of this row.
            FixGrossNet(currentDocument, deliveryDataRow, totalPriceNetColumn, totalPriceGrossColumn, taxRateColumn, profile);

            if (currencyColumn != null)
            {
                deliveryDataRow.AddDataCell(currencyColumn.ColumnName, deliveryPositionData.WKZ);
            }

            if (postingAcountColumn != null)
            {
                deliveryDataRow.AddDataCell(postingAcountColumn.ColumnName, deliveryPositionData.PostingAccount);
            }

            if (costCentreColumn != null)
            {
                deliveryDataRow.AddDataCell(costCentreColumn.ColumnName, deliveryPositionData.CostCentre);
            }

            if (costObjectColumn != null)
            {
                deliveryDataRow.AddDataCell(costObjectColumn.ColumnName, deliveryPositionData.CostObject);
            }

            if (projectColumn != null)
            {
                deliveryDataRow.AddDataCell(projectColumn.ColumnName, deliveryPositionData.Project);
            }

            if (articleNo1Column != null)
            {
                deliveryDataRow.AddDataCell(articleNo1Column.ColumnName, deliveryPositionData.ArticleNumber1);
            }

            if (articleNo2Column != null)
            {
                deliveryDataRow.AddDataCell(articleNo2Column.ColumnName, deliveryPositionData.ArticleNumber2);
            }

            if (articleNo3Column != null)
            {
                deliveryDataRow.AddDataCell(articleNo3Column.ColumnName, deliveryPositionData.ArticleNumber3);
            }

            // Sets the delivery check status on the row or its field. CreateAutoDiffRow and the
            // category rows pass null here.
            SetRowOrFieldValue(currentDocument, deliveryCheckStatusValue, deliveryCheckStatusField, deliveryDataRow, recognitionSource);

            //Userdefined felder die in Profilen hinterlegt werden können:
            FillColumnIfExists(erpDataTable, deliveryDataRow, "UserDefined1", deliveryPositionData.UserDefined1);
            FillColumnIfExists(erpDataTable, deliveryDataRow, "UserDefined2", deliveryPositionData.UserDefined2);
            FillColumnIfExists(erpDataTable, deliveryDataRow, "UserDefined3", deliveryPositionData.UserDefined3);
            FillColumnIfExists(erpDataTable, deliveryDataRow, "UserDefined4", deliveryPositionData.UserDefined4);
            FillColumnIfExists(erpDataTable, deliveryDataRow, "UserDefined5", deliveryPositionData.UserDefined5);


            // The profile setting, defaulting to true, is passed on to control whether the
            // position's value row is mapped onto the row's columns by internal name.
            WriteValueRowValuesToLineItemDataRow(erpDataTable, deliveryPositionData.ValueRow, deliveryDataRow,
                currentDocument.ClientId, profile.GetCustomSettingValue(ProfileCustomSettingConstants.ERP_FILL_TABLE_ROWS_BY_INTERNAL_NAME_MAPPING, true));
            
            deliveryDataRow.RecognitionSource = recognitionSource;
            // Every cell gets the row's source, overwriting any source the helpers above set. Any
            // cell set after this call keeps its own source.
            foreach (var deliveryDataCell in deliveryDataRow.LinkedDataCells)
            {
                deliveryDataCell.RecognitionSource = recognitionSource;
            }
            
            return deliveryDataRow;
        }

        #endregion

        #endregion

        #region Nested types

        /// <summary>
        /// Holds one order number and delivery note combination with its check status. ToString is
        /// used as the dictionary key that removes duplicate lines.
        /// </summary>
        private class DeliveryOrderPair
        {
            public IValueRow OrderNoValue { get; set; }

            public IValueRow DeliveryNoteValue { get; set; }

            public IValueRow DeliveryCheckStatusValue { get; set; }

            /// <summary>
            /// The check status does not count: a pair with only a status is still empty.
            /// </summary>
            public bool IsEmpty => OrderNoValue == null && DeliveryNoteValue == null;

            /// <summary>
            /// Prefers the Lieferscheinnummer row data and falls back to the value row Key when
            /// that is blank. It is empty when there is no value row.
            /// </summary>
            public string DeliveryNote
            {
                get
                {
                    var deliveryNote = string.Empty;
                    if (DeliveryNoteValue != null)
                    {
                        deliveryNote = DeliveryNoteValue.TryGetRowData<string>("Lieferscheinnummer");
                        if (string.IsNullOrWhiteSpace(deliveryNote))
                        {
                            deliveryNote = DeliveryNoteValue.Key;
                        }
                    }

                    return deliveryNote;
                }
            }

            public string OrderNo => OrderNoValue != null ? OrderNoValue.Key : string.Empty;

            /// <summary>
            /// For example, order 4500 with delivery note 100 gives "OrderNo: 4500, DeliveryNote:
            /// 100". Two lines with the same numbers therefore share a key.
            /// </summary>
            public override string ToString()
            {
                return string.Format("OrderNo: {0}, DeliveryNote: {1}", OrderNo, DeliveryNote);
            }
        }

        #endregion

    }
}

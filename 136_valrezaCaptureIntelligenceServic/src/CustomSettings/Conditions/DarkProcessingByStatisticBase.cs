/*
 * Decides whether a document may be dark-processed by checking it against its supplier's
 * statistics. Supplier and doctype validation come first; then, for a known supplier, every
 * required header field of the recognised doctype and every line-item table configured for it are
 * checked. Each check writes its own log entry and ANDs its outcome into one result instead of
 * stopping early, so all failures show up at once; only a missing supplier id skips the field and
 * table checks. Derived classes change behaviour solely through the flags set in their
 * constructors, and CheckCondition turns any exception into a false result.
 */
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Translation;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    /// <summary>
    /// Abstract, so each concrete condition only sets the inherited flags (MessagePrefix,
    /// IgnoreRecognitionSource, OnlyDocumentValues, OnlyElectronicValues, AmountsMustBeSafe) and
    /// reuses RunValidations unchanged.
    /// </summary>
    public abstract class DarkProcessingByStatisticBase : LineItemConditionBase
    {
        #region Fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(DarkProcessingByCompletionBehavoirAndTraining));

        #endregion

        /// <summary>
        /// Any exception thrown while validating is logged and reported as a failed condition, so a
        /// throwing service call never lets a document through to dark processing.
        /// </summary>
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            Doctype recognizedDoctypeFromValidation;
            ValidityContainer validityOfDoctype;
            try
            {
                recognizedDoctypeFromValidation = default;
                validityOfDoctype = default;
                return RunValidations(out recognizedDoctypeFromValidation, out validityOfDoctype, container, settings, internalResult);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the supplier, doctype, field and table checks all pass; the out
        /// parameters carry the doctype and validity found along the way.
        /// </summary>
        private bool RunValidations(out Doctype recognizedDoctype, out ValidityContainer validity4doctype, DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            System.Boolean result = true;
            bool doctypeIsIgnored = false;
            bool doctypeValidationResult = false;

            recognizedDoctype = null;
            validity4doctype = null;

            // The supplier id is read before any check because it drives the statistic lookups; a
            // null id is not rejected until after the supplier and doctype checks.
            int? supplierId = GetSupplierId();
            // Seeds recognizedDoctype so the statistic lookup below has a doctype even when
            // ValidateDoctype is later skipped.
            RecognizeDoctype(out recognizedDoctype, out validity4doctype);

            bool ignoreSupplier = false;
            // ignoreDoctype holds IsSupplierIgnoredByStatistic's answer and, when true, counts as
            // passing both the sender validation and the doctype validation below.
            bool ignoreDoctype = IsSupplierIgnoredByStatistic(supplierId, recognizedDoctype);

            #region Validate Supplier
            if (ignoreDoctype)
            {
                WriteLog(TranslationKeys.p0_nicht_validiert, new[] { "Doctype" }, "Debug");
                ignoreSupplier = true;
            }
            // ignoreSupplier ends up meaning the supplier part passed: it is true when the
            // statistic ignores the supplier or when ValidateSender succeeds.
            if (!ignoreSupplier){
                ignoreSupplier = ValidateSender();
            }

            if (!ignoreSupplier)
            {
                WriteLog(TranslationKeys.p0_nicht_validiert, new[] { "SupplierRefId" }, "Error");
            }

             result = ignoreSupplier && result;
            #endregion

            #region Validate Doctype
            if (ignoreDoctype)
            {
                doctypeIsIgnored = true;
            }

            if (!ignoreDoctype)
            {
                // Asked only when the supplier is not ignored; a doctype ignored here counts as
                // valid without running ValidateDoctype.
                doctypeIsIgnored = IsDoctypeIgnoredByStatitic(supplierId);
            }

            if (doctypeIsIgnored)
            {
                doctypeValidationResult = true;
            }

            if (!doctypeIsIgnored)
            {
                // ValidateDoctype overwrites the doctype and validity from RecognizeDoctype, so
                // the field and table checks use the validated doctype.
                doctypeValidationResult = ValidateDoctype(out recognizedDoctype, out validity4doctype);
            }

            // A missing doctype fails validation even when it was ignored, which also keeps the
            // field loop that reads recognizedDoctype.Id from running without a doctype.
            if (recognizedDoctype == null)
            {
                doctypeValidationResult = false;
            }

            if (!doctypeValidationResult)
            {
                WriteLog(TranslationKeys.p0_nicht_validiert, new[] { "Doctype" }, "Error");
            }

            result = doctypeValidationResult && result;
            #endregion

            // Field and table checks run only if supplier and doctype passed, so a document
            // failing those gets no per-field messages.
            if (result)
            {
                // With a null supplier id the document fails here with a "not recognised" entry,
                // and no field or table is checked.
                if (supplierId == null)
                {
                    // HideDocumentIssueClassInLog decides whether the entry carries the TU issue
                    // class and a resolve action; the same switch recurs for every error below.
                    if (HideDocumentIssueClassInLog)
                    {
                        WriteLog(Constants.Feld_p0_nicht_erkannt, new[] { "SupplierRefId" }, "Error");
                    }
                    else
                    {
                        WriteLog(Constants.Feld_p0_nicht_erkannt, new[] { "SupplierRefId" }, "Error", "TU", ResolveAction.TU_kein_Wert_erkannt);
                    }
                    result = false;
                }
                else
                {
                    var supplierService = Kernel.Instance.Get<ISupplierService>();
                    var supplier = supplierService.GetSupplier(supplierId.Value);
                    // When the supplier belongs to a parent sender group, the group's id replaces
                    // the supplier id, so field-ignore settings and table configurations are
                    // looked up for the group. For example, a supplier with ParentSendergroupId 12
                    // is checked as 12.
                    if (supplier.ParentSendergroupId > 0)
                    {
                        supplierId = supplier.ParentSendergroupId;
                    }

                    var docTypeService = Kernel.Instance.Get<IDoctypeService>();
                    int doctypeId = recognizedDoctype.Id;
                    var fields = docTypeService.GetFieldsForDoctype(doctypeId);
                    // Every doctype field counts as required unless it is skipped below. A failure
                    // sets result to false, but the loop keeps going so each missing or badly
                    // sourced field gets its own log entry.
                    foreach (var field in fields)
                    {
                        // Barcode, ExternalClientNumber and SenderGroup are never required by this
                        // check, whatever the statistic says.
                        if (field.InternalName == "Barcode")
                        {
                            continue;
                        }
                        if (field.InternalName == "ExternalClientNumber")
                        {
                            continue;
                        }
                        if (field.InternalName == "SenderGroup")
                        {
                            continue;
                        }

                        var statisticService = Kernel.Instance.Get<IStatisticService>();
                        // Fields the statistic marks as ignored for this supplier (or its sender
                        // group) and doctype are not required.
                        if (statisticService.IgnoringFieldEnabled(field.Id, supplierId.Value, doctypeId))
                        {
                            continue;
                        }

                        var recognitionResult = GetResultByInternalName(field.InternalName);

                        // A result that exists but holds only whitespace counts the same as no
                        // result.
                        if (recognitionResult == null || string.IsNullOrWhiteSpace(recognitionResult.Text))
                        {
                            if (HideDocumentIssueClassInLog)
                            {
                                WriteLog(Constants.Feld_p0_nicht_erkannt, new[] { field.InternalName }, "Error");
                            }
                            else
                            {
                                WriteLog(Constants.Feld_p0_nicht_erkannt, new[] { field.InternalName }, "Error", "TU", ResolveAction.TU_kein_Wert_erkannt);
                            }
                            result = false;
                        }
                        else
                        {
                            // The source text is used only in log messages; a value without a
                            // source is logged as NotSet rather than with its raw source text.
                            string source = recognitionResult.RecognitionSource.ToString();
                            if (recognitionResult.RecognitionSource.IsNoSource())
                            {
                                _log.Warn("Wert ohne Quelle erkannt!");
                                source = RecognitionSource.NotSet.ToString();
                            }

                            // A field that has text still fails when IsSourceValid rejects its
                            // source; only fields that pass are logged at Info with their value
                            // and source.
                            if (!IsSourceValid(recognitionResult))
                            {
                                if (HideDocumentIssueClassInLog)
                                {
                                    WriteLog(DocumentIssueConstants.Feld_p0_Erkennungsquelle_p1_nicht_ausreichend, new[] { field.InternalName, source }, "Error");
                                }
                                else
                                {
                                    WriteLog(DocumentIssueConstants.Feld_p0_Erkennungsquelle_p1_nicht_ausreichend, new[] { field.InternalName, source }, "Error", "TU", ResolveAction.TU_Erkennungsquelle_NOK);
                                }
                                result = false;
                            }
                            else
                            {
                                WriteLog(Constants.Wert_p0_Feld_p1_aus_p3, new[] { recognitionResult.Text, field.InternalName, source }, "Info");
                            }
                        }
                    }//Prüfung auf den vollständigkeitsgrad Felder

                    // Table checks run after the field loop even if a field has already failed, so
                    // table problems are logged as well.
                    List<int> tableIds = docTypeService.GetTableIdsForDoctype(recognizedDoctype);

                    if (tableIds.Any())
                    {
                        var tablesNotRecognioed = new List<string>();

                        var lineItemDataTables = new List<LineItemDataTable>();
                        var allAreComplete = true;
                        foreach (int tableId in tableIds)
                        {
                            ITablesStatisticConfigurationService tablesStatisticConfigurationService = Kernel.Instance.Get<ITablesStatisticConfigurationService>();
                            // A configuration is fetched or created for each table for the
                            // supplier (or group) and doctype; tables flagged IgnoreForStatistic
                            // are neither required nor checked.
                            TablesStatisticConfiguration config = tablesStatisticConfigurationService.GetOrCreateTablesStatisticConfiguration(tableId, supplierId, doctypeId);
                            if (config.IgnoreForStatistic)
                            {
                                continue;
                            }

                            // Line-item data is matched to the table by TableId, and the first
                            // match is used.
                            LineItemDataTable ldt =
                                container.LineItemData.Values.FirstOrDefault(x => x.TableId == config.TableId);

                            if (ldt == null)
                            {
                                var lineItemService = Kernel.Instance.Get<ILineItemService>();
                                var templateConfig = lineItemService.GetTable(tableId);
                                // Only the table with internal name AccountingTable has a
                                // fallback. BookingTable wins if it exists; only when it is absent
                                // are the tables derived from line items, and then from amounts,
                                // tried.
                                if (templateConfig.InternalName == "AccountingTable")
                                {
                                    // An existing but empty BookingTable does not fall back to the
                                    // derived tables; it is recorded as not recognised, and the
                                    // table stays missing.
                                    if (container.BookingTable != null)
                                    {
                                        if (container.BookingTable.Rows.Any())
                                        {
                                            ldt = container.BookingTable;
                                            // The choice is stored on the container in
                                            // BookingTableToUse, so this condition changes the
                                            // container even when it later fails.
                                            container.BookingTableToUse = BookingTableToUse.BookingTable;
                                        }
                                        else
                                        {
                                            tablesNotRecognioed.Add(TranslationKeys.Buchungstabelle);
                                            _log.Warn("Buchungstabelle hat keine Zeilen");
                                        }
                                    }
                                    else // ermittelte Buchungstabelle verwenden - nur bei Kontierung über Tabelle
                                    {
                                        if (container.BookingTableFromLineItems != null)
                                        {
                                            if (container.BookingTableFromLineItems.Rows.Any())
                                            {
                                                ldt = container.BookingTableFromLineItems;
                                                container.BookingTableToUse = BookingTableToUse.LineItems;
                                            }
                                            else
                                            {
                                                tablesNotRecognioed.Add(TranslationKeys.Buchungstabelle_aus_Positionsdaten);
                                                _log.Warn("Buchungstabelle aus Positionstabelle hat keine Zeilen");
                                            }

                                        }
                                        else
                                        {
                                            _log.Warn("Keine Buchungstabelle aus Positionstabelle gefunden");
                                        }

                                        // The table from amounts is tried only when no usable
                                        // table from line items was found, so line items take
                                        // precedence.
                                        if (ldt == null && container.BookingTableFromAmounts != null)
                                        {
                                            if (container.BookingTableFromAmounts.Rows.Any())
                                            {
                                                ldt = container.BookingTableFromAmounts;
                                                container.BookingTableToUse = BookingTableToUse.Amounts;
                                            }
                                            else
                                            {
                                                _log.Warn("Buchungstabelle aus Endbeträgen hat keine Zeilen");
                                                tablesNotRecognioed.Add(TranslationKeys.Buchungstabelle_aus_Kopfdaten);
                                            }

                                        }
                                        else
                                        {
                                            _log.Warn("Keine Buchungstabelle aus Endbeträgen gefunden");
                                        }
                                    }
                                }
                            }

                            // A table that is neither ignored nor found makes the table part fail;
                            // found tables are collected and checked together below.
                            if (ldt != null)
                            {
                                lineItemDataTables.Add(ldt);
                            }
                            else
                            {
                                allAreComplete = false;
                            }
                        }

                        if (lineItemDataTables.Any())
                        {
                            // The reference check is called on the left of && so it runs and logs
                            // even when a table is already missing.
                            allAreComplete = AreLineItemTablesCompleteByReference(container, internalResult, lineItemDataTables)
                                && allAreComplete;
                        }

                        if (!allAreComplete)
                        {
                            // When a booking table was rejected, the message names only the first
                            // one. For example, [Buchungstabelle] yields the
                            // Betraege_Tabelle_nicht_vollstaendig key with that argument;
                            // otherwise the line-item key is logged without arguments.
                            string[] args = tablesNotRecognioed.Any() ? tablesNotRecognioed.Take(1).ToArray() : null;
                            var messageKey = tablesNotRecognioed.Any() ? TranslationKeys.Betraege_Tabelle_nicht_vollstaendig : TranslationKeys.Betraege_Positionstabelle_nicht_vollstaendig;
                            if (HideDocumentIssueClassInLog)
                            {
                                WriteLog(messageKey, args, "Error");
                            }
                            else
                            {
                                WriteLog(messageKey, args, "Error", "TU", ResolveAction.TU_BUT_Absender_Tabellentraining_pruefen);
                            }
                        }

                        result = allAreComplete && result;
                    } //Prüfung auf Vollständigkeit Tabellen
                }//Prüfung auf nicht vorhandene SupplierId
            }//Prüfung mit gültigem Result ?

            if (result)
            {
                WriteLog("Dokument konnte vollständig validiert werden", "Success");
                return true;
            }
            else
            {
                WriteLog("Dokument konnte nicht vollständig validiert werden, da nicht alle Bedingungen erfüllt sind.", "Error");
                return false;
            }
        }
    }
}

/*
 * Computes and stores per-table statistics that compare a document's reference amount with the sum
 * of a table column, using a tolerance taken from the default profile. CreateStatistic4Tables
 * drives the process for one recognised document: it deletes older results for the archive id,
 * then for each data table with a positive table id and a known supplier gets or creates a
 * statistic configuration, reads the reference amount from a header field through
 * GetRelatedAmountFromRefField, sums the configured column through
 * GetCalculatedAmountFromRefColumn and writes both through InsertOrUpdateTableResult. Each public
 * method opens its own unit of work, so the helpers called from CreateStatistic4Tables run in
 * units of their own. Overview data and result writes go to ITableStatisticRepository, which
 * receives the tolerance as a decimal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.CaptureThis.Common.Profiles;

namespace valreza.Learning.Core.Services.Statistic
{
    //---------------------------------------------------------
    public class TableStatisticService : ServiceBase.ServiceBase, ITableStatisticService
    //---------------------------------------------------------
    {
        /// <summary>
        /// Shared logger; several methods log and swallow exceptions instead of rethrowing.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(TableStatisticService));

        //---------------------------------------------------------
        public List<StatisticOverviewData> GetStatisticOverviewDatasForTables(List<LineItemTable> tablesForStatistic, List<string> archiveIds, int supplierId)
        //---------------------------------------------------------
        {
            // Read-uncommitted unit of work for the overview query; Commit runs before the data is
            // returned.
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
            {
                var tableStatisticRepository = RepositoryFactory.Get<ITableStatisticRepository>(unitOfWork);
                var profileService = ServiceFactory.Get<IProfileService>(unitOfWork);

                var defaultProfile = profileService.GetDefaultProfile();
                // Tolerance comes from the default profile, not from a supplier- or
                // document-specific profile.
                decimal toleranceInDecimal = GetTolerance(defaultProfile);

                List<StatisticOverviewData> statisticOverviewDatas = tableStatisticRepository.GetStatisticOverviewDatasForTables(tablesForStatistic, archiveIds, supplierId, toleranceInDecimal);
                unitOfWork.Commit();
                return statisticOverviewDatas;
            }
        }
        //---------------------------------------------------------
        public void InsertOrUpdateTableResult(string archiveId, int tableId, int referenceFieldId, decimal? referenceFieldSum,
            int refenceColumnId, decimal? tableColumnSum)
        //---------------------------------------------------------
        {
            // Each result write resolves the default profile again to get the tolerance passed to
            // the repository.
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
            {
                var tableStatisticRepository = RepositoryFactory.Get<ITableStatisticRepository>(unitOfWork);
                var profileService = ServiceFactory.Get<IProfileService>(unitOfWork);

                var defaultProfile = profileService.GetDefaultProfile();
                decimal toleranceInDecimal = GetTolerance(defaultProfile);

                tableStatisticRepository.InsertOrUpdateTableResult(archiveId, tableId, referenceFieldId, referenceFieldSum, refenceColumnId, tableColumnSum, toleranceInDecimal);
                unitOfWork.Commit();
            }
        }
        //---------------------------------------------------------
        public void CreateStatistic4Tables(Supplier supplier, RecognitionDocument recognitionDocument)
        //---------------------------------------------------------
        {
            try
            {
                // Default unit of work; deleting old results and the configuration lookups run
                // here, while the amount helpers and result writes open units of their own.
                using (var unitOfWork = CreateUnitOfWork())
                {
                    ITablesStatisticConfigurationService configurationService = ServiceFactory.Get<ITablesStatisticConfigurationService>(unitOfWork);
                    var tableStatisticRepository = RepositoryFactory.Get<ITableStatisticRepository>(unitOfWork);

                    // Evtl. alte Daten löschen
                    tableStatisticRepository.DeleteResultsForDocument(recognitionDocument.ArchiveId);

                    List<LineItemDataTable> lineItemDataTables = recognitionDocument.DataTables;
                    foreach (LineItemDataTable lineItemDataTable in lineItemDataTables)
                    {
                        // Tables without a positive TableId, and all tables when supplier is null,
                        // get no statistic row.
                        if (lineItemDataTable.TableId > 0)
                        {
                            if (supplier != null)
                            {
                                int? documentType = null;
                                // The document type id is taken from the "Dokumenttyp" result when
                                // present; otherwise null is passed to the configuration lookup.
                                if (recognitionDocument.Results.ContainsKey("Dokumenttyp"))
                                {
                                    var doctypeResult = recognitionDocument.Results["Dokumenttyp"];
                                    documentType = doctypeResult.DoctypeId;
                                }

                                TablesStatisticConfiguration conf = configurationService.GetOrCreateTablesStatisticConfiguration(lineItemDataTable.TableId, supplier.Id, documentType);

                                Field referenceAmountField;
                                // The out field supplies the reference field id for the stored
                                // result.
                                decimal? referenceAmount = GetRelatedAmountFromRefField(conf, recognitionDocument, out referenceAmountField);

                                Field sumFieldColumn;
                                decimal? sumAmountOfTable = GetCalculatedAmountFromRefColumn(conf, lineItemDataTable, CultureInfo.CurrentCulture, out sumFieldColumn);

                                // A column id of 0 is stored when no sum column could be resolved.
                                InsertOrUpdateTableResult(recognitionDocument.ArchiveId, lineItemDataTable.TableId, referenceAmountField.Id, referenceAmount, 
                                    (sumFieldColumn != null) ? sumFieldColumn.Id : 0, sumAmountOfTable);

                                // Spezielle Konstellation für einen Lieferanten
                                // Hier gibt es in jedem Dokument zwei gleiche Tabellen mit identischen Inhalten, aber mit unterschiedlicher Table-Id
                                // Hier sind die Konfigurationen zwei mal abgelegt (für die unterschiedlichen Id's)
                                // Wenn jetzt ein Tabellentraining gemacht und mit der eine Tabelle verrechnet wird, dann wird die andere
                                // Tabelle mit einer speziellen Berechnung der "zweiten" Tabelle berechnet.
                                // Dadurch bekommen dann beiden Tabellen unterschiedliche Werte.
                                // Hier sollen auch für die alternative Konstellation aktuelle Werte eingetragen werden, damit die Trainingsfortschritte übereinstimmen.
                                List<TablesStatisticConfiguration> statisticConfigurations = configurationService.GetTablesStatisticConfigurationForSupplierAndTable(supplier.Id, lineItemDataTable.Id);
                                
                                // The configurations are looked up by the data table's Id rather
                                // than TableId; each loop pass calls InsertOrUpdateTableResult
                                // with the same arguments as the call above.
                                foreach (TablesStatisticConfiguration statisticConfiguration in statisticConfigurations)
                                {
                                    InsertOrUpdateTableResult(recognitionDocument.ArchiveId, lineItemDataTable.TableId, referenceAmountField.Id, referenceAmount,
                                    (sumFieldColumn != null) ? sumFieldColumn.Id : 0, sumAmountOfTable);
                                }
                            }
                        }
                    }
                    // Commit is reached only if no exception occurred; otherwise the unit of work
                    // is disposed uncommitted.
                    unitOfWork.Commit();
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and not rethrown, so callers see no failure.
                _log.Error(e);
            }
        }
        //---------------------------------------------------------
        public decimal? GetCalculatedAmountFromRefColumn(TablesStatisticConfiguration conf, LineItemDataTable lineItemDataTable, CultureInfo cultureInfo)
        //---------------------------------------------------------
        {
            // Overload that discards the resolved column.
            Field sumFieldColumn;
            return GetCalculatedAmountFromRefColumn(conf, lineItemDataTable, cultureInfo, out sumFieldColumn);
        }
        //---------------------------------------------------------
        public decimal? GetCalculatedAmountFromRefColumn(TablesStatisticConfiguration conf, LineItemDataTable lineItemDataTable, CultureInfo cultureInfo,
                                                            out Field sumFieldColumn)
        //---------------------------------------------------------
        {
            decimal? result = null;
            using (var unitOfWork = CreateUnitOfWork())
            {
                var lineItemService = ServiceFactory.Get<ILineItemService>(unitOfWork);
                var table = lineItemService.GetTable(lineItemDataTable.TableId);

                // A positive ReferenceSumColumnId in the configuration selects that column;
                // otherwise the column with internal name "TotalPrice" is used.
                sumFieldColumn = (conf != null && conf.ReferenceSumColumnId > 0) ? table.GetColumn(conf.ReferenceSumColumnId) : table.GetColumnByInternalName("TotalPrice");
                if (sumFieldColumn != null)
                {
                    var columnId = sumFieldColumn.Id;
                    // SingleOrDefault throws if two data columns share the field id; if none
                    // matches, the method returns null.
                    var columnSumDataTables = lineItemDataTable.Columns.SingleOrDefault(x => x.FieldId == columnId);
                    if (columnSumDataTables != null)
                    {
                        var lineItemTypeService = ServiceFactory.Get<ILineItemTypeService>(unitOfWork);
                        // Rows count if their line item type has internal name "Data" or a blank
                        // internal name.
                        List<int> tablesForStatistic = lineItemTypeService.GetLineItemTypes(lineItemDataTable.TableId).Where(x => x.InternalName == "Data" || string.IsNullOrWhiteSpace(x.InternalName)).Select(x => x.Id).ToList();

                        var debitAndCreditSignDataTable = lineItemDataTable.GetColumnByInternalNameOrName("DebitAndCreditSign");

                        // Once the sum column exists the result starts at 0, so a table without
                        // usable cells yields 0 rather than null.
                        result = 0;
                        foreach (var lineItemDataCell in columnSumDataTables.LinkedDataCells)
                        {
                            try
                            {
                                // A cell counts only with a non-negative array index, a parent
                                // row, and a row type id that is 0 or less or one of the collected
                                // type ids.
                                if ((lineItemDataCell.ArrayIndex >= 0) && (lineItemDataCell.ParentRow != null) && (lineItemDataCell.ParentRow.LineItemTypeId <= 0 || tablesForStatistic.Contains(lineItemDataCell.ParentRow.LineItemTypeId)))
                                {
                                    var isCredit = false;
                                    if (debitAndCreditSignDataTable != null)
                                    {
                                        var cell = lineItemDataCell.ParentRow.GetCellByColumn(debitAndCreditSignDataTable);
                                        if (cell != null)
                                        {
                                            var valuerow = cell.InternalValue as IValueRow;
                                            // A debit/credit cell whose value row key is "S" marks
                                            // the row as credit, and its amount is subtracted.
                                            if (valuerow != null && valuerow.Key == "S") isCredit = true;
                                        }
                                    }

                                    // The typed decimal value is preferred; text is converted only
                                    // when no decimal is stored.
                                    var internalValue = lineItemDataCell.InternalValue as decimal?;
                                    var textValue = lineItemDataCell.Text;
                                    if (!internalValue.HasValue)
                                    {
                                        if (!string.IsNullOrWhiteSpace(textValue))
                                        {
                                            _log.WarnFormat("{0} is not converted as decimal!", textValue);
                                            internalValue = textValue.ConvertAmount(cultureInfo);
                                            if (!internalValue.HasValue)
                                            {
                                                // Second attempt with LCID 1031, skipped when the
                                                // given culture already is that one.
                                                CultureInfo de = new CultureInfo(1031);
                                                if (de.LCID != cultureInfo.LCID)
                                                {
                                                    internalValue = textValue.ConvertAmount(de);
                                                }
                                            }
                                        }
                                    }
                                    if (internalValue.HasValue)
                                    {
                                        // Example: cells 100, 30 marked "S" and 20 give 100 - 30 +
                                        // 20 = 90.
                                        if (isCredit) result -= internalValue.Value;
                                        else result += internalValue.Value;
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrWhiteSpace(textValue))
                                        {
                                            _log.ErrorFormat("{0} couldn't be converted as amount!", textValue);
                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                // A failing cell is logged and skipped; the sum continues with the
                                // next cell.
                                _log.Error(e);
                            }
                        }
                    }
                    else
                    {
                        // Returning here disposes the unit of work without Commit.
                        return null;
                    }
                }
                // The sign is dropped: a total of -50 is returned as 50.
                if (result.HasValue && result.Value < 0) result = Math.Abs(result.Value);
                unitOfWork.Commit();
            }
            var finalResult = result;
            return finalResult;
        }
        //---------------------------------------------------------
        public decimal? GetRelatedAmountFromRefField(TablesStatisticConfiguration conf, RecognitionDocument recognitionDocument)
        //---------------------------------------------------------
        {
            Field referenceAmountField;
            return GetRelatedAmountFromRefField(conf, recognitionDocument, out referenceAmountField);
        }

        //---------------------------------------------------------
        public decimal? GetRelatedAmountFromRefField(TablesStatisticConfiguration conf, RecognitionDocument recognitionDocument, out Field referenceField)
        //---------------------------------------------------------
        {
            decimal? result = null;
            referenceField = null;
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var fieldService = ServiceFactory.Get<IFieldService>(unitOfWork);

                    // A positive ReferenceSumFieldId in the configuration selects that field;
                    // otherwise the field with internal name "NetTotal" is used.
                    referenceField = (conf != null && conf.ReferenceSumFieldId > 0) ? fieldService.GetField(conf.ReferenceSumFieldId) : fieldService.GetFieldByInternalName("NetTotal");
                    if (referenceField != null)
                    {
                        var recResultCheck = GetResult(recognitionDocument, referenceField);
                        // A result is accepted only if it comes from a learning source or is
                        // marked SafeByCalculation.
                        if (recResultCheck != null && recResultCheck.InternalValue != null && (recResultCheck.RecognitionSource.IsLearning() || recResultCheck.Validity == ValidityContainer.SafeByCalculation))
                        {
                            result = recResultCheck.InternalValue as decimal?;
                        }
                        // The fallback runs when no result was found, it was rejected, or it is 0.
                        if (recResultCheck == null || !result.HasValue || result == 0)
                        {
                            // For NetTotal the learned values of Net, Net2 and Net3 are added: Net
                            // 100 and Net2 20 with no Net3 give 120.
                            if (referenceField.InternalName == "NetTotal") // NetTotal = Net + Net2 + Net3
                            {
                                var internalNamesOfAddFields = new string[] { "Net", "Net2", "Net3" };
                                foreach (var internalName in internalNamesOfAddFields)
                                {
                                    var actReferenceField = fieldService.GetFieldByInternalName(internalName);
                                    if (actReferenceField != null)
                                    {
                                        var recResult = GetResult(recognitionDocument, actReferenceField);
                                        // Here only learning sources count; SafeByCalculation
                                        // values are not added.
                                        if (recResult != null && recResult.InternalValue != null && recResult.RecognitionSource.IsLearning())
                                        {
                                            var value = recResult.GetDecimal();
                                            if (value.HasValue)
                                            {
                                                // The sum starts at 0 on the first usable value, so
                                                // without any it stays null, or 0 if the accepted
                                                // result was 0.
                                                if (!result.HasValue) result = 0.0M;
                                                result = result + value;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Like the column sum, a negative amount is returned as its absolute
                        // value.
                        if (result.HasValue && result.Value < 0) result = Math.Abs(result.Value);
                    }
                    unitOfWork.Commit();
                }
            }
            catch (Exception e)
            {
                // On an exception the result is logged and whatever was set so far, possibly null,
                // is returned; referenceField may already be assigned.
                _log.Error(e);
            }
            return result;
        }
        //---------------------------------------------------------
        private RecognitionResult GetResult(RecognitionDocument recognitionDocument, Field field)
        //---------------------------------------------------------
        {
            if (recognitionDocument == null) throw new ArgumentNullException("recognitionDocument");
            RecognitionResult recResult = null;
            if (field != null)
            {
                var values = recognitionDocument.Results.Values;
                // Matching tries field id first, then display name, then internal name, taking the
                // first hit of each.
                recResult = values.FirstOrDefault(x => x.FieldId == field.Id);
                if (recResult == null) recResult = values.FirstOrDefault(x => x.FieldName == field.Name);
                if (recResult == null) recResult = values.FirstOrDefault(x => x.InternalFieldName == field.InternalName);
            }
            return recResult;
        }
        //---------------------------------------------------------
        private decimal GetTolerance(Profile profile)
        //---------------------------------------------------------
        {
            try
            {
                if (profile != null)
                {
                    // The profile's sum tolerance setting is read, with 0.019 as default when it
                    // is not set.
                    decimal tolerance = profile.GetCustomSettingValue<decimal>(ProfileCustomSettingConstants.Validation_SumTolerance, 0.019M);
                    return tolerance;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
            // A null profile or a failed read also gives 0.019.
            return 0.019M;
        }
    }
}

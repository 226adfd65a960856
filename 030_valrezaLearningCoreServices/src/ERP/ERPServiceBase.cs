/*
 * Writes values looked up from an ERP into a recognition document, either into the document's
 * final field results or into cells of its final line-item tables. Callers pick a recognition
 * source from a profile setting, fetch or create the target table with GetOrCreateTable, and then
 * fill row cells or fields. Values go through the field format parser before they are stored.
 * FixGrossNet then reconciles the net, gross and tax-rate cells of a row. Services are resolved
 * from the static Kernel on each call, and the only shared state is the static logger.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services.Booking;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Extensions;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Core.ServiceBase;
using valreza.CaptureThis.Common.Recognition.LineItems;
using Ninject;

namespace valreza.Learning.Core.Services.ERP
{
    public class ERPServiceBase : ServiceBase.ServiceBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ERPServiceBase));

        /// <summary>
        /// The profile setting is read for the external client, falling back to the global value
        /// and then to false. So the single-table source is the default, and the multi-table source
        /// is used only when business rules may update positions from the ERP.
        /// </summary>
        protected RecognitionSource GetRecognitionSourceForTableFromERP(Profile profile, string externalClientNumber)
        {
            var updateFromBusinessRules = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.CanUpdatePositionsFromERPByBusinessRules, false, externalClientNumber);
            var source = RecognitionSource.ERPMappingSingleTableValue;
            if (updateFromBusinessRules)
            {
                source = RecognitionSource.ERPMappingMultiTableValue;
            }

            return source;
        }

        /// <summary>
        /// Resolves the field by its internal name through IFieldService and asks the document for
        /// the final result stored for that field.
        /// </summary>
        protected RecognitionResult GetFinalResult(RecognitionDocument currentDocument, string internalNameOfField)
        {
            var fieldService = Kernel.Instance.Get<IFieldService>();
            var field = fieldService.GetFieldByInternalName(internalNameOfField);
            return currentDocument.GetFinalResult(field);
        }


        /// <summary>
        /// Looks up the document's final table by the structure's Id and creates and registers one
        /// only when none exists. Repeated calls with the same structure therefore return the same
        /// table, so rows added earlier are kept.
        /// </summary>
        public static LineItemDataTable GetOrCreateTable(RecognitionDocument currentDocument, LineItemTable erpTableStructure)
        {

            var lineItemDataTableFactory = new LineItemDataTableFactory();

            var dataTable = currentDocument.GetFinalTable(erpTableStructure.Id);
            if (dataTable == null)
            {
                dataTable = lineItemDataTableFactory.CreateTable(erpTableStructure);
                currentDocument.AddFinalTable(dataTable);
            }
            return dataTable;
        }

        /// <summary>
        /// Reconciles net, gross and tax rate in one row, in three steps: fill a missing gross from
        /// a unique tax rate, repair a zero side, otherwise derive the rate. Cell values that are
        /// not decimals are read as null.
        /// </summary>
        protected void FixGrossNet(RecognitionDocument currentDocument, LineItemDataRow lineItemDataRow, LineItemDataColumn totalPriceNetColumn, LineItemDataColumn totalPriceGrossColumn, LineItemDataColumn taxRateColumn,
            Profile profile)
        {
            try
            {
                // Without all three columns there is nothing to reconcile, so the row is left
                // untouched.
                if (totalPriceNetColumn == null || totalPriceGrossColumn == null || taxRateColumn == null)
                    return;
                int clientId = currentDocument.ClientId;

                var netCell = lineItemDataRow.GetOrCreateCell(totalPriceNetColumn.ColumnName);
                var grossCell = lineItemDataRow.GetOrCreateCell(totalPriceGrossColumn.ColumnName);

                var tmpNet = netCell.InternalValue as decimal?;
                var tmpGross = grossCell.InternalValue as decimal?;

                var taxRateCell = lineItemDataRow.GetOrCreateCell(taxRateColumn.ColumnName);
                var taxRate = taxRateCell.InternalValue as decimal?;


                // Equal net and gross, such as 100 and 100, or a net with no gross, are treated as
                // a gross that still lacks tax. Gross and tax rate are overwritten only when the
                // document yields a single unique tax rate.
                if ((tmpNet.HasValue && tmpGross.HasValue && (tmpNet.Value == tmpGross.Value)) || (tmpNet.HasValue && !tmpGross.HasValue))
                {
                    var taxRateService = new TaxRateService();
                    var uniqueTaxRate = taxRateService.GetUniqueTaxRate(currentDocument, profile);
                    if (uniqueTaxRate.HasValue)
                    {
                        var grossValue = tmpNet.CalcGrossFromNet(uniqueTaxRate);
                        tmpGross = grossValue;
                        grossCell.Set(grossValue);
                        taxRate = uniqueTaxRate;
                        taxRateCell.Set(taxRate);
                    }
                }

                // Lifted comparisons with a null operand are false, so a missing value does not
                // count as zero here. When both values are zero, nothing is changed.
                if (tmpNet == 0 && tmpGross == 0)
                {
                    //Dann ist alles falsch befüllt
                }
                else if (tmpNet == 0 || tmpGross == 0)
                {
                    // Exactly one side is zero, so the other side is recalculated from the known
                    // one. A missing rate falls back to 0 so that the calculation can still run.
                    if (!taxRate.HasValue)
                    {
                        //wir sind im Error Bereich und nehmen dann doch noch mal 0 an
                        taxRate = 0;
                    }

                    if (tmpNet == 0)
                    {
                        netCell.Set(tmpGross.CalcNetFromGross(taxRate.Value));
                    }
                    else if (tmpGross == 0)
                    {
                        grossCell.Set(tmpNet.CalcGrossFromNet(taxRate.Value));
                    }
                }
                else
                {
                    // Both values are non-zero or missing. The tax rate is derived from net and
                    // gross against the rates configured for this profile and client, and the
                    // result overwrites the tax-rate cell.
                    var taxRateListProvider = Kernel.Instance.Get<ITaxRateService>();
                    var taxRates = taxRateListProvider.GetTaxRates(profile, clientId);

                    var calculatedTaxRate = CaptureThis.Common.Tools.TaxRateCalculator.TryCalcTaxRate(tmpNet, null, tmpGross, taxRates);
                    taxRateCell.Set(calculatedTaxRate);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so cells set before the exception keep their
                // new values.
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Stores one ERP value either in a row cell, when the row's table has a column bound to
        /// the field, or in the document's final result for the field.
        /// </summary>
        protected void SetRowOrFieldValue(RecognitionDocument currentDocument, object valueFromDB, Field field,
            LineItemDataRow lineItemDataRow, RecognitionSource recognitionSource)
        {
            if (valueFromDB == null)
                return;


            // Values whose text is empty or whitespace are ignored and nothing is written.
            var columnText = valueFromDB?.ToString() ?? "";
            if (string.IsNullOrWhiteSpace(columnText))
                return;

            if (field != null)
            {
                // A value that is already an IValueRow is stored unchanged. Any other value is
                // converted to the field's internal format first, and its parsed text replaces the
                // raw text.
                object columnValue = valueFromDB as IValueRow;
                if (columnValue == null)
                {
                    var materialFormatParser = Kernel.Instance.Get<IFieldFormatParser>();
                    var parseResult = materialFormatParser.Parse(field, valueFromDB?.ToString() ?? "");
                    if (parseResult.Matched)
                    {
                        columnValue = parseResult.ParsedValue;
                        columnText = parseResult.ParsedText;
                    }
                    else
                    {
                        //parse value failed
                        _log.WarnFormat("Der Wert {1} für das Feld {0} konnte nicht in das interne Format konvertiert werden! ERR: {2}",
                            field.Name, valueFromDB, parseResult.Message);
                        // When parsing fails, only a warning is logged and neither the row nor the
                        // field is changed.
                        return;
                    }
                }

                // The column is found by field Id, not by internal name.
                var columnAcc = lineItemDataRow.DataTable.GetColumnByFieldId(field.Id);
                if (columnAcc != null)
                {
                    lineItemDataRow.AddDataCell(columnAcc.ColumnName, columnText, columnValue);
                }
                else
                {
                    // When the row's table has no column for the field, the value goes to document
                    // level and is tagged with the given source.
                    var result = currentDocument.GetOrCreateFinalResult(field);
                    result.Set(columnText, columnValue);
                    result.RecognitionSource = recognitionSource;
                }
            }
            else
            {
                _log.ErrorFormat("Feld für '{0}' nicht vorhanden", valueFromDB);
            }
        }

        /// <summary>
        /// Parses a status code through the field's format and returns the resulting value row. The
        /// result is null when parsing fails or yields something other than an IValueRow.
        /// </summary>
        protected IValueRow GetValueRowForStatusCode(Field field, string statusCode)
        {
            var materialFormatParser = Kernel.Instance.Get<IFieldFormatParser>();
            var parseResult = materialFormatParser.Parse(field, statusCode);

            IValueRow statusRow = null;
            if (parseResult.Matched)
            {
                var tmpStatus = parseResult.ParsedValue as IValueRow;
                statusRow = tmpStatus;
            }

            if (statusRow == null)
            {
                // Only stops an attached debugger. The null result is still returned to the
                // caller.
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Status {0} konnte nicht geladen werden", statusCode);
            }

            return statusRow;
        }

        /// <summary>
        /// Writes the text with no internal value, and only when the table has a column with that
        /// internal name. Otherwise the call does nothing.
        /// </summary>
        protected void FillColumnIfExists(LineItemDataTable erpDataTable, LineItemDataRow lineItemDataRow, string targetFieldName, string sourceValue)
        {

            var dataDetailColumn2 = erpDataTable.GetColumnByInternalName(targetFieldName);
            if (dataDetailColumn2 != null)
            {
                lineItemDataRow.AddDataCell(dataDetailColumn2.ColumnName, sourceValue, null);
            }
        }


        #region Fill Cells by ValueRow

        /// <summary>
        /// Copies each column of a value row into the matching cell of the row. Only concrete
        /// ValueRow instances are handled, and any other IValueRow is ignored.
        /// </summary>
        public static void WriteValueRowValuesToLineItemDataRow(LineItemDataTable erpDataTable, IValueRow ivalueRow,
            LineItemDataRow lineItemDataRow, int clientId, bool fillRowsByInternalNameOfField = true)
        {
            if (ivalueRow is ValueRow valueRow)
            {
                var fieldService = Kernel.Instance.Get<IFieldService>();
                var fieldFormatParser = Kernel.Instance.Get<IFieldFormatParser>();

                foreach (var columnDisplaySetting in valueRow.ColumnDisplaySettings.Values)
                {
                    try
                    {
                        string internalNameOfField = string.Empty;
                        // ReferenceTargetFieldName takes precedence over
                        // LinkedInternalNameOfField. Settings with neither are skipped.
                        if (!string.IsNullOrWhiteSpace(columnDisplaySetting.ReferenceTargetFieldName))
                        {
                            internalNameOfField = columnDisplaySetting.ReferenceTargetFieldName;
                        }
                        else if (!string.IsNullOrWhiteSpace(columnDisplaySetting.LinkedInternalNameOfField))
                        {
                            // When filling by linked internal name is turned off, such columns are
                            // logged and skipped.
                            if (!fillRowsByInternalNameOfField)
                            {
                                _log.Info($"Do not fill Cell {columnDisplaySetting.LinkedInternalNameOfField} in {erpDataTable.InternalName} Row {lineItemDataRow.Index}");

                                continue;
                            }

                            internalNameOfField = columnDisplaySetting.LinkedInternalNameOfField;
                        }
                        if (!string.IsNullOrWhiteSpace(internalNameOfField))
                        {
                            TryToFillCellByValueRowValue(erpDataTable, lineItemDataRow, clientId, internalNameOfField, valueRow,
                                columnDisplaySetting, fieldService, fieldFormatParser);
                        }
                    }
                    catch (Exception e)
                    {
                        // An error in one column is logged and the loop goes on with the next
                        // column.
                        _log.Error(e);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the table has the column and the value row has data for it. If parsing
        /// with the client's format fails, the raw default-format text and the original value are
        /// stored instead, so the cell is still filled.
        /// </summary>
        private static bool TryToFillCellByValueRowValue(LineItemDataTable erpDataTable, LineItemDataRow lineItemDataRow, int clientId, string internalNameOfField, ValueRow valueRow, ColumnDisplaySettings columnDisplaySetting, IFieldService fieldService, IFieldFormatParser fieldFormatParser)
        {
            var erpDataColumn = erpDataTable.GetColumnByInternalName(internalNameOfField);
            if (erpDataColumn != null)
            {
                var sourceValue = valueRow.TryGetRowData(columnDisplaySetting.ColumnName);
                if (sourceValue != null)
                {
                    var field = fieldService.GetFieldByInternalName(internalNameOfField);
                    var parseResult = fieldFormatParser.Parse(field, sourceValue.ToStringByDefaultFormat(), clientId);
                    if (parseResult.Matched)
                    {
                        lineItemDataRow.AddDataCell(erpDataColumn.ColumnName, parseResult.ParsedText, parseResult.ParsedValue);
                    }
                    else
                    {
                        lineItemDataRow.AddDataCell(erpDataColumn.ColumnName, sourceValue.ToStringByDefaultFormat(), sourceValue);
                    }

                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}

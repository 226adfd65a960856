/*
 * Writes validation results back into a recognition document: line-item tables row by row and cell
 * by cell, plus a set of mapped vehicle fields. WriteLineItemStatusToDocument matches each
 * incoming validation table to a document table by Identity and passes it to WriteToTable.
 * WriteToTable resolves the table definition, adds missing columns, creates or updates one row per
 * incoming row, then removes unmatched rows. The first SetValidationResultForCell overload works
 * out display text and value, resolving value-list rows through a per-field search cache held in
 * _databaseSearchCacheListForFieldId, and the second overload stores them in the cell. Exceptions
 * are logged and skipped at the table, row and cell level instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Recognition.LearningSolution.PrototypeMergingAndValidation
{
    public partial class PrototypeValidator
    {
        /// <summary>
        /// Merges one validation table into a document table. It returns without changes when the
        /// source is null or the Empty sentinel, when the target is null, or when no table
        /// definition can be resolved.
        /// </summary>
        public void WriteToTable(LineItemDataTable targetTable, ValidationInputTable sourceTable, int clientId)
        {
            if (sourceTable == null || sourceTable.Equals(ValidationInputTable.Empty))
            {
                return;
            }

            if (targetTable == null)
            {
                return;
            }

            // The table definition is looked up in this order: the target's own
            // LinkedLineItemTable, then TableId when it is above 0, then the target's TableName,
            // then the source's Name. For example, with TableId 0 and a blank TableName, the
            // source name is used.
            var linkedLineItemTable = targetTable.LinkedLineItemTable as LineItemTable;
            if (linkedLineItemTable == null)
            {
                var lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                if (targetTable.TableId > 0)
                {
                    linkedLineItemTable = lineItemService.GetTable(targetTable.TableId);
                }
                else if (!string.IsNullOrWhiteSpace(targetTable.TableName))
                {
                    linkedLineItemTable = lineItemService.GetTable(targetTable.TableName);
                }
                else if (!string.IsNullOrWhiteSpace(sourceTable.Name))
                {
                    linkedLineItemTable = lineItemService.GetTable(sourceTable.Name);
                }
            }

            if (linkedLineItemTable == null)
            {
                return;
            }


            // These are the ids of every line-item type named "Data". At the end they decide which
            // unmatched rows may be removed.
            var lineItemTypeService = IoC_Kernel.Kernel.Instance.Get<ILineItemTypeService>();
            var allLineItemTypes = lineItemTypeService.GetLineItemTypes();
            var dataTypeIds = allLineItemTypes.Where(x => x.InternalName == "Data")
                .Select(x => x.Id).ToList();

            var columns = linkedLineItemTable.GetColumns();

            // Makes sure the target has every column of the definition before any rows are
            // written.
            foreach (var column in columns)
            {
                AddMissingColumn(targetTable, column);
            }

            // validatedRowGuids collects each row that was matched or created, and everything not
            // in it is treated as deleted afterwards. missingColumns makes the unknown-column
            // warning fire once per field name per call.
            var validatedRowGuids = new List<Guid>();
            var missingColumns = new List<string>();
            foreach (var row in sourceTable.Rows)
            {
                try
                {
                    // Rows are matched by RowId. A missing row is created with that same id, so
                    // the next validation run finds it again.
                    var tableRow = targetTable.GetRowById(row.RowId);
                    if (tableRow == null)
                    {
                        tableRow = targetTable.CreateNewRow(row.RowId);
                        // A new row without a usable type gets the definition's "Data" type. If
                        // the definition has no such type, the row keeps what CreateNewRow gave
                        // it.
                        if (tableRow.LineItemTypeId <= 0 || string.IsNullOrWhiteSpace(tableRow.InternalNameOfLineItemType))
                        {
                            var defaultLineItemType = linkedLineItemTable.Types.FirstOrDefault(x => x.InternalName == "Data");
                            if (defaultLineItemType != null)
                            {
                                tableRow.LineItemTypeId = defaultLineItemType.Id;
                                tableRow.InternalNameOfLineItemType = defaultLineItemType.InternalName;
                            }
                        }
                        LineItemTableHelper.FillColumnByFixedValues(linkedLineItemTable, tableRow);
                        _log.InfoFormat("Create {0} by Validation!", tableRow.Id);
                    }

                    Debug.Assert(tableRow.Id == row.RowId, "RowId stimmt nicht!");

                    // The id is recorded before the cells are written. A row that throws while its
                    // cells are written is therefore still kept, but one that throws earlier
                    // counts as unvalidated and may be removed.
                    validatedRowGuids.Add(tableRow.Id);
                    if (DebugTools.IsDeveloperPC())
                    {
                        var str = string.Format("Validation: Update LineData for Table {0}: Index: {1}/{2} on Line: P{3}LN{4}", targetTable.InternalName,
                                                tableRow.Index, sourceTable.Rows.Count, tableRow.Page,
                                                tableRow.FirstLine);
                        WriteLog(str, null, "Debug");
                    }

                    var validationInputFields = row.GetCells();

                    foreach (var validationInputField in validationInputFields)
                    {
                        // Incoming cells are matched to definition columns by internal name. Cells
                        // without a matching column are not written.
                        var column = linkedLineItemTable.GetColumnByInternalName(validationInputField.Name);
                        if (column != null)
                        {
                            SetValidationResultForCell(tableRow, validationInputField, column, clientId);
                        }
                        else
                        {
                            // An empty field is still recorded as missing without a warning, so a
                            // later non-empty field with the same name in another row will not
                            // warn either.
                            if (!missingColumns.Contains(validationInputField.Name))
                            {
                                if (!validationInputField.IsEmpty)
                                {
                                    _log.WarnFormat("{0} is missing as Column on {1}", validationInputField.Name,
                                                    targetTable.InternalName);
                                }
                                missingColumns.Add(validationInputField.Name);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }
            }

            // The list is built with ToList so that rows can be removed from targetTable.Rows
            // while iterating.
            var deletedRows = targetTable.Rows.Where(row => !validatedRowGuids.Contains(row.Id)).ToList();
            foreach (var deletedRow in deletedRows)
            {
                _log.InfoFormat("Delete {0} by Validation!", deletedRow.Id);
                // Only rows with type id 0 or a "Data" type are actually removed. Rows of other
                // types stay, although the delete message above is logged for them as well.
                if (deletedRow.LineItemTypeId == 0 || dataTypeIds.Contains(deletedRow.LineItemTypeId))
                {
                    targetTable.Rows.Remove(deletedRow);
                }
            }
        }


        /// <summary>
        /// Pushes every line-item table in the container into the document's tables. The final flag
        /// is passed through to document.GetTables.
        /// </summary>
        private void WriteLineItemStatusToDocument(ValidationInputContainer validationInputContainer,
                                                   RecognitionDocument document,
                                                   int clientId,
                                                   bool final)
        {
            var dataTables = document.GetTables(final);
            foreach (var readTable in validationInputContainer.LineItemTables)
            {
                try
                {
                    // The Empty sentinel table is skipped, and a failure in one table does not
                    // stop the others.
                    if (!readTable.Equals(ValidationInputTable.Empty))
                    {
                        // The first document table with the same Identity receives the data. An
                        // incoming table with no match is logged and is not created.
                        var existingLineItemTable = dataTables.FirstOrDefault(x => x.Identity == readTable.Identity);
                        if (existingLineItemTable != null)
                        {
                            WriteToTable(existingLineItemTable, readTable, clientId);
                        }
                        else
                        {
                            _log.Error(
                                $"Table {readTable.Name} not found with Identity {readTable.Identity}"
                            );
                        }
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }
            }
        }

        /// <summary>
        /// Adds the field as a column only when no column has the same ColumnName as the field's
        /// Name. The allowed types are the internal names of the field's FieldTypes.
        /// </summary>
        private static void AddMissingColumn(LineItemDataTable lineItemDataTable, Field missingColumn)
        {
            if (missingColumn == null)
            {
                return;
            }

            if (lineItemDataTable.Columns.FirstOrDefault(x => x.ColumnName == missingColumn.Name) == null)
            {
                var allowedTypes = missingColumn.FieldTypes.Select(x => x.InternalName);
                lineItemDataTable.Columns.Add(missingColumn.Name, missingColumn.InternalName, allowedTypes, missingColumn.Id);
            }
        }

        /// <summary>
        /// Works out the text and value for one cell and then delegates the write. Nothing is
        /// written, not even validity, when neither ValueChanged nor StateChanged is set.
        /// </summary>
        private void SetValidationResultForCell(LineItemDataRow row, ISimpleValidationInputField validationInputField,
                                                Field field, int clientId)
        {
            var validityContainer = validationInputField.Validity;
            var valueChanged = validationInputField.ValueChanged;

            var value = validationInputField.Value;

            // The text starts as the raw Value's string. It is not recomputed when Value is null
            // and CalculatedValue is used instead, so the text stays empty unless a value row or
            // formatted text replaces it.
            var text = value?.ToString() ?? "";

            if (valueChanged)
            {
                if (value == null)
                {
                    value = validationInputField.CalculatedValue;
                }

                if (value == null)
                {
                    _log.WarnFormat("ValueChanged but no value is set!");
                }
                else
                {
                    // For fields with value lists, a value row that is found replaces both the
                    // text (its DisplayValue) and the value. If none is found, both stay as they
                    // were.
                    if (field.ValueLists.Any())
                    {
                        var valueRow = GetValueRow(validationInputField, field, clientId);
                        if (valueRow != null)
                        {
                            text = valueRow.DisplayValue;
                            value = valueRow;
                        }
                    }
                    else
                    {
                        // Fields without value lists get completion-formatted text. A blank format
                        // result keeps the ToString text.
                        var valueService = IoC_Kernel.Kernel.Instance.Get<IValueService>();
                        var formattedValue = valueService.GetCompletionFormatText(field, value);
                        if (!string.IsNullOrWhiteSpace(formattedValue))
                        {
                            text = formattedValue;
                        }
                    }
                }
            }

            // When only the state changed, the inner overload receives valueChanged false and
            // updates only the validity.
            if (valueChanged || validationInputField.StateChanged)
            {
                SetValidationResultForCell(row, field, validityContainer, valueChanged, text, value);
            }
        }

        /// <summary>
        /// Writes validity and, if the value changed, text and value into the row's cell for the
        /// field, creating the cell when the row lacks it.
        /// </summary>
        private void SetValidationResultForCell(LineItemDataRow row, Field field,
                                                ValidityContainer validityContainer, bool valueChanged,
                                                string text, object value)
        {
            try
            {
                var cell = row.ContainsColumn(field.Name) ? row[field.Name] : null;
                if (cell == null)
                {
                    // A missing cell is created from a Manual recognition result on page 1 for
                    // this field.
                    var result = new RecognitionResult(RecognitionSource.Manual, field.Id, field.Name, field.InternalName)
                    {
                        RecognitionSource = RecognitionSource.Manual,
                        FieldId = field.Id,
                        FieldName = field.Name,
                        InternalNameOfField = field.InternalName,
                        Page = 1
                    };
                    cell = new LineItemDataCell(result);
                    row.AddDataCell(field.Name, cell, true);
                    _log.DebugFormat("Column '{0}' not found but created!", field.Name);
                }

                // Validity is always replaced. Text and value are touched only when valueChanged
                // is true.
                cell.Validity = validityContainer;
                if (valueChanged)
                { 
                    // These developer-machine checks only log or break into the debugger; they do
                    // not change the cell.
                    if (DebugTools.IsDeveloperPC() && Debugger.IsAttached)
                    {
                        if (!string.IsNullOrWhiteSpace(cell.InternalNameOfField))
                        {
                            if (cell.InternalNameOfField.Equals("Quantity"))
                            {
                                _log.WarnFormat("Der Wert {0} für das Feld {1} wird nicht überschrieben", text, field.InternalName);
                            }

                            if (cell.InternalNameOfField.Equals("TaxRate") && !cell.IsEmpty)
                            {
                                _log.InfoFormat("Der Wert {0} für das Feld {1} wird überschrieben", text, field.InternalName);
                            }
                        }

                        if (string.IsNullOrWhiteSpace(text) && !string.IsNullOrWhiteSpace(cell.Text))
                        {
                            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(
                                "Wert für " + cell.FieldName + " (" + cell.Text + ") wird geleert!?");
                        }
                    }


                    // The value is compared with object !=, which is reference equality. An equal
                    // boxed number in a different box therefore counts as changed and is simply
                    // written again.
                    var textChanged = cell.Text != text;
                    var valueChanged2 = cell.InternalValue != value;
                    if (textChanged || valueChanged2)
                    {
                        if (DebugTools.IsDeveloperPC())
                        {
                            string str;
                            if (cell.IsEmpty)
                            {
                                str = $"Validation: Write {value}";
                            }
                            else
                            {
                                str = $"Validation: Replace {cell.Text}/{cell.InternalValue} by {text}/{value}";
                            }

                            str += $" for {cell.FieldName} on Line: P{cell.Page}LN{cell.Line}";
                            WriteLog(str, null, "Debug");
                        }
                    }

                    // Text and value are assigned separately, each only when it differs from the
                    // stored one.
                    if (textChanged)
                    {
                        cell.Text = text;
                    }
                    if (valueChanged2)
                    {
                        cell.InternalValue = value;
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// Resolves the field's input to a value-list row. A non-dummy IValueRow in CalculatedValue
        /// (or Value when that is null) is returned as is. Otherwise the value is turned into a key
        /// and looked up for clientId, and null is returned when no row matches.
        /// </summary>
        private IValueRow GetValueRow(ISimpleValidationInputField validationInputField, Field field, int clientId)
        {
            var databaseSearchCacheList = GetDatabaseSearchCacheList(field);

            var calculatedValue = validationInputField.CalculatedValue ?? validationInputField.Value;
            var valueRow = calculatedValue as IValueRow;
            if (valueRow != null)
            {
                if (!valueRow.IsDummy)
                {
                    return valueRow;
                }

                _log.WarnFormat("Wert {0} muss geparst werden", valueRow);
            }

            string key = null;
            // Decimals and doubles become keys through ToStringByDefaultFormat. Other values,
            // including a dummy value row, use ToString, and a null or blank key skips the lookup.
            if (calculatedValue is decimal || calculatedValue is double)
            {
                key = calculatedValue.ToStringByDefaultFormat();
            }
            else if (calculatedValue != null)
            {
                key = calculatedValue.ToString();
            }

            if (!string.IsNullOrWhiteSpace(key))
            {
                valueRow = databaseSearchCacheList.GetEntryByKey(key, clientId);
                if (valueRow == null)
                {
                    // The warning names the value list taken from GetSingleValueList.
                    var databaseSearchCache = databaseSearchCacheList.GetSingleValueList();
                    var valueListInternalName = databaseSearchCache.InternalNameOfValueList;
                    _log.WarnFormat("Der Key '{0}' ist nicht in der Werteliste '{1}' vorhanden!", key, valueListInternalName);
                }
            }

            return valueRow;
        }

        /// <summary>
        /// Builds the search cache for a field once, from its ValueLists, and keeps it by field Id.
        /// Later calls on the same validator reuse it, so later changes to the field's value lists
        /// are not picked up.
        /// </summary>
        private IDatabaseSearchCacheList GetDatabaseSearchCacheList(Field field)
        {
            IDatabaseSearchCacheList databaseSearchCacheList;
            if (!_databaseSearchCacheListForFieldId.ContainsKey(field.Id))
            {
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                databaseSearchCacheList = valueListService.CreateDatabaseSearchCache(field.ValueLists, false);
                _databaseSearchCacheListForFieldId.AddOrReplace(field.Id, databaseSearchCacheList);
            }
            else
            {
                databaseSearchCacheList = _databaseSearchCacheListForFieldId[field.Id];
            }

            return databaseSearchCacheList;
        }

        private void WriteMappedFields(ValidationInputContainer container, RecognitionDocument document,
                                       Profile profile, bool final)
        {
            // The variable is reset to null after each write. A key that the switch does not
            // handle therefore leaves it null, and that mapping is skipped instead of reusing the
            // previous field.
            ValidationInputField<object> valiAsObj = null;
            foreach (var mappedField in _mappedFieldsToInput)
            {
                switch (mappedField.Key)
                {
                    case ValidationInputFieldProperties.CarDoors:
                        valiAsObj = container.Doors.GetAsObjectField();
                        break;
                    case ValidationInputFieldProperties.CarBasicType1:
                        valiAsObj = container.BasicType.GetAsObjectField();
                        break;
                    case ValidationInputFieldProperties.CarBodyType:
                        valiAsObj = container.BodyType.GetAsObjectField();
                        break;
                    case ValidationInputFieldProperties.DateCode:
                        valiAsObj = container.DATECode.GetAsObjectField();
                        break;
                    case ValidationInputFieldProperties.CarEngineDisp:
                        valiAsObj = container.EngineDisplacement.GetAsObjectField();
                        break;
                    case ValidationInputFieldProperties.CarFuelType:
                        valiAsObj = container.FuelType.GetAsObjectField();
                        break;
                    case ValidationInputFieldProperties.CarKeyNumberManufacturer:
                        valiAsObj = container.ManufacturerKeyNo.GetAsObjectField();
                        break;
                    case ValidationInputFieldProperties.ManufacturerModel:
                        valiAsObj = container.MainType.GetAsObjectField();
                        break;
                    case ValidationInputFieldProperties.CarManufacturer:
                        valiAsObj = container.Manufacturer.GetAsObjectField();
                        break;
                    case ValidationInputFieldProperties.CarModelPower:
                        valiAsObj = container.EnginePerformance.GetAsObjectField();
                        break;
                    case ValidationInputFieldProperties.CarSubType:
                        valiAsObj = container.SubType.GetAsObjectField();
                        break;
                    case ValidationInputFieldProperties.CarTypeKeyNumber:
                        valiAsObj = container.TypeKeyNo.GetAsObjectField();
                        break;
                }

                // The recognition source is normalized before writing, because it is passed to
                // WriteValidatedField as a separate argument.
                if (valiAsObj != null)
                {
                    UpdateRecognitionSourceIfRequired(container, valiAsObj);
                    WriteValidatedField(mappedField.Value, valiAsObj, document, profile, valiAsObj.RecognitionSource, final);
                    valiAsObj = null;
                }
            }
        }

        /// <summary>
        /// An empty field always gets source Empty. A non-empty field whose source is Empty or
        /// Unknown gets TotalValidatonByDatabaseRelation when its validity came from
        /// TotalValidation, otherwise the container's FieldSource. Any other source is left
        /// unchanged.
        /// </summary>
        private static void UpdateRecognitionSourceIfRequired(ValidationInputContainer container, ValidationInputField<object> valiAsObj)
        {
            if (valiAsObj.IsEmpty)
            {
                valiAsObj.RecognitionSource = RecognitionSource.Empty;
            }
            else if (valiAsObj.RecognitionSource == RecognitionSource.Empty ||
                     valiAsObj.RecognitionSource == RecognitionSource.Unknown)
            {
                if (valiAsObj.Validity.Source == ValiditySource.TotalValidation)
                {
                    valiAsObj.RecognitionSource = RecognitionSource.TotalValidatonByDatabaseRelation;
                }
                else
                {
                    valiAsObj.RecognitionSource = container.FieldSource;
                }
            }
        }
    }
}

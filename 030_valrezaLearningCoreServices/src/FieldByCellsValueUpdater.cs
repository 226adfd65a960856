/*
 * Copies line-item column values up into the document's header fields. Public overloads take
 * either a RecognitionDocument or a DocumentContainer, which is converted first, and update either
 * one named field or every column that is also a header field. All of them funnel into the private
 * worker and log and swallow any exception. The worker gathers a field's non-empty cells across
 * the rows that are not ignored. Equal values are written to the header according to
 * recognition-source priority, differing values may become one combined multi-value result, and
 * check-status fields take the worst status across rows.
 */
using valreza.CaptureThis.Common;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.FormatProvider;
using valreza.Completion.Converter;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace valreza.Learning.Core.Services
{
    public class FieldByCellsValueUpdater : IFieldByCellsValueUpdater
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FieldByCellsValueUpdater));

        /// <summary>
        /// Finds the changed field by internal name among the profile's relevant fields. A null
        /// profile, a null or empty table, or no matching field leaves the header unchanged.
        /// </summary>
        public void SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(LineItemDataTable lineItemDataTable, RecognitionDocument recognitionDocument, Profile profile, string internalNameOfFieldThatHasChanged)
        {
            try
            {
                if (profile == null)
                    return;
                if (lineItemDataTable == null)
                    return;
                if (lineItemDataTable.Rows.Count == 0)
                    return;
                var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                // If several relevant fields share the internal name, only the first one is
                // updated.
                var fieldThatHasChanged = profileService.GetRelevantFieldsForProfile(profile).FirstOrDefault(c => c.InternalName == internalNameOfFieldThatHasChanged);
                if (fieldThatHasChanged == null)
                    return;
                SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(lineItemDataTable, recognitionDocument, fieldThatHasChanged, profile);

            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// The guards are repeated before the conversion, so an empty table never pays for
        /// converting the container.
        /// </summary>
        public void SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(LineItemDataTable lineItemDataTable, DocumentContainer documentContainer, Profile profile, string internalNameOfFieldThatHasChanged)
        {
            try
            {
                if (profile == null)
                    return;
                if (lineItemDataTable == null)
                    return;
                if (lineItemDataTable.Rows.Count == 0)
                    return;
                RecognitionDocument recognitionDocument = new RecognitionDocumentConverter().Convert(documentContainer);
                this.SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(lineItemDataTable, recognitionDocument, profile, internalNameOfFieldThatHasChanged);
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// Updates every table column that is also a header field. The profile is resolved from the
        /// document's ProfileId.
        /// </summary>
        public void SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(LineItemDataTable lineItemDataTable, RecognitionDocument recognitionDocument)
        {
            try
            {
                if (lineItemDataTable == null || lineItemDataTable.Rows.Count == 0)
                    return;
                var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                var profile = profileService.GetById(recognitionDocument.ProfileId);
                var allHeaderFields = profileService.GetRelevantFieldsForProfile(profile);
                // A doctype id above zero replaces the profile's field list with the doctype's
                // active fields instead of adding to it.
                var doctypeId = recognitionDocument.GetDoctypeId();
                if (doctypeId > 0)
                {
                    IDoctypeService doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                    Doctype doctype = doctypeService.GetDoctype(doctypeId);
                    allHeaderFields = doctype.ActiveFields.ToList();
                }

                ILineItemService tableService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                LineItemTable table = tableService.GetTable(lineItemDataTable.TableId);
                var allColumns = table.GetColumns();
                // Columns are matched to header fields by Id only, so a column with no header
                // counterpart is never touched; the column object itself is passed on as the Field
                // to update.
                var commonHeaderColumns = allColumns.Where(col => allHeaderFields.Any(head => head.Id == col.Id)).ToList();

                foreach (var columnField in commonHeaderColumns)
                {
                    this.SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(lineItemDataTable, recognitionDocument, columnField, profile);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        public void SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(LineItemDataTable lineItemDataTable, DocumentContainer documentContainer)
        {
            try
            {
                if (lineItemDataTable == null || lineItemDataTable.Rows.Count == 0)
                    return;
                RecognitionDocument recognitionDocument = new RecognitionDocumentConverter().Convert(documentContainer);
                this.SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(lineItemDataTable, recognitionDocument);
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// Has no try/catch of its own, so any exception lands in the catch of the public overload
        /// that called it. It expects a non-null field and profile.
        /// </summary>
        private void SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(LineItemDataTable lineItemDataTable, RecognitionDocument recognitionDocument, Field field, Profile profile)
        {
            LineItemDataCell firstCell = null;
            var allResults = new List<object>();
            var allCellResults = new List<RecognitionResult>();
            bool isStatusField = InternalNameFieldMapper.IsFactualCheckStatusField(field.InternalName);
            var tableService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
            var table = tableService.GetTable(lineItemDataTable.TableId);
            var rows = lineItemDataTable.GetDataRows(table);
            // Ignored rows are dropped before the scan, so they neither supply values nor count as
            // empty cells.
            rows.RemoveIgnoredRows();
            var areAllResultsEqualInAllRows = false;
            // The profile switch is read with true as its fallback. Multi-values also need a
            // non-status field that either allows them itself or is listed by internal name in the
            // profile setting.
            var multiValueAllowed = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.ENABLE_MULTIVALUE_FIELDS, true);
            var shallCreateMultiValues = !isStatusField
                                         && multiValueAllowed
                                         && (field.AllowMultiField() || profile.GetCustomSettingValues(ProfileCustomSettingConstants.ENABLE_MULTIVALUE_FOR_INTERNALFIELDNAMES).Contains(field.InternalName));

            var hasEmptyCell = false;

            foreach (var row in rows)
            {
                var theCell = row.GetCellByFieldId(field.Id);

                // Missing and empty cells are treated alike. With multi-values on, the row is
                // skipped. For a status field, an empty dummy status is added so the row still
                // takes part in choosing the worst status. For any other field the whole update is
                // abandoned and the header stays as it was.
                if (theCell == null)
                {
                    if (shallCreateMultiValues)
                    {
                        continue;
                    }
                    hasEmptyCell = true;
                    if (isStatusField)
                    {
                        allResults.Add(ValueRow.CreateDummy(""));
                        continue;
                    }

                    return;
                }
                object cellValue = theCell?.InternalValue;
                if (cellValue == null || (theCell?.IsEmpty ?? false))
                {
                    if (shallCreateMultiValues)
                    {
                        continue;
                    }
                    hasEmptyCell = true;
                    if (isStatusField)
                    {
                        allResults.Add(ValueRow.CreateDummy(""));
                        continue;
                    }

                    return;
                }

                // Only the first non-empty cell is kept; its text, validity, source, page and
                // region are what a single-valued header later copies.
                if (firstCell == null)
                {
                    firstCell = theCell;
                }

                allResults.Add(cellValue);

                // Cells without a recognition result still count in the equality check but add
                // nothing to a multi-value.
                if (theCell.RecognitionResult != null)
                {
                    allCellResults.Add(theCell.RecognitionResult);
                }
            }
            if (firstCell == null)
                return;

            IValueRow worstValue;
            if (!isStatusField)
            {
                if (hasEmptyCell)
                {
                    return;
                }

                worstValue = null;
                // Values of mixed runtime types, such as a ValueRow in one row and a string in
                // another, are neither merged nor turned into a multi-value.
                var differentTypes = allResults.Select(c => c.GetType()).Distinct().ToArray();
                if (differentTypes.Count() > 1)
                {
                    return;
                }

                areAllResultsEqualInAllRows = true;
                if (allResults.All(c => c.GetType() == typeof(ValueRow)))
                {
                    // ValueRows are compared by Key joined with ClientId, other values by
                    // ToString. Example: values A, A and B give two distinct strings. The header
                    // is then rebuilt as a multi-value or, without multi-values, left unchanged.
                    var differentValues = allResults.Select(c => ((c as IValueRow).Key + (c as IValueRow).ClientId).ToString()).Distinct().ToArray();
                    if (differentValues.Count() > 1)
                    {
                        if (shallCreateMultiValues)
                        {
                            this.CreateMultiValueField(recognitionDocument, field, allCellResults);
                        }
                        return;
                    }
                }
                else
                {
                    var differentValues = allResults.Select(c => c.ToString()).Distinct().ToArray();
                    if (differentValues.Count() > 1)
                    {
                        if (shallCreateMultiValues)
                        {
                            this.CreateMultiValueField(recognitionDocument, field, allCellResults);
                        }
                        return;
                    }
                }
            }
            else
            {
                // The dummies added for empty rows take part here, so an empty row can itself be
                // the worst value. All rows count as equal only when exactly one distinct Key
                // remains.
                var allowedValues = allResults.Select(x => x as IValueRow).Where(x => x != null).ToArray();
                worstValue = allowedValues.GetWorst();

                if (allowedValues.Select(x => x.Key).Distinct().Count() == 1)
                {
                    areAllResultsEqualInAllRows = true;
                }
            }

            var headerResult = recognitionDocument.GetOrCreateFinalResult(field);
            var prios = profile.GetCustomSettingValues(ProfileCustomSettingConstants.OrderedRecognitionSourcesByPriority, RecognitionSourceExtension.GetDefaultOrderedRecognitionSource());
            // A status field with a worst value always replaces the header outright, without
            // regard to source priority. A status field whose worstValue is null falls through to
            // the branches below.
            if (isStatusField && worstValue != null)
            {
                headerResult.Reset();
                headerResult.RecognitionSource = RecognitionSource.Derived;
                headerResult.InternalValue = worstValue;
                headerResult.Text = worstValue.DisplayValue;
                // An OK key gives a database-safe validity and a not-OK key a database-wrong one;
                // a null or false from both mappers gives the default validity.
                if (InternalNameSimpleCheckStatusMapper.IsOK(worstValue.Key) == true)
                {
                    headerResult.Validity = ValidityContainer.SafeByDatabase;
                }
                else if (InternalNameSimpleCheckStatusMapper.IsNOK(worstValue.Key) == true)
                {
                    headerResult.Validity = ValidityContainer.WrongByDatabase;
                }
                else
                {
                    headerResult.Validity = ValidityContainer.Default;
                }

                // The first cell's lookup view is copied only when every row had the same status
                // key.
                if (areAllResultsEqualInAllRows)
                {
                    headerResult.LookupViewResult = firstCell.LookupViewResult;
                }

                var msgck =
                    $"Set Statusfield: {worstValue.DisplayValue} ({worstValue.Key}) for {field.DisplayName} ({field.InternalName})";
                ConsoleTools.WriteLine(msgck, true);
                IoC_Kernel.Kernel.Instance.Get<ILogService>().WriteLog(recognitionDocument, msgck, "Debug");
            }
            else if (headerResult.IsEmpty || headerResult.RecognitionSource.GetPrioIndex(prios) >= firstCell.RecognitionSource.GetPrioIndex(prios))
            {
                if (headerResult.RecognitionSource.IsLearning())
                {
                    var msg = $"{headerResult.InternalNameOfField}: {headerResult.Text} ist overridden by {firstCell.Text} from Positions of {lineItemDataTable.InternalName}";
                    _log.Warn(msg);
                    IoC_Kernel.Kernel.Instance.Get<ILogService>().WriteLog(recognitionDocument, msg, "Debug"); // Always write to log, because this behaviour is hard to guess by customers
                }

                headerResult.InternalValue = firstCell.InternalValue;
                headerResult.Text = firstCell.Text;
                headerResult.Validity = firstCell.Validity;
                headerResult.RecognitionSource = firstCell.RecognitionSource;
                headerResult.LookupViewResult = firstCell.LookupViewResult;
                headerResult.Page = firstCell.Page;
                headerResult.Region = firstCell.Region;
            }
            else if (headerResult.Text == firstCell.Text || headerResult.InternalValue == firstCell.InternalValue)
            {
                headerResult.InternalValue = firstCell.InternalValue;
                headerResult.Text = firstCell.Text;
                headerResult.LookupViewResult = firstCell.LookupViewResult;
                if (firstCell.Validity.IsSafe() || headerResult.Validity.IsUnsafe())
                {
                    headerResult.Validity = firstCell.Validity;
                }
                if (headerResult.RecognitionSource == RecognitionSource.None)
                {
                    headerResult.RecognitionSource = firstCell.RecognitionSource;
                }
                if (!(headerResult.Page > 0))
                {
                    headerResult.Page = firstCell.Page;
                }
                if (headerResult.Region.IsEmpty)
                {
                    headerResult.Region = firstCell.Region;
                }
            }
            else
            {
                // Otherwise the values differ and the header's source index is lower, so the
                // existing value is kept and only a warning is logged.
                _log.Warn($"Existierender Wert {headerResult.Text} für {field.DisplayName} wird nicht überschrieben.");
            }
        }

        /// <summary>
        /// Rebuilds the header from all differing cell results; with no recognition results the
        /// header is left untouched.
        /// </summary>
        private void CreateMultiValueField(RecognitionDocument recognitionDocument, Field field, List<RecognitionResult> allCellResults)
        {
            if (allCellResults.Count == 0)
                return;
            var headerResult = recognitionDocument.GetOrCreateFinalResult(field);
            headerResult.Reset();

            // Texts are de-duplicated in first-seen order and joined by a space plus a line break.
            // Example: texts 100, 200, 100 give "100 " followed by a new line and "200".
            var allTexts = allCellResults.Select(x => x.Text).Distinct().ToList();
            var text = string.Join(" " + Environment.NewLine, allTexts);

            // If any cell holds a ValueRow, the joined text is wrapped in a dummy ValueRow;
            // otherwise the plain string is stored.
            if (allCellResults.Select(x => x.InternalValue).Any(c => c.GetType() == typeof(ValueRow)))
            {
                headerResult.InternalValue = ValueRow.CreateDummy(text);
            }
            else
            {
                headerResult.InternalValue = text;
            }

            headerResult.Text = text;

            // The list is not empty here, so First always finds an element.
            var first = allCellResults.First();
            // The page is GetUniqueOrDefault over all cell pages, with the first result's page as
            // fallback. A region is built only for a positive page, by joining the first region
            // with every region on that page.
            headerResult.Page = allCellResults.Select(x => x.Page).GetUniqueOrDefault(first.Page);
            if (headerResult.Page > 0)
            {
                headerResult.Region = first.Region.ConnectRectangles(allCellResults.Where(x => x.Page == headerResult.Page).Select(x => x.Region));
            }

            // Validity state and source are each combined the same way, falling back to
            // TotallyUnknown and None.
            var validityState = allCellResults.Select(x => x.Validity.State).GetUniqueOrDefault(ValidityState.TotallyUnknown);
            var validitySource = allCellResults.Select(x => x.Validity.Source).GetUniqueOrDefault(ValiditySource.None);
            headerResult.Validity = new ValidityContainer(validityState, validitySource);

            headerResult.RecognitionSource = RecognitionSource.MultiValueCreated;
        }
    }
}

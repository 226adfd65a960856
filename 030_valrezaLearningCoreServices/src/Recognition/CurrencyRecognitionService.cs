/*
 * Fills currency fields from text already recognized on the document. It gathers candidate results
 * from several sources: the free-form "Currency" result, XML default-mapping results, final
 * results of amount fields, and amount cells of final tables. Each candidate is matched against
 * the value lists of the CurrencyUnit fields, and the most frequent matched text per value list is
 * written only into header fields and table cells that are still empty. CheckForDefaultCurrency
 * separately fills a blank CurrencyUnit result from a profile setting. Services are resolved from
 * Kernel.Instance on each call rather than held as state.
 */
namespace valreza.Learning.Core.Services.Recognition
{
    using valreza.AF.Common.IoC_Kernel;
    using valreza.AF.Common.Logging;
    using valreza.CaptureThis.Common;
    using valreza.CaptureThis.Common.Profiles;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Recognition.LineItems;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.IServices.Log;
    using valreza.Learning.Core.IServices.Recognition;
    using valreza.Learning.Core.IServices.ValueLists;
    using valreza.Learning.Core.ServiceBase;
    using valreza.Learning.Domain.Entities.CI;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.Entities.Recognition;
    using valreza.Learning.Domain.Entities.Recognition.LineItems;
    using valreza.Learning.Domain.Entities.Recognition.ValueLists;
    using valreza.Learning.Domain.ValueObjects.Addresses;
    using valreza.Learning.Domain.ValueObjects.Recognition;
    using valreza.Learning.Domain.ValueObjects.ValueLists;
    using Ninject;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class CurrencyRecognitionService : valreza.Learning.Core.ServiceBase.ServiceBase, ICurrencyRecognitionService
    {
        /// <summary>
        /// Used only by CheckForDefaultCurrency to log the exceptions it swallows.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CurrencyRecognitionService));

        /// <summary>
        /// Returns without changes when the container or profile is null, when neither the header
        /// nor any relevant table has a CurrencyUnit field, or when no non-empty candidate result
        /// exists.
        /// </summary>
        public void Recognize(RecognitionContainer container)
        {
            if (container == null || container.Profile == null)
                return;
            IProfileService profileService = Kernel.Instance.Get<IProfileService>();
            IValueListRecognitionService valueListRecognitionService = Kernel.Instance.Get<IValueListRecognitionService>();

            List<Field> relevantFields = profileService.GetRelevantFieldsForProfile(container.Profile);
            List<LineItemTable> relevantTables = profileService.GetRelevantTablesForProfile(container.Profile, false);
            // Header currency fields are picked by internal name, while table currency fields come
            // from each table's column with that internal name.
            List<Field> currencyFields = relevantFields.Where(c => c.InternalName == "CurrencyUnit").ToList();
            List<Field> currencyFieldsTable = GetCurrencyFieldsFromTables(relevantTables);
            if (!currencyFields.Any() && currencyFieldsTable.Count == 0)
                return;

            List<RecognitionResult> resultsToCheck = GetResultsToCheck(container, relevantFields, relevantTables);
            // Empty candidates are dropped here so they never reach value-list matching.
            resultsToCheck = resultsToCheck.Where(x => !x.IsEmpty).ToList();
            if (!resultsToCheck.Any())
                return;
            // Value lists of both header and table fields are loaded before any matching, because
            // GetResultsForValueLists queries all of them.
            LoadValueLists(valueListRecognitionService, currencyFields);
            LoadValueLists(valueListRecognitionService, currencyFieldsTable);
            // Header fields come first, then table fields, and Distinct drops fields that compare
            // equal.
            IList<Field> valueLists = GetValueLists(currencyFieldsTable, currencyFields);

            // Keys are value list Ids and values are all matched results for that list. If several
            // fields share a list, each candidate is matched once per field, so its matches are
            // appended once per field.
            Dictionary<int, List<RecognitionResult>> resultsForValueLists = GetResultsForValueLists(container, valueListRecognitionService, valueLists, resultsToCheck);
            foreach (var valueListMatches in resultsForValueLists)
            {
                // GetResultsForValueLists creates an entry for every list even without matches, so
                // empty entries are skipped here; this also guarantees ElementAt(0) below finds a
                // group.
                if (valueListMatches.Value.Count <= 0)
                    continue;

                // The distinct matched texts become the Alternatives of every table cell filled
                // for this value list.
                List<string> alternatives = valueListMatches.Value.Select(c => c.Text).Distinct().ToList();
                // Groups come out in order of first appearance and the sort is stable. For matches
                // "USD","EUR","EUR" the EUR group (2) wins; for "USD","EUR" with one each, USD
                // wins because it appeared first.
                var resultsGroups = from c in valueListMatches.Value
                                    group c by c.Text into g
                                    orderby g.Count() descending
                                    select g;
                List<Field> fields = currencyFields.Where(c => c.ValueListIds.Contains(valueListMatches.Key)).ToList();
                // The best result is the earliest candidate carrying the most frequent text.
                RecognitionResult bestResult = resultsGroups.ElementAt(0).ElementAt(0);
                //result fields
                foreach (Field field in fields)
                {
                    // Existing final results are never overwritten; only header fields without one
                    // are filled.
                    RecognitionResult recognitionResult = container.RecognitionDocument.GetFinalResult(field);
                    if (recognitionResult == null)
                    {
                        // The result is cloned so each field gets its own result with its own
                        // FieldName and FieldId.
                        RecognitionResult newlyCreatedResult = (RecognitionResult)bestResult.Clone();
                        newlyCreatedResult.FieldName = field.Name;
                        newlyCreatedResult.FieldId = field.Id;
                        container.RecognitionDocument.AddFinalResult(field, newlyCreatedResult);

                    }
                }
                //tablefields
                var tableFields = currencyFieldsTable.Where(c => c.ValueListIds.Contains(valueListMatches.Key)).ToList();
                // Table fields come from every relevant table, so each table is checked below for
                // whether it actually has that column.
                if (tableFields.Any())
                {
                    //update just tables fields with already found currency fields
                    foreach (LineItemTable lineItemTable in relevantTables)
                    {
                        LineItemDataTable lineItemDataTable = container.RecognitionDocument.GetFinalTable(lineItemTable.Id);
                        // Tables without final data or without rows are skipped; no rows are ever
                        // created here.
                        if (lineItemDataTable != null && lineItemDataTable.Count > 0)
                        {
                            foreach (Field tableField in tableFields)
                            {
                                if (lineItemTable.GetColumn(tableField.Id) == null)
                                    continue;
                                LineItemDataColumn lineItemDataColumn = lineItemDataTable.Columns[tableField.Name];
                                // The data column is added when the table definition has the field
                                // but the recognized data table lacks it, so the row cells can be
                                // written.
                                if (lineItemDataColumn == null)
                                    lineItemDataTable.Columns.Add(tableField.Name, tableField.InternalName, tableField.FieldTypes.Select(x => x.InternalName), tableField.Id);
                                foreach (LineItemDataRow lineItemDataRow in lineItemDataTable.Rows)
                                {
                                    RecognitionResult recognitionResult = bestResult;
                                    // Only missing cells or cells with null or empty text are
                                    // filled; cells with text keep their value.
                                    if (lineItemDataRow[tableField.Name] == null || string.IsNullOrEmpty(lineItemDataRow[tableField.Name].Text))
                                    {
                                        // The cell takes text, regions, validity and page from the
                                        // best result, and its recognition source from the data
                                        // table.
                                        lineItemDataRow.AddDataCell(tableField.Name, recognitionResult.Text, null, recognitionResult.ScaledRegion, recognitionResult.Region,
                                                                    recognitionResult.Validity, recognitionResult.Page, true, lineItemDataTable.RecognitionSource);
                                        lineItemDataRow[tableField.Name].Alternatives = alternatives;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each field and each of its value lists, matches every candidate's text against the
        /// list. Each matched row key is then recognized into a new result that keeps the
        /// candidate's OCR item, region, page and XPath.
        /// </summary>
        private static Dictionary<int, List<RecognitionResult>> GetResultsForValueLists(RecognitionContainer container, IValueListRecognitionService valueListRecognitionService,
                                                                                        IList<Field> fields, List<RecognitionResult> resultsToCheck)
        {
            Dictionary<int, List<RecognitionResult>> resultsForValueLists = new Dictionary<int, List<RecognitionResult>>();
            foreach (Field currencyFieldsTable in fields)
            {
                foreach (ValueList valueList in currencyFieldsTable.ValueLists)
                {
                    // The entry is created before matching, so lists with no hits still appear
                    // with an empty list.
                    if (!resultsForValueLists.ContainsKey(valueList.Id))
                    {
                        resultsForValueLists.Add(valueList.Id, new List<RecognitionResult>());
                    }

                    foreach (RecognitionResult result in resultsToCheck)
                    {
                        // Results without an OCR item are skipped unless they come from XML and
                        // carry their own text.
                        if (!result.IsXmlResult && result.LinkedOcrItem == null)
                            continue;

                        List<ValueListRowMatch> valueListRowMatches;
                        string matchText = String.Empty;
                        if (result.IsXmlResult)
                        {
                            matchText = result.Text;
                        }
                        if (!result.IsXmlResult && result.LinkedOcrItem != null)
                        {
                            matchText = result.LinkedOcrItem.Text;
                        }
                        if (valueListRecognitionService.TryMatchTextToColumnValues(currencyFieldsTable, matchText, valueList.Id, container.ClientId, out valueListRowMatches, true))
                        {
                            // Duplicate row matches are removed so one candidate does not add the
                            // same row twice.
                            foreach (ValueListRowMatch valueListRowMatch in valueListRowMatches.Distinct())
                            {
                                string recognizedValue;
                                ValueRow matchedValue;
                                // Turns the matched row key into the display value and the matched
                                // row, which become Text and InternalValue.
                                if (valueListRecognitionService.Recognize(currencyFieldsTable, valueListRowMatch.Key, valueList, out recognizedValue, container.ClientId, out matchedValue))
                                {
                                    RecognitionResult recognitionResult = currencyFieldsTable.CreateRecognitionResult();
                                    recognitionResult.LinkedOcrItem = result.LinkedOcrItem;
                                    recognitionResult.Text = recognizedValue;
                                    recognitionResult.InternalValue = matchedValue;
                                    recognitionResult.Region = result.Region;
                                    recognitionResult.Page = result.Page;
                                    // -1 marks a container without a client.
                                    recognitionResult.ClientId = container.Client != null ? container.Client.Id : -1;
                                    recognitionResult.XPath = result.XPath;
                                    resultsForValueLists[valueList.Id].Add(recognitionResult);
                                }
                            }
                        }
                    }
                }
            }
            return resultsForValueLists;
        }

        private static IList<Field> GetValueLists(List<Field> currencyFieldsTable, List<Field> currencyFields)
        {
            List<Field> valueLists = new List<Field>();
            valueLists.AddRange(currencyFields);
            valueLists.AddRange(currencyFieldsTable);
            valueLists = valueLists.Distinct().ToList();

            return valueLists;
        }

        /// <summary>
        /// Candidate order matters, because ties in Recognize go to the earliest candidate. The
        /// order is: free-form result, XML default-mapping results, header amount fields in field
        /// order, then table amount cells table by table and row by row.
        /// </summary>
        private static List<RecognitionResult> GetResultsToCheck(RecognitionContainer container, List<Field> fields, List<LineItemTable> tables)
        {
            var resultsToCheck = new List<RecognitionResult>();

            //when xmlrec the results are in the free form result
            if (container.RecognitionDocument.FreeFormResults != null)
            {
                var res = container.RecognitionDocument.FreeFormResults.GetResult("Currency");
                if (res != null)
                {
                    resultsToCheck.Add(res);
                }
            }
            //when xmlrec the results are in the xmldefaultmedatdata
            if (container.RecognitionDocument.XmlDefaultMappingData != null)
            {
                var freeFormResults = container.RecognitionDocument.XmlDefaultMappingData.GetAllRecognitionResultsByName("Currency");
                if (freeFormResults != null)
                {
                    resultsToCheck.AddRange(freeFormResults);
                }
            }


            // Header amount results are taken only when they have an OCR item; without one they
            // would be skipped in matching anyway unless they are XML results.
            var currencyFields = fields.Where(c => c.IsAmountType());
            foreach (var field in currencyFields)
            {
                RecognitionResult res = container.RecognitionDocument.GetFinalResult(field);
                if (res != null && res.LinkedOcrItem != null)
                {
                    resultsToCheck.Add(res);
                }
            }

            // search all results and candidates in the table column currency
            if (tables != null)
            {
                foreach (LineItemTable table in tables)
                {
                    var fieldsoftable = table.GetFields();
                    // Tables without amount-type columns are skipped without looking up their
                    // data.
                    var currencyFieldsoftable = fieldsoftable.Where(c => c.IsAmountType()).ToList();
                    if (currencyFieldsoftable.Count > 0)
                    {
                        LineItemDataTable lineItemDataTable = container.RecognitionDocument.GetFinalTable(table.Id);
                        if (lineItemDataTable == null)
                            continue;
                        foreach (LineItemDataRow row in lineItemDataTable.Rows)
                        {
                            foreach (var currencFieldinTable in currencyFieldsoftable)
                            {
                                LineItemDataCell tableCurrencyCell = row[currencFieldinTable.Name];
                                // Cell results are added without checking for an OCR item;
                                // GetResultsForValueLists filters those out later.
                                if (tableCurrencyCell != null && tableCurrencyCell.RecognitionResult != null)
                                {
                                    resultsToCheck.Add(tableCurrencyCell.RecognitionResult);
                                }
                            }
                        }
                    }
                }
            }
            return resultsToCheck;
        }

        /// <summary>
        /// Every value list of every given field is passed to the service; the same list may be
        /// loaded more than once when fields share it.
        /// </summary>
        private static void LoadValueLists(IValueListRecognitionService valueListRecognitionService, List<Field> currencyFieldsTable)
        {
            foreach (var field in currencyFieldsTable)
            {
                foreach (var valueList in field.ValueLists)
                {
                    valueListRecognitionService.LoadValueList((ValueList)valueList);
                }
            }
        }
        private static List<Field> GetCurrencyFieldsFromTables(List<LineItemTable> tables)
        {
            return GetFieldsFromTables(tables, "CurrencyUnit");
        }
        /// <summary>
        /// Returns at most one field per table, the column with the given internal name; a null or
        /// empty table list yields an empty list.
        /// </summary>
        private static List<Field> GetFieldsFromTables(List<LineItemTable> tables, string internalNameOfField)
        {
            List<Field> resultFields = new List<Field>();
            if (tables != null && tables.Count > 0)
            {
                foreach (LineItemTable table in tables)
                {
                    Field field = table.GetColumnByInternalName(internalNameOfField);
                    if (field != null)
                        resultFields.Add(field);
                }
            }
            return resultFields;
        }

        /// <summary>
        /// If the CurrencyUnit final result has blank text, looks up the company currency setting
        /// for the client, falling back to the global setting and then to "EUR". That key is
        /// searched in the field's first value list. Any exception, such as a CurrencyUnit field
        /// without value lists at First(), is logged and swallowed.
        /// </summary>
        public void CheckForDefaultCurrency(RecognitionContainer container)
        {
            try
            {
                IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
                IValueListService valueListService = Kernel.Instance.Get<IValueListService>();
                Field currencyField = fieldService.GetFieldByInternalName("CurrencyUnit");
                IDatabaseSearchCache databaseSearchCache = valueListService.CreateDatabaseSearchCache(currencyField.ValueListIds.First(), false);

                // GetOrCreate means the final result exists after this call even when nothing is
                // set on it.
                RecognitionResult result = container.RecognitionDocument.GetOrCreateFinalResult(currencyField);

                if (string.IsNullOrWhiteSpace(result.Text))
                {
                    string externalClientNumber = container.GetClientExternalNumber();
                    string currencySetting = ProfileCustomSettingConstants.ACCOUNTING_COMPANY_CURRENCY;
                    string companyCurrency = container.Profile.GetCustomSettingValueForClientOrGlobal<string>(currencySetting, "EUR", externalClientNumber);
                    if (!string.IsNullOrWhiteSpace(companyCurrency))
                    {
                        // When the key is not found in the value list, the result stays blank.
                        ValueRow entryByKey = databaseSearchCache.GetEntryByKey(companyCurrency, container.ClientId, null, false);
                        if (entryByKey != null)
                        {
                            // Reset clears the previous state so only the looked-up value, source
                            // and validity remain.
                            result.Reset();
                            result.Set(entryByKey.DisplayValue, entryByKey);
                            result.RecognitionSource = RecognitionSource.Profile;
                            // UnsafeByLookup marks the value as coming from a lookup rather than
                            // from the document.
                            result.Validity = ValidityContainer.UnsafeByLookup;
                            Kernel.Instance.Get<ILogService>().WriteLog(container, String.Format("Set {0} by {1} for {2}", entryByKey, currencySetting, externalClientNumber), "Debug", null);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }
    }
}

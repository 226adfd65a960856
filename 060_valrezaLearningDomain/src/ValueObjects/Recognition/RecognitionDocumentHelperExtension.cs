/*
 * Extension helpers over RecognitionDocument and RecognitionPage for two kinds of recognition
 * data. Possible results are candidates kept per page in Results dictionaries keyed by field id,
 * each holding a list. Final results live in the document-level Results dictionary keyed by field
 * name. Final lookups for a Field try the id first and fall back to the name, and the create and
 * reset helpers then address the entry under field.Name. Table helpers delegate to the document's
 * final or possible data tables and pick one by name, id or source.
 */
using valreza.AF.Common.Parser;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    public static class RecognitionDocumentHelperExtension
    {
        public static List<LineItemDataTable> GetPossibleTables(this RecognitionDocument doc)
        {
            return GetTables(doc, final: false);
        }      

        public static List<LineItemDataTable> GetFinalTables(this RecognitionDocument doc)
        {
            return GetTables(doc, final: true);
        }

        /// <summary>
        /// Chooses between the document's GetFinalDataTables and GetPossibleDataTables and returns
        /// that list.
        /// </summary>
        public static List<LineItemDataTable> GetTables(this RecognitionDocument doc, bool final)
        {
            var res = new List<LineItemDataTable>();
            if (final)
            {
                res = doc.GetFinalDataTables();
            }
            else
            {
                res = doc.GetPossibleDataTables();
            }
            return res;
        }

        /// <summary>
        /// Returns null when DataTables is null or empty. TableName is checked against every table
        /// before InternalName is tried, so a table matched only by InternalName is returned only
        /// if no table has that TableName.
        /// </summary>
        public static LineItemDataTable GetFinalTable(this RecognitionDocument doc, string tableName)
        {
            if (doc.DataTables == null || !doc.DataTables.Any()) return null;
            var result = doc.DataTables.FirstOrDefault(c => c.TableName == tableName);
            if(result == null)
                result = doc.DataTables.FirstOrDefault(c => c.InternalName == tableName);
            return result;
        }

        public static LineItemDataTable GetFinalTable(this RecognitionDocument doc, int tableId)
        {
            if (doc.DataTables == null) return null;
            return doc.DataTables.FirstOrDefault(c => c.TableId == tableId);
        }

        /// <summary>
        /// Searches the possible tables rather than the final ones, and both id and recognition
        /// source must match; with several matches the first in list order wins.
        /// </summary>
        public static LineItemDataTable GetPossibleTable(this RecognitionDocument doc, int tableId, RecognitionSource source)
        {
            var allTables = doc.GetPossibleDataTables();
            foreach (var item in allTables)
            {
                if (item.TableId == tableId && item.RecognitionSource == source)
                {
                    return item;
                }
            }
            return null;

        }

        /// <summary>
        /// Walks every candidate list on every page and keeps results whose FieldName or
        /// InternalNameOfField equals the argument; a result matching both is still added once.
        /// </summary>
        public static List<RecognitionResult> GetPossibleResults(this RecognitionDocument doc, string fieldName)
        {
            var results = new List<RecognitionResult>();
            foreach (RecognitionPage page in doc.Pages.Values)
            {
                foreach (List<RecognitionResult> recResults in page.Results.Values)
                {
                    foreach (RecognitionResult r in recResults)
                    {
                        if (r.FieldName == fieldName || r.InternalNameOfField == fieldName)
                        {
                            results.Add(r);
                        }
                    }
                }
            }
            return results;
        }
        public static List<RecognitionResult> GetPossibleResults(this RecognitionDocument doc, int fieldId)
        {
            if (fieldId <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(fieldId), fieldId, $"{nameof(fieldId)} must be greater than 0");
            }

            List<RecognitionResult> recognitionResults = new List<RecognitionResult>();

            // Null Pages, null pages and pages without Results are skipped, so the result is an
            // empty list rather than an exception. Example: field 7 with two candidates on page 1
            // and one on page 3 yields three results.
            if (doc.Pages != null)
            {
                foreach (RecognitionPage page in doc.Pages.Values)
                {
                    if (page != null && page.Results != null && page.Results.TryGetValue(fieldId, out List<RecognitionResult> results))
                    {
                        recognitionResults.AddRange(results);
                    }
                }
            }
            return recognitionResults;
        }

        /// <summary>
        /// Matching here uses field.Id only; the field name plays no part.
        /// </summary>
        public static List<RecognitionResult> GetPossibleResults(this RecognitionDocument doc, Field field)
        {
            if (doc == null) throw new ArgumentNullException("doc");
            if (field == null) throw new ArgumentNullException("field");
            // Es kann ja theoretisch auch auf fremden Seiten Fundstellen für das Feld geben, die hier dazugehören, also Resultate von mehreren Seiten zurückgeben
            return GetPossibleResults(doc, field.Id);
        }
        /// <summary>
        /// Collects free-form candidates in two tiers. Manual mapping results plus free-form
        /// results matching by name, internal name or id come first, and if there is any, only they
        /// are returned. Otherwise manual training results and the per-page candidates for field.Id
        /// are returned.
        /// </summary>
        public static List<RecognitionResult> GetPossibleFFResults(this RecognitionDocument doc, Field field)
        {
            if (doc == null) throw new ArgumentNullException("doc");
            if (field == null) throw new ArgumentNullException("field");

            List<RecognitionResult> specialOrig = new List<RecognitionResult>();
            // 1) Werte aus dem Manual Mapping
            specialOrig.AddRange(doc.XmlDefaultMappingData.GetAllRecognitionResultsByFieldId(field.Id));
            // 2) Werten der FreeFormRecognition aller Seiten (training)
            specialOrig.AddRange(doc.FreeFormResults.Fields.Values.Where(x => x.FieldName == field.Name || x.InternalNameOfField == field.InternalName || x.FieldId == field.Id));
            if (specialOrig.Any()) return specialOrig;

            // 3) Daten aus dem Manual Training.
            specialOrig.AddRange(doc.XmlTrainingData.GetAllRecognitionResultsByFieldId(field.Id));
            // 4) Werte aus den Page.Results aller Seiten

            specialOrig.AddRange(doc.Pages.Values.SelectMany(recognitionPage =>
             { return recognitionPage.Results.TryGetValue(field.Id, out var list) ? list : new List<RecognitionResult>(); }));
            return specialOrig;
        }




        /// <summary>
        /// Targets the page given by result.Page, falling back to page 1 through GetOrCreatePage.
        /// The Results dictionary and the per-field list are created on demand, and nothing checks
        /// for duplicates, so adding the same result twice stores it twice. Returns false only when
        /// no page is obtained.
        /// </summary>
        public static bool AddPossibleResult(this RecognitionDocument doc, RecognitionResult result)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }
            RecognitionPage page = doc.GetPage(result.Page) ?? doc.GetOrCreatePage(1);
            if (page != null)
            {
                if (page.Results == null)
                {
                    page.Results = new Dictionary<int, List<RecognitionResult>>();
                }
                if (!page.Results.TryGetValue(result.FieldId, out List<RecognitionResult> values))
                {
                    values = new List<RecognitionResult>();
                    page.Results.Add(result.FieldId, values);
                }
                values.Add(result);
                return true;
            }
            return false;
        }

        // Results

        public static List<RecognitionResult> GetResults(this RecognitionDocument doc, Field field, bool final)
        {
            if (field == null)
            {
                throw new ArgumentNullException(nameof(field));
            }
            // In final mode the list holds at most one element; otherwise it holds every possible
            // result for field.Id across all pages.
            List<RecognitionResult> results;
            if (final)
            {
                results = new List<RecognitionResult>();
                RecognitionResult r = doc.GetFinalResult(field);
                if (r != null) results.Add(r);
            }
            else
            {
                results = doc.GetPossibleResults(field);
            }
            return results;
        }

        /// <summary>
        /// Direct key lookup in doc.Results, whose keys are field names; null when the dictionary
        /// is null or the key is absent.
        /// </summary>
        [Obsolete("use RecognitionResult GetResult(Field field) -> Nur für FF-Werte benutzen")]
        public static RecognitionResult GetFinalResult(this RecognitionDocument doc, string fieldName)
        {
            if (doc.Results == null) return null;
            if (!doc.Results.ContainsKey(fieldName)) return null;
            return doc.Results[fieldName];
        }

        /// <summary>
        /// Orders the matching final results by Exported ascending and takes the first, so of two
        /// matches the one with the lower Exported value wins; null when none match.
        /// </summary>
        public static RecognitionResult GetFinalResult(this RecognitionDocument doc, int fieldId)
        {
            if (doc.Results == null) return null;
            var ordered = doc.Results.Values.Where(x => x.FieldId == fieldId).OrderBy(x => x.Exported);
            var r = ordered.FirstOrDefault();
            return r;
        }

        public static RecognitionResult GetFinalResult(this RecognitionDocument doc, Field field)
        {
            if (field == null) throw new ArgumentNullException(nameof(field));
            // Without a Results dictionary neither the id nor the name lookup is tried.
            if (doc.Results == null) return null;
            int id = field.Id;
            RecognitionResult result = doc.GetFinalResult(id);
            
            if (result == null)
            {
                // primär am Namen suchen und dann die Id zu setzen (vorher fails möglich wg. FF und FF)
                string name = field.Name;
                result = doc.GetFinalResult(name);
                if (result != null)
                {
                    System.Diagnostics.Debug.WriteLine("Result for FieldId {0} only per Name {1} in RecDocument to find!", id, name);
                    // The stored result is changed in place, so later id lookups for this field
                    // find it without the name fallback.
                    result.FieldId = id;
                }
            }            
            return result;
        }

        /// <summary>
        /// Selects like GetFinalResultByInternalName, then converts InternalValue to T with
        /// GenericParser. With no match the default of T comes back, for example 0 for int or null
        /// for string.
        /// </summary>
        public static T GetFinalValueByInternalName<T>(this RecognitionDocument doc, string internalNameOfField)
        {
            var resulstOfField = doc.Results.Values.Where(x => x.InternalNameOfField == internalNameOfField).OrderBy(x => x.Exported);
            var finalResult = resulstOfField.FirstOrDefault();            
            if (finalResult == null) return default(T);
            var finalValue = GenericParser.InternalValueParser<T>(finalResult.InternalValue);            
            return finalValue;
        }

        public static RecognitionResult GetFinalResultByInternalName(this RecognitionDocument doc, string internalNameOfField)
        {
            var resulstOfField = doc.Results.Values.Where(x => x.InternalNameOfField == internalNameOfField).OrderBy(x => x.Exported);
            var result = resulstOfField.FirstOrDefault();
            return result;
           
        }

        /// <summary>
        /// The argument is first matched against internal names; only if that fails is it used as a
        /// key into doc.Results, that is, as a field name.
        /// </summary>
        public static RecognitionResult GetFinalResultByInternalNameOrFieldName(this RecognitionDocument doc, string internalNameOfField)
        {
            RecognitionResult res = doc.GetFinalResultByInternalName(internalNameOfField);
            if (res == null && doc.Results.ContainsKey(internalNameOfField))
            {
                res = doc.Results[internalNameOfField];
            }
            return res;
        }

        /// <summary>
        /// Ensures a final result stored under field.Name. A missing one is created from the field
        /// and added under its name. An existing one, possibly found by id under another key, gets
        /// FieldName set to field.Name and is stored under that key too. The returned value is read
        /// back from the dictionary by field.Name.
        /// </summary>
        public static RecognitionResult GetOrCreateFinalResult(this RecognitionDocument doc, Field field)
        {
            if (doc == null) throw new ArgumentNullException("doc");
            if (field == null) throw new ArgumentNullException("field");
            RecognitionResult result = doc.GetFinalResult(field);
            if (result == null)
            {
                RecognitionResult newResult = field.CreateRecognitionResult();
                doc.Results.Add(field.Name, newResult);
            }
            else
            {
                // Name update                
                if (result.FieldName != field.Name)
                {
                    result.FieldName = field.Name;
                }
                doc.Results[field.Name] = result;
            }
            result = doc.Results[field.Name];
            System.Diagnostics.Debug.Assert(result != null, "Es muss immer ein RecognitionResult zurückgegeben werden");
            return result;
        }

        [Obsolete("use ResetFinalResult")]
        public static void ResetResult(this RecognitionDocument doc, Field field)
        {
            doc.ResetFinalResult(field);
        }

        /// <summary>
        /// Clears the stored data of the field's final result but keeps its position; does nothing
        /// when the field has none.
        /// </summary>
        public static void ResetFinalResult(this RecognitionDocument doc, Field field)
        {
            if (field == null) throw new ArgumentNullException("field");
            var oldResult = doc.GetFinalResult(field);
            if (oldResult != null)
            {
                // Reads the entry by field.Name, not by the id the lookup may have used.
                var result = doc.Results[field.Name];
                result.ClearData(removePosition: false);
            }
        }

        /// <summary>
        /// Returns the page's first candidate for field.Id, creating the list and a new result
        /// carrying the field's id, name and internal name when there is none. With
        /// resetPreviousResults the old candidates are discarded first, leaving exactly one result
        /// for the field. page.Results must not be null.
        /// </summary>
        public static RecognitionResult GetOrCreateResult(this RecognitionPage page, Field field, bool resetPreviousResults = false)
        {
            if (page == null) throw new ArgumentNullException("page");
            if (field == null) throw new ArgumentNullException("field");
            if (!page.Results.ContainsKey(field.Id))
            {
                page.Results[field.Id] = new List<RecognitionResult>();
            }
            List<RecognitionResult> valueSelector = page.Results[field.Id];
            if (resetPreviousResults)
            {
                valueSelector.Clear();
            }
            RecognitionResult recResult = valueSelector.FirstOrDefault();
            if (recResult == null)
            {
                recResult = new RecognitionResult();
                recResult.FieldId = field.Id;
                recResult.FieldName = field.Name;
                recResult.InternalFieldName = field.InternalName;
                valueSelector.Add(recResult);
            }
            return recResult;
        }
    }
}

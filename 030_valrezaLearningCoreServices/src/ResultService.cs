/*
 * Reads and writes the recognition result tables for documents identified by an archive id: page
 * results, per-field results (the statistic rows) and final results, plus learning-tool doctype
 * records and sender freeform proposals. Almost every public method follows one pattern. It opens
 * its own unit of work, resolves IResultRepository on it through RepositoryFactory, makes one or a
 * few repository calls and commits. On any exception it logs through the static _log and rethrows,
 * so Commit is not reached. The real rules sit in the larger methods. The two SetCompletionValues
 * overloads write completion values into both result tables. InsertStatisticTableData rebuilds a
 * document's page and field rows. InsertScriptStatisticTableData and InsertFinalStatisticTableData
 * filter results before writing, and the latter merges with stored rows through
 * InsertOrUpdateRecResult. SetDoctype and ResetDoctype chain two separate units of work, one to
 * read or create the doctype record and one to save it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureIntelligence.Services;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// The only field is the static logger; every method gets its data from the unit of work it
    /// opens and disposes itself, so no per-instance state carries over between calls.
    /// </summary>
    public class ResultService : valreza.Learning.Core.ServiceBase.ServiceBase, IResultService
    {
        #region Methods

        /// <summary>
        /// Deletes the field results linked to one learning field within the given field table
        /// type, in a single committed unit of work. A learningFieldId of zero or below is rejected
        /// with an ArgumentNullException before any database work starts.
        /// </summary>
        public void DeleteFieldResultsForLearningField(int learningFieldId, FieldtableType tableType)
        {
            if (learningFieldId <= 0)
                throw new ArgumentNullException("learningFieldId");

            try
            {
                // CreateUnitOfWork is called here without a UnitOfWorkType, unlike the completion
                // and statistic writers further down, which ask explicitly for
                // UnitOfWorkType.Write.
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.DeleteFieldResultsForLearningField(learningFieldId, tableType);
                    // Commit runs only after the delete returned normally; if the repository
                    // throws, the using block still disposes the unit of work, but no commit has
                    // happened.
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                // Logged here and rethrown with a bare throw, so the caller receives the original
                // exception with its stack trace; the same catch shape is repeated in nearly every
                // method below.
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Returns the fingerprint ids the repository holds for one archive id and table type.
        /// archiveId is not validated here, so null or empty values go straight to the repository.
        /// </summary>
        public List<int> GetFingerprintIDs(string archiveId, FieldtableType tableType)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var fingerprintIds = resultRepository.GetFingerprintIDs(archiveId, tableType);
                    // Commit is also called after reads, closing the unit of work the same way as
                    // the writers; the list has already been fetched at this point.
                    uow.Commit();
                    return fingerprintIds;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Deletes every field result row tied to one field id; ids of zero or below are rejected
        /// before opening the unit of work.
        /// </summary>
        public void DeleteFieldResultsForField(int fieldId)
        {
            if (fieldId <= 0)
                throw new ArgumentNullException("fieldId");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.DeleteFieldResultsForField(fieldId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Only fieldId is validated; archiveId is passed through unchecked.
        /// InsertStatisticTableData calls the repository method of the same name directly inside
        /// its own unit of work rather than going through this wrapper.
        /// </summary>
        public void DeleteFieldResultsForFileAndFieldId(string archiveId, int fieldId)
        {
            if (fieldId <= 0)
                throw new ArgumentNullException("fieldId");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.DeleteFieldResultsForFileAndFieldId(archiveId, fieldId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Clears the field reference on final results for one field id in a single committed call;
        /// ids of zero or below are rejected first.
        /// </summary>
        public void SetFinalResultFieldNull(int fieldId)
        {
            if (fieldId <= 0)
                throw new ArgumentNullException("fieldId");
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.SetFinalResultFieldNull(fieldId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Writes completion values, keyed by field name, for one archive into both the field
        /// result table and the final result table. When no final result row exists yet, a new one
        /// is inserted, built from the completion value. Everything runs in one write unit of work
        /// that is committed after the loop. Each CompletionValue object is changed in place:
        /// FieldName is overwritten with its dictionary key, and a null Validity is replaced by
        /// ValidityContainer.Default, so the caller's dictionary entries show these changes
        /// afterwards.
        /// </summary>
        public void SetCompletionValues(string archiveId, Dictionary<string, CompletionValue> values, int profileId, int clientId, bool safeByCompletion = false)
        {
            if (string.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException("archiveId");
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Write))
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var fieldService = ServiceFactory.Get<IFieldService>(uow);
                    foreach (var field in values)
                    {
                        var fieldName = field.Key;
                        var completionValue = field.Value;
                        // The dictionary key always wins over any FieldName already on the value,
                        // because the lookups, the existence check and a newly inserted row all
                        // use this name.
                        completionValue.FieldName = fieldName;
                        // Per-entry copy of the caller's flag; it is used only when an existing
                        // final result is updated, while the field result update further down
                        // passes the literal true.
                        var setSafeByCompletion = safeByCompletion;
                        var val = completionValue.DataSource;
                        if (completionValue.Validity == null)
                        {
                            completionValue.Validity = ValidityContainer.Default;
                        }

                        // One stopwatch times each repository call in turn and is reset after
                        // every debug log line so the next timing starts from zero.
                        var sw = new Stopwatch();
                        // Doctype fields are looked up by id, taken from InternalValue cast to
                        // int; all other fields are looked up by internal name. If either lookup
                        // returns null, GetField by the plain name is tried as a fallback.
                        var fieldByInternalName = completionValue.IsDoctypeField
                                ? fieldService.GetDoctypeField((int)completionValue.InternalValue)
                                : fieldService.GetFieldByInternalName(completionValue.FieldName);
                        if (fieldByInternalName == null)
                        {
                            fieldByInternalName = fieldService.GetField(completionValue.FieldName);
                        }
                        var field1 = fieldByInternalName;
                        // If no field was found by any lookup, the field result update is skipped,
                        // but the final result step below still runs with a field id of -1.
                        if (field1 != null)
                        {
                            sw.Start();
                            // The fourth argument is the literal true, regardless of the caller's
                            // safeByCompletion.
                            var updated = resultRepository.SetCompletionValuesForResult(archiveId,
                                field1.Id, completionValue, true);
                            sw.Stop();
                            _log.Debug("SetCompletionValuesForResult " + sw.ElapsedMilliseconds);
                            // A false return means no row matched archive and field; this is only
                            // logged as a warning and does not stop the loop.
                            if (!updated)
                            {
                                _log.WarnFormat("Es wurde kein Datensatz für {0} auf {1} aktualisiert!", field1.Name, archiveId);
                            }
                            sw.Reset();
                        }
                        // -1 stands for an unknown field in the existence check, which searches
                        // final results by archive id, field name and this id together.
                        var fieldId = field1?.Id ?? -1;
                        var resultFinal = resultRepository.HasAnRecognitionResultInDatabase(archiveId, fieldName, fieldId);
                        // No final result yet: a new row is built purely from the completion
                        // value. It gets page 1, a null Text and ValidAfterMerge false, so it
                        // records the completion without any recognized text.
                        if (!resultFinal)
                        {
                            sw.Stop();
                            _log.Debug("FinalResultSet " + sw.ElapsedMilliseconds);
                            sw.Reset();
                            var result = new RecognitionResult();
                            result.ArchiveId = archiveId;
                            result.CompletionText = completionValue.Text;
                            result.CompletionInternalValue = completionValue.InternalValue;
                            result.FieldId = field1?.Id ?? -1;
                            result.FieldName = fieldName;
                            result.Page = 1;
                            result.ProfileId = profileId;
                            // RecognitionDate is taken from the local clock through DateTime.Now.
                            result.RecognitionDate = DateTime.Now;
                            // The row's RecognitionSource comes from the completion value's
                            // DataSource, so the stored source names where the completion came
                            // from.
                            result.RecognitionSource = completionValue.DataSource;
                            result.Text = null;
                            result.ClientId = clientId;
                            result.ValidAfterMerge = false;
                            result.Validity = completionValue.Validity;
                            sw.Start();
                            resultRepository.InsertFinalResult(result);
                            sw.Stop();
                            _log.Debug("InsertFieldResultFinal " + sw.ElapsedMilliseconds);
                            sw.Reset();
                        }
                        else
                        {
                            sw.Stop();
                            _log.Debug("FinalResultSet " + sw.ElapsedMilliseconds);
                            sw.Reset();
                            sw.Start();
                            var updated = false;
                            // An existing final row can only be updated for a found field with a
                            // positive id.
                            if (field1 != null && field1.Id > 0)
                            {
                                // setSafeByCompletion carries the caller's safeByCompletion.
                                updated = resultRepository.SetCompletionValuesForRecognitionResult(archiveId,
                                    field1.Id, completionValue, setSafeByCompletion);
                            }
                            else
                            {
                                // This throw is caught by the catch below, logged and rethrown, so
                                // Commit is never reached and none of the dictionary entries
                                // handled earlier in the same call is committed either.
                                throw new Exception("Feld für Ergebnis existiert nicht");
                            }
                            // As above, a false update result only produces a warning naming the
                            // field and the archive.
                            if (!updated)
                            {
                                _log.WarnFormat("Es wurde kein Datensatz für {0} auf {1} aktualisiert!", field1.Name, archiveId);
                            }
                            sw.Stop();
                            _log.Debug("SetCompletionValuesForFinalResult " + sw.ElapsedMilliseconds);
                            sw.Reset();
                        }
                    }

                    // Reached only after every dictionary entry has been processed without an
                    // exception; an empty dictionary simply commits with no writes.
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Marks the doc, field and final results of many archives as completed in one write unit
        /// of work. A null list is rejected; an empty list is passed to the repository unchanged.
        /// </summary>
        public void SetCompleted(List<string> archiveIds)
        {
            if (archiveIds == null)
                throw new ArgumentNullException("archiveIds");

            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Write))
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    // The three repository calls run in this order and share one unit of work,
                    // which is committed once after all three.
                    resultRepository.SetRecognitionDocResultsCompleted(archiveIds);
                    resultRepository.SetRecognitionFieldResultsCompleted(archiveIds);
                    resultRepository.SetRecognitionResultsCompleted(archiveIds);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Single-archive form of the call above: same three tables, same order, one write unit of
        /// work; null or empty ids are rejected.
        /// </summary>
        public void SetCompleted(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException("archiveId");

            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Write))
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.SetRecognitionDocResultCompleted(archiveId);
                    resultRepository.SetRecognitionFieldResultCompleted(archiveId);
                    resultRepository.SetRecognitionResultCompleted(archiveId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// This overload never inserts. It updates the field result only when the key resolves to a
        /// field, and always updates the final result by key name. Before writing, it converts
        /// text-only values into the field's internal format. The caller's CompletionValue objects
        /// may be changed in place by that conversion.
        /// </summary>
        public void SetCompletionValues(string archiveId, Dictionary<string, CompletionValue> values, bool setSafeByCompletion = false)
        {
            if (string.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException("archiveId");

            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Write))
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);


                    var fieldService = ServiceFactory.Get<IFieldService>(uow);
                    // The format parser is resolved once per call from the global Ninject kernel,
                    // not from the unit of work.
                    var parser = IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();

                    foreach (var keyValuePair in values)
                    {
                        // Lookup by internal name first, then by plain name, the same fallback
                        // order as the other overload uses for non-doctype fields.
                        var field = fieldService.GetFieldByInternalName(keyValuePair.Key);
                        if (field == null)
                            field = fieldService.GetField(keyValuePair.Key);
                        var completionValue = keyValuePair.Value;
                        //Es kann sonst sein das bspw. ein Datum, welches downloaded (und aus der Datenbank geholt ) wird, als Text hat aber kein internes Format
                        if (field != null)
                        {
                            // Parsing runs only when a field is known, Text is non-empty and
                            // InternalValue is null. A value that already has an InternalValue, or
                            // has no text, is stored exactly as given.
                            if (!string.IsNullOrEmpty(completionValue.Text) && completionValue.InternalValue == null)
                            {
                                ParseResult parseResult = parser.Parse(field, completionValue.Text);

                                // On a match both InternalValue and Text are replaced, so the
                                // stored text is the parser's normalised form rather than the
                                // caller's input. On no match the value is stored unparsed, and
                                // only a warning carrying the parser message is logged.
                                if (parseResult.Matched)
                                {
                                    completionValue.InternalValue = parseResult.ParsedValue;
                                    completionValue.Text = parseResult.ParsedText;
                                }
                                else
                                {
                                    _log.WarnFormat("Der Wert {1} für das Feld {0} konnte nicht in das interne Format konvertiert werden! ERR: {2}", field.Name, completionValue.Text, parseResult.Message);
                                }
                            }
                        }


                        // Keys that resolve to no field skip the field result table entirely.
                        if (field != null)
                            resultRepository.SetCompletionValuesForResult(archiveId, field.Id, completionValue, setSafeByCompletion);

                        // The final result is addressed by the dictionary key rather than a field
                        // id, so it is written even when no field was found for the key.
                        resultRepository.SetCompletionValuesForFinalResult(archiveId, keyValuePair.Key, completionValue, setSafeByCompletion);
                    }
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Rebuilds a document's statistic rows after a recognition run. It deletes old field
        /// results, inserts or updates each page result, then inserts every kept field result of
        /// each page. Everything shares one unit of work, committed at the end. An empty page list
        /// does nothing, not even the deletes.
        /// </summary>
        public void InsertStatisticTableData(List<RecognitionPage> pages, bool fromLearningTool, RecognitionDocument document)
        {
            // A single page with null Results rejects the whole call, so the Results null check
            // inside the page loop always passes.
            if (pages == null || pages.Any(v => v.Results == null))
                throw new ArgumentNullException("pages");

            try
            {
                if (pages.Count > 0)
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Read))
                    {
                        var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);

                        // The deletes and the lookup of existing page rows use the archive id of
                        // the first page only.
                        var archiveId = pages.First().ArchiveId;
                        // A normal run clears all field results of the archive; a run from the
                        // learning tool calls DeleteFieldResultsForSupplier instead.
                        if (!fromLearningTool)
                        {
                            resultRepository.DeleteFieldResults(archiveId);
                        }
                        else
                        {
                            resultRepository.DeleteFieldResultsForSupplier(archiveId);
                        }

                        var fieldService = ServiceFactory.Get<IFieldService>(uow);

                        // Whichever delete ran above, field results for every doctype field are
                        // also deleted, one repository call per doctype field.
                        var doctypeFields = fieldService.GetDoctypeFields();
                        foreach (var fld in doctypeFields)
                        {
                            resultRepository.DeleteFieldResultsForFileAndFieldId(archiveId, fld.Id);
                        }

                        foreach (var page in pages)
                        {
                            // A page not stored yet is inserted. An existing page is updated
                            // instead, after copying its stored CompletedDmsFingerprintId onto the
                            // incoming page when that stored value is positive, so the update
                            // keeps it.
                            if (!resultRepository.PageResultExists(page))
                            {
                                resultRepository.InsertPageResult(page);
                            }
                            else
                            {
                                var existingRecognitionPage = resultRepository.GetPageResult(archiveId, page.Page);
                                if (existingRecognitionPage.CompletedDmsFingerprintId > 0)
                                {
                                    page.CompletedDmsFingerprintId = existingRecognitionPage.CompletedDmsFingerprintId;
                                }
                                resultRepository.UpdatePageResult(page, fromLearningTool);
                            }

                            if (page.Results != null)
                            {
                                // Each entry pairs a key with a list of recognitions; the key is
                                // also used to fetch the document's final result for script
                                // recognitions.
                                foreach (var result in page.Results)
                                {
                                    foreach (var rec in result.Value)
                                    {
                                        // Recognitions whose format check failed are never stored.
                                        if (rec.RecognitionType == RecognitionType.FormatFailed)
                                        {
                                            continue;
                                        }

                                        // Script recognitions are kept only when they agree with
                                        // the document's final result for the same key.
                                        // InternalValue is compared when the final result has one,
                                        // Text otherwise. Example: a script recognition of 12.50
                                        // is dropped when the final result holds 13.00. Any script
                                        // recognition is dropped when the document has no final
                                        // result for that key.
                                        if (rec.RecognitionSource == RecognitionSource.Script)
                                        {
                                            var velozeCalculatedResult = document.GetFinalResult(result.Key);
                                            if (velozeCalculatedResult != null)
                                            {
                                                if (velozeCalculatedResult.InternalValue != null)
                                                {
                                                    // Equals is called on the final result's value, so
                                                    // for boxed numbers the runtime type must match as
                                                    // well as the number.
                                                    if (!velozeCalculatedResult.InternalValue.Equals(rec.InternalValue))
                                                    {
                                                        continue;
                                                    }
                                                }
                                                else
                                                {
                                                    if (velozeCalculatedResult.Text != rec.Text)
                                                    {
                                                        continue;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                continue;
                                            }
                                        }

                                        // The stored page is forced to the containing page. A page
                                        // of zero or below, or one different from page.Page, is
                                        // overwritten after a one-time debugger break when a
                                        // debugger is attached. Example: a recognition marked page
                                        // 0 found on page 3 is inserted with page 3.
                                        if (rec.Page <= 0)
                                        {
                                            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Fehler Seite wurde in der Erkennung nicht gesetzt!");
                                            rec.Page = page.Page;
                                        }
                                        else if (rec.Page != page.Page)
                                        {
                                            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Fehler Seite wurde in der Erkennung falsch gesetzt!");
                                            rec.Page = page.Page;
                                        }

                                        resultRepository.InsertFieldResult(rec);
                                    }
                                }
                            }
                        }
                        uow.Commit();
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Copies script-derived results into the field result table. A result is kept only if it
        /// has a positive FieldId, belongs to a doctype field or has a linked keyword item, has its
        /// field id listed in profileFieldIds, and has a linked OCR item. A kept result is
        /// inserted, or updated when a script field result already exists for that archive and
        /// field.
        /// </summary>
        public void InsertScriptStatisticTableData(List<RecognitionResult> finalResults, string archiveId, List<int> profileFieldIds)
        {
            if (finalResults == null)
                throw new ArgumentNullException("results");
            if (string.IsNullOrEmpty(nameof(archiveId)))
                throw new ArgumentNullException(nameof(archiveId));
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Write))
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var fieldService = ServiceFactory.Get<IFieldService>(uow);
                    foreach (var result in finalResults)
                    {
                        // Ids below 1 are skipped before any field lookup.
                        if (result.FieldId < 1)
                        {
                            continue;
                        }

                        // The field is loaded before the profile check, so every positive-id
                        // result costs one lookup even if it is filtered out afterwards.
                        var field = fieldService.GetField(result.FieldId);
                        if (!(result.LinkedKeywordItem != null || field.IsDoctypeField))
                        {
                            continue;
                        }

                        // profileFieldIds is dereferenced here for every result that gets this
                        // far, so only fields of the given profile are written.
                        if (!profileFieldIds.Contains(result.FieldId))
                        {
                            continue;
                        }

                        // Results without a linked OCR item fall through the loop without any
                        // write.
                        if (result.LinkedOcrItem != null)
                        {
                            // Keyword text and region are copied from the linked keyword item onto
                            // the result object itself.
                            if (result.LinkedKeywordItem != null)
                            {
                                result.Keyword = result.LinkedKeywordItem.ModifiedText;
                                result.KeywordRegion = result.LinkedKeywordItem.Region;
                            }

                            //Es gibt Sonderfall, wenn es sich um Amount Felder handelt.
                            if (field.IsAmountType() &&
                                result.Validity == ValidityContainer.WrongByCalculation)
                            {
                                // Amount fields marked WrongByCalculation are not written; the
                                // keyword copy above has already been applied to the caller's
                                // object by then.
                                continue;
                            }

                            // This warning is logged only when the DebugTools machine check is
                            // true, and the result is still written.
                            if (result.OcrSource == OcrType.Unknown && DebugTools.IsValrezaPC())
                            {
                                _log.Warn("OcrSource wurde nicht gesetzt!");
                            }

                            // Region is taken from the linked OCR item, and OriginalText receives
                            // the current Text before the write.
                            result.Region = result.LinkedOcrItem.Region;
                            result.OriginalText = result.Text;
                            // A non-script source only produces a warning; the result is still
                            // written.
                            if (result.RecognitionSource != RecognitionSource.Script)
                                _log.Warn("RecognitionSource ist nicht Skript!");


                            // At most one script field result per archive and field id is kept
                            // here: an existing row is updated instead of a second one being
                            // inserted.
                            if (!resultRepository.FieldResultScriptExists(result.ArchiveId, result.FieldId))
                            {
                                _log.Debug("InsertStatisticTableData (Script) " + result.ArchiveId + " " + result.LearningFieldId);
                                resultRepository.InsertFieldResult(result);
                            }
                            else
                            {
                                resultRepository.UpdateFieldResultScript(result);
                            }
                        }
                    }
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Stores a run's final results through InsertOrUpdateRecResult in one write unit of work.
        /// The result list is written first, then the main doctype result a second time, then every
        /// missing result. missingResults is iterated without a null check. profileFieldIds is read
        /// whenever a result lacks a field id and has a non-blank name.
        /// </summary>
        public void InsertFinalStatisticTableData(List<RecognitionResult> results, string archiveId, List<RecognitionResult> missingResults,
            List<int> profileFieldIds, bool inTrainingMode)
        {
            if (results == null)
                throw new ArgumentNullException(nameof(results));
            if (string.IsNullOrEmpty(nameof(archiveId)))
                throw new ArgumentNullException(nameof(archiveId));
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Write))
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var fieldService = ServiceFactory.Get<IFieldService>(uow);

                    foreach (var result in results)
                    {
                        var shouldSave = true;
                        // A result without a field id is saved only in two cases. If its name
                        // resolves to a profile field, FieldId is filled in from that field. If it
                        // is named SupplierRefId outside training mode, it is kept with FieldId
                        // -1. Example: SupplierRefId with no profile field in training mode stays
                        // unsaved and is logged as ignored.
                        if (result.FieldId <= 0)
                        {
                            shouldSave = false;
                            if (!string.IsNullOrWhiteSpace(result.FieldName))
                            {
                                var field2 = fieldService.GetField(result.FieldName);
                                if (field2 != null && profileFieldIds.Contains(field2.Id))
                                {
                                    result.FieldId = field2.Id;
                                    shouldSave = true;
                                }
                                else if (result.FieldName.Equals("SupplierRefId") && !inTrainingMode)
                                {
                                    result.FieldId = -1;
                                    shouldSave = true;
                                }
                            }
                        }

                        // For known fields, ExternalClientNumber and DebitorNumber are always
                        // kept. Any other internal name for which IgnoreInStatistic is true is
                        // dropped. The training and amount flags are copied onto the result either
                        // way.
                        if (result.FieldId > 0)
                        {
                            var field = fieldService.GetField(result.FieldId);
                            if (field.InternalName == "ExternalClientNumber" ||
                                field.InternalName == "DebitorNumber")
                            {
                            }
                            else if (field.InternalName.IgnoreInStatistic())
                            {
                                shouldSave = false;
                            }
                            result.IsTrainingField = field.IsTrainingField();
                            result.IsAmountField = field.IsAmountType();
                        }

                        if (!shouldSave)
                        {
                            _log.DebugFormat("Ignore {0} for Statistic!", result.FieldName);
                            continue;
                        }

                        // The OcrSource and RecognitionSource checks only warn; a
                        // RecognitionSource of -1 counts as unset, and the result is still
                        // written.
                        if (result.OcrSource == OcrType.Unknown)
                        {
                            _log.Warn("OcrSource wurde nicht gesetzt!");
                        }

                        if ((int)result.RecognitionSource == -1)
                        {
                            _log.Warn("RecognitionSource wurde nicht gesetzt!");
                        }

                        InsertOrUpdateRecResult(result, resultRepository, inTrainingMode);
                    }

                    // After the loop, the first doctype result whose source is one of these kinds
                    // is written again. If the loop already stored it, this second call takes the
                    // update path of InsertOrUpdateRecResult and merges with that row.
                    var mainRes = results.FirstOrDefault(c =>
                        (c.RecognitionSource == RecognitionSource.LearningToolDoctype ||
                        c.RecognitionSource == RecognitionSource.LearningToolDoctypeClassification ||
                        c.RecognitionSource == RecognitionSource.None ||
                        c.RecognitionSource == RecognitionSource.NeuralNet ||
                        c.RecognitionSource == RecognitionSource.Repository ||
                        c.RecognitionSource == RecognitionSource.Service ||
                        c.RecognitionSource == RecognitionSource.Validator ||
                        c.RecognitionSource == RecognitionSource.PrototypeMatching) && c.IsDoctypeResult);
                    if (mainRes != null)
                    {
                        InsertOrUpdateRecResult(mainRes, resultRepository, inTrainingMode);
                    }

                    // Missing results are stamped with OcrType.Learning and
                    // RecognitionSource.Missing on the caller's objects and skip all the field
                    // checks above.
                    foreach (var missingRes in missingResults)
                    {
                        missingRes.OcrSource = OcrType.Learning;
                        missingRes.RecognitionSource = RecognitionSource.Missing;
                        InsertOrUpdateRecResult(missingRes, resultRepository, inTrainingMode);
                    }
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Reads one final result by archive id, field name and field id in a write unit of work.
        /// There is no try/catch here, so exceptions propagate without being logged.
        /// </summary>
        public RecognitionResult GetRecognitionResult(string archiveId, string fieldName, int fieldId)
        {
            using (var uow = CreateUnitOfWork(UnitOfWorkType.Write))
            {
                var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                RecognitionResult recognitionResult = resultRepository.GetRecognitionResult(archiveId, fieldName, fieldId);

                uow.Commit();
                return recognitionResult;
            }
        }

        /// <summary>
        /// Inserts a final result when none exists for its archive id, field name and field id.
        /// Otherwise it merges values from the stored row into the incoming object, changing it in
        /// place, and updates the stored row by its id.
        /// </summary>
        private static void InsertOrUpdateRecResult(RecognitionResult recognitionResult,
            IResultRepository resultRepository, bool inTrainingMode)
        {
            var finalRes = resultRepository.FieldResultFinalExists(recognitionResult.ArchiveId,
                recognitionResult.FieldName, recognitionResult.FieldId);
            if (!finalRes)
            {
                resultRepository.InsertFinalResult(recognitionResult);
            }
            else
            {
                var exisitingRes = resultRepository.GetRecognitionResult(recognitionResult.ArchiveId,
                    recognitionResult.FieldName,
                    recognitionResult.FieldId);
                // If the existence check said yes but the stored row cannot be read, the method
                // returns without writing anything.
                if (exisitingRes == null)
                {
                    return;
                }
                // Completion text and value always come from the stored row, so completions saved
                // earlier survive a new recognition write. FreeformValue is taken from the stored
                // row only when the incoming one is blank.
                recognitionResult.CompletionInternalValue =
                    exisitingRes.CompletionInternalValue;
                recognitionResult.CompletionText = exisitingRes.CompletionText;
                if (String.IsNullOrWhiteSpace(recognitionResult.FreeformValue))
                {
                    recognitionResult.FreeformValue = exisitingRes.FreeformValue;
                }

                // The extra merge below runs only in training mode, and only when the stored row
                // has a value whose source is script or custom code.
                if (exisitingRes.HasValue && inTrainingMode &&
                    exisitingRes.RecognitionSource.IsScriptOrCustomCode())
                {
                    // b is true for any incoming source except None, Mother, Excel, Internet, Stp
                    // and LearningToolDoctype.
                    var b = recognitionResult.RecognitionSource != RecognitionSource.None &&
                            recognitionResult.RecognitionSource != RecognitionSource.Mother &&
                            recognitionResult.RecognitionSource != RecognitionSource.Excel &&
                            recognitionResult.RecognitionSource != RecognitionSource.Internet &&
                            recognitionResult.RecognitionSource != RecognitionSource.Stp &&
                            !(recognitionResult.RecognitionSource == RecognitionSource.LearningToolDoctype);
                    // The non-short-circuit & evaluates both operands, which are plain bools. The
                    // merge needs a non-empty FreeformValue and b together.
                    if (!String.IsNullOrEmpty(recognitionResult.FreeformValue) & b)
                    {
                        // Only a result lacking InternalValue or Text is filled from the stored
                        // row. Example: an incoming LearningTool result with FreeformValue set but
                        // blank Text takes the stored Text and, if its own is null, the stored
                        // InternalValue.
                        if (recognitionResult.InternalValue == null || string.IsNullOrWhiteSpace(recognitionResult.Text))
                        {
                            if (string.IsNullOrWhiteSpace(recognitionResult.Text) &&
                                !string.IsNullOrWhiteSpace(exisitingRes.Text))
                            {
                                recognitionResult.Text = exisitingRes.Text;
                            }

                            if (recognitionResult.InternalValue == null && exisitingRes.InternalValue != null)
                            {
                                recognitionResult.InternalValue = exisitingRes.InternalValue;
                            }


                            // The source is then copied from the stored row, except that a stored
                            // Missing or unset (-1) source becomes Script.
                            if (exisitingRes.RecognitionSource == RecognitionSource.Missing || (int)exisitingRes.RecognitionSource == -1)
                            {
                                recognitionResult.RecognitionSource = RecognitionSource.Script;
                            }
                            else
                            {
                                recognitionResult.RecognitionSource = exisitingRes.RecognitionSource;
                            }

                            // A None source with LearningFieldId 0, or a LearningTool source with
                            // FieldTableCloudId 0, is also turned into Script. Example: a stored
                            // LearningTool source combined with FieldTableCloudId 0 ends as
                            // Script.
                            if (recognitionResult.RecognitionSource == RecognitionSource.None &&
                                recognitionResult.LearningFieldId == 0)
                            {
                                recognitionResult.RecognitionSource = RecognitionSource.Script;
                            }
                            else
                            {
                                if (recognitionResult.RecognitionSource == RecognitionSource.LearningTool &&
                                    recognitionResult.FieldTableCloudId == 0)
                                {
                                    recognitionResult.RecognitionSource = RecognitionSource.Script;
                                }
                            }

                            // RecognizedFromDatabase also follows the stored row inside this merge
                            // branch.
                            recognitionResult.RecognizedFromDatabase = exisitingRes.RecognizedFromDatabase;
                        }
                    }
                }
                // Every path that reaches here updates the stored row's id, whether or not the
                // training-mode merge ran.
                recognitionResult.Id = exisitingRes.Id;
                resultRepository.UpdateFinalResult(recognitionResult);
            }
        }

        /// <summary>
        /// Deletes all field results of one archive; null or empty ids are rejected before opening
        /// the unit of work.
        /// </summary>
        public void DeleteFieldResults(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException("archiveId");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.DeleteFieldResults(archiveId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Deletes all page results of one archive; null or empty ids are rejected first.
        /// </summary>
        public void DeletePageResults(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException("archiveId");
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.DeletePageResults(archiveId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Deletes page results belonging to one fingerprint id; ids of zero or below are rejected
        /// first.
        /// </summary>
        public void DeletePageResultsForVariant(int fingerprintId)
        {
            if (fingerprintId <= 0)
                throw new ArgumentNullException("fingerprintId");
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.DeletePageResultsForVariant(fingerprintId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Deletes all final results of one archive in one committed call; null or empty ids are
        /// rejected first.
        /// </summary>
        public void DeleteFinalResults(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException("archiveId");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.DeleteFinalResults(archiveId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Only results not yet stored may be inserted: a positive Id is refused, while zero or
        /// below counts as new.
        /// </summary>
        public void InsertRecognitionFieldResult(RecognitionResult result)
        {
            if (result == null)
                throw new ArgumentNullException("result");
            if (result.Id > 0)
                throw new InvalidOperationException("result already exists in database");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.InsertFieldResult(result);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Same rule as for field results: a page with a positive Id is refused before any database
        /// work.
        /// </summary>
        public void InsertRecognitionPageResult(RecognitionPage result)
        {
            if (result == null)
                throw new ArgumentNullException("result");
            if (result.Id > 0)
                throw new InvalidOperationException("result already exists in database");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.InsertPageResult(result);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Returns the field results of one archive; null or empty ids are rejected first.
        /// </summary>
        public List<RecognitionResult> GetRecognitionFieldResults(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException("archiveId");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var results = resultRepository.GetRecognitionFieldResults(archiveId);
                    uow.Commit();
                    return results;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Returns the completion value kept in the final results for one archive and field; both
        /// arguments are validated first.
        /// </summary>
        public CompletionValue GetCompletionValueFromFinalResults(string archiveId, int fieldId)
        {
            if (string.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException("archiveId");
            if (fieldId <= 0)
                throw new ArgumentNullException("fieldId");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var completionValue = resultRepository.GetCompletionValueFinal(archiveId, fieldId);
                    uow.Commit();
                    return completionValue;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Returns the completion values of all final results of one archive.
        /// </summary>
        public List<CompletionValue> GetCompletionValuesFromFinalResults(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException("archiveId");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var completionValue = resultRepository.GetCompletionValuesFromFinalResults(archiveId);
                    uow.Commit();
                    return completionValue;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Makes the same repository call with the same checks as
        /// GetCompletionValueFromFinalResults, so both read through GetCompletionValueFinal.
        /// </summary>
        public CompletionValue GetCompletionValue(string archiveId, int fieldId)
        {
            if (string.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException("archiveId");
            if (fieldId <= 0)
                throw new ArgumentNullException("fieldId");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var completionValue = resultRepository.GetCompletionValueFinal(archiveId, fieldId);
                    uow.Commit();
                    return completionValue;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Page numbers start at 1 here; zero or below is rejected along with a null or empty
        /// archive id.
        /// </summary>
        public RecognitionPage GetPageResult(string archiveId, int page)
        {
            if (string.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException("archiveId");
            if (page <= 0)
                throw new ArgumentNullException("page");
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var pageResult = resultRepository.GetPageResult(archiveId, page);
                    uow.Commit();
                    return pageResult;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// No argument check: archiveId goes to the repository as given.
        /// </summary>
        public void ResetDmsFingerprintIds(string archiveId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.ResetDmsFingerprintIds(archiveId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// The defaults, an empty fieldName and fieldId -1, are passed on to the repository
        /// unchanged; how they narrow the date range query is decided there.
        /// </summary>
        public List<RecognitionResult> GetFinalResults(DateTime from, DateTime to, string fieldName = "", int fieldId = -1)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var results = resultRepository.GetFinalResults(@from, to, fieldName, fieldId);
                    uow.Commit();
                    return results;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Updates one page result; fromLearningTool is passed through to the repository, as
        /// InsertStatisticTableData also does.
        /// </summary>
        public void UpdatePageResult(RecognitionPage pageResult, bool fromLearningTool)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.UpdatePageResult(pageResult, fromLearningTool);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Returns from inside the using block without calling Commit, unlike most readers here;
        /// the unit of work is still disposed on the way out.
        /// </summary>
        public DateTime GetMinRecognitionDateForPageResults(string archiveId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    return resultRepository.GetMinRecognitionDateForPageResults(archiveId);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Reports whether any page result exists for the archive.
        /// </summary>
        public bool PageResultsExist(string archiveId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var exist = resultRepository.PageResultsExist(archiveId);
                    uow.Commit();
                    return exist;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Hands the archive id to the repository check of the same name and returns its answer.
        /// </summary>
        public bool IsIFingerprintResultsForPageFilled(string archiveId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var exist = resultRepository.IsIFingerprintResultsForPageFilled(archiveId);
                    uow.Commit();
                    return exist;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Saves one learning-tool doctype record in its own unit of work; SetDoctype and
        /// ResetDoctype reach the database through this method.
        /// </summary>
        public void InsertOrUpdateLearningToolDoctype(LearningToolDoctype learningToolDoctype)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.InsertOrUpdateLearningToolDoctype(learningToolDoctype);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Returns the stored doctype record for an archive as the repository gives it.
        /// </summary>
        public LearningToolDoctype GetLearningToolDoctype(string archiveId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var learningTooldoctype = resultRepository.GetLearningToolDoctype(archiveId);
                    uow.Commit();
                    return learningTooldoctype;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Returns the archive ids the repository selects for the given start date and document
        /// status.
        /// </summary>
        public List<string> GetArchiveIdsLastChangeOlderThen(DateTime startDate, int documentStatus)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var archiveIds = resultRepository.GetArchiveIdsLastChangeOlderThen(startDate, documentStatus);
                    uow.Commit();
                    return archiveIds;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Only null is rejected here; an empty archive id is passed on.
        /// </summary>
        public void DeleteLearningToolDoctype(string archiveId)
        {
            if (archiveId == null)
                throw new ArgumentNullException("archiveId");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.DeleteLearningToolDoctype(archiveId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Looks up an archive id from a field name and recognized value through the repository.
        /// </summary>
        public string GetArchiveIdByRecFieldValue(string fieldName, string value)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var archiveId = resultRepository.GetArchiveIdByRecFieldValue(fieldName, value);
                    uow.Commit();
                    return archiveId;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Overload without field filters; it calls the two-argument repository overload instead of
        /// passing default filter values.
        /// </summary>
        public List<RecognitionResult> GetFinalResults(DateTime from, DateTime to)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var results = resultRepository.GetFinalResults(from, to);
                    uow.Commit();
                    return results;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }

        }

        /// <summary>
        /// RefreshByScriptResults passes an archive id to this same repository overload directly.
        /// </summary>
        public List<RecognitionResult> GetFinalResults(string messageId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var results = resultRepository.GetFinalResults(messageId);
                    uow.Commit();
                    return results;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Nothing is returned: the caller's list is handed to the repository, so any effect lands
        /// on those objects or on the database.
        /// </summary>
        public void LoadAdditionalFieldResults(List<RecognitionResult> results)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.LoadAdditionalFieldResults(results);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// This and GetRecognitionFieldResults take the same field id but call different repository
        /// methods.
        /// </summary>
        public List<RecognitionResult> GetRecognitionResults(int fieldId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var recognitionFieldResults = resultRepository.GetRecognitionResults(fieldId);
                    uow.Commit();
                    return recognitionFieldResults;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        public List<RecognitionResult> GetRecognitionFieldResults(int fieldId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var recognitionFieldResults = resultRepository.GetRecognitionFieldResults(fieldId);
                    uow.Commit();
                    return recognitionFieldResults;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Counts the results of one field through the repository; CountFinalResults below counts
        /// through the final result method.
        /// </summary>
        public int CountResults(int fieldId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var recognitionFieldResultsCount = resultRepository.CountResults(fieldId);
                    uow.Commit();
                    return recognitionFieldResultsCount;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        public int CountFinalResults(int fieldId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var recognitionFinalResults = resultRepository.CountFinalResults(fieldId);
                    uow.Commit();
                    return recognitionFinalResults;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Updates one field result row, addressed by the Id carried on the object.
        /// </summary>
        public void UpdateFieldResultById(RecognitionResult recognitionFieldResult)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.UpdateFieldResultById(recognitionFieldResult);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Updates one final result row by the Id on the object.
        /// </summary>
        public void UpdateFinalResultById(RecognitionResult recognitionResult)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.UpdateFinalResultById(recognitionResult);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        public List<RecognitionResult> GetFinalResults(int fieldId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var recognitionFinalResults = resultRepository.GetFinalResults(fieldId);
                    uow.Commit();
                    return recognitionFinalResults;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Passes the new sender number for the archive to the repository in one committed call.
        /// </summary>
        public void UpdateSenderNumber(string archiveId, string newNumber)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.UpdateSenderNumber(archiveId, newNumber);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Insert or update of a sender freeform proposal is decided by the repository in one
        /// committed call.
        /// </summary>
        public void InsertOrUpdate(SenderFreeformProposal proposal)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.InsertOrUpdate(proposal);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Like GetMinRecognitionDateForPageResults, this returns inside the using block without
        /// calling Commit.
        /// </summary>
        public SenderFreeformProposal GetById(string archiveId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    return resultRepository.GetById(archiveId);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Direct insert with no existence check; InsertOrUpdateRecResult is the path that first
        /// checks for an existing row.
        /// </summary>
        public void InsertFinalResult(RecognitionResult finalResult)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.InsertFinalResult(finalResult);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Updates a final result as given, without the merge that InsertOrUpdateRecResult applies.
        /// </summary>
        public void UpdateFinalResult(RecognitionResult finalResult)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.UpdateFinalResult(finalResult);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Clears field results for training on one archive; archiveId is not validated.
        /// </summary>
        public void DeleteFieldResultsForTraining(string archiveId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IResultRepository>(uow);
                    repo.DeleteFieldResultsForTraining(archiveId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Clears results for training on one archive in one committed call.
        /// </summary>
        public void DeleteResultsForTraining(string archiveId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IResultRepository>(uow);
                    repo.DeleteResultsForTraining(archiveId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Reads the doctype record in its own unit of work and commits before checking it. When
        /// none exists, it returns a new, unsaved record with only ArchiveId set, which the caller
        /// must save.
        /// </summary>
        private LearningToolDoctype GetOrCreateLearningToolDoctype(string archiveId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    var learningToolDoctype = resultRepository.GetLearningToolDoctype(archiveId);
                    uow.Commit();
                    if (learningToolDoctype == null)
                    {
                        learningToolDoctype = new LearningToolDoctype();
                        learningToolDoctype.ArchiveId = archiveId;
                    }
                    return learningToolDoctype;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// The record is read, changed in memory and written back by two separate units of work.
        /// TryToSetDoctypeId receives the id and the user flag, and the record is saved afterwards
        /// in any case.
        /// </summary>
        public void SetDoctype(string archiveId, int doctypeId, bool selectedByUser)
        {
            LearningToolDoctype learningToolDoctype = GetOrCreateLearningToolDoctype(archiveId);
            learningToolDoctype.TryToSetDoctypeId(doctypeId, selectedByUser);
            InsertOrUpdateLearningToolDoctype(learningToolDoctype);
        }

        /// <summary>
        /// DoctypeId -1 with SelectedByUser false is the reset state written here, on an existing
        /// record or a newly created one.
        /// </summary>
        public void ResetDoctype(string archiveId)
        {
            LearningToolDoctype learningToolDoctype = GetOrCreateLearningToolDoctype(archiveId);
            learningToolDoctype.DoctypeId = -1;
            learningToolDoctype.SelectedByUser = false;
            InsertOrUpdateLearningToolDoctype(learningToolDoctype);
        }

        /// <summary>
        /// Passes the client id for the archive to the repository in one committed call.
        /// </summary>
        public void UpdateClientNumber(string archiveId, int clientId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var resultRepository = RepositoryFactory.Get<IResultRepository>(uow);
                    resultRepository.UpdateClientNumber(archiveId, clientId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Copies stored script results into the in-memory document. It loads the final results of
        /// the document's archive and keeps those with a value and source Script. Each one is added
        /// unless the document already has a non-empty result under the same field name. There is
        /// no try/catch, so errors propagate unlogged.
        /// </summary>
        public void RefreshByScriptResults(RecognitionDocument currentDocument)
        {
            using (var uow = CreateUnitOfWork())
            {
                var repo = RepositoryFactory.Get<IResultRepository>(uow);
                var allRemoteResults = repo.GetFinalResults(currentDocument.ArchiveId);
                var results = allRemoteResults.Where(
                    x => x.HasValue && x.RecognitionSource == RecognitionSource.Script).ToList();

                // The field service is resolved from the global kernel, not from this unit of
                // work.
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                foreach (var loadedResult in results)
                {
                    Field fld;
                    // A field is looked up by id when that id is positive, otherwise by name;
                    // results with neither are skipped.
                    if (loadedResult.FieldId > 0)
                    {
                        fld = fieldService.GetField(loadedResult.FieldId);
                    }
                    else if (!string.IsNullOrWhiteSpace(loadedResult.FieldName))
                    {
                        fld = fieldService.GetField(loadedResult.FieldName);
                    }
                    else
                    {
                        continue;
                    }

                    // Results of virtual fields and results whose region is Rectangle.Empty are
                    // not loaded, only logged.
                    if (fld != null && fld.IsVirtual)
                    {
                        _log.Warn($"Do not load result for {loadedResult} as virtual Field");
                    }
                    else if (loadedResult.Region == Rectangle.Empty)
                    {
                        _log.Warn($"Do not load result for {loadedResult} without Region");
                    }
                    else
                    {
                        // A non-empty result already on the document wins; the loaded one is only
                        // logged.
                        var alreadyHas = currentDocument.HasNonEmptyResult(loadedResult.FieldName);
                        if (!alreadyHas)
                        {
                            currentDocument.AddFinalResult(loadedResult);
                        }
                        else
                        {
                            // GetOrCreateFinalResult is called here to get the kept result for the
                            // log message.
                            var prevResult = currentDocument.GetOrCreateFinalResult(fld);
                            if (prevResult != null)
                            {
                                _log.Info($@"Do not load override result for {
                                            prevResult} by {loadedResult}");
                            }
                        }
                    }
                }
                // Commit closes a unit of work used only for reading; all changes go to
                // currentDocument in memory.
                uow.Commit();
            }
        }

        /// <summary>
        /// Passes one field name and recognized value for a document id to the repository in one
        /// committed call.
        /// </summary>
        public void Update(string documentId, string fieldName, string recognisedValue)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IResultRepository>(uow);
                    repo.Update(documentId, fieldName, recognisedValue);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Dictionary form of the update above: the whole field-name-to-value map is passed in one
        /// repository call.
        /// </summary>
        public void Update(string documentId, Dictionary<string, string> companyOrganisationvalreZaFieldValues)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IResultRepository>(uow);
                    repo.Update(documentId, companyOrganisationvalreZaFieldValues);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Hands the old field id and the new id and name to the repository in one committed unit
        /// of work.
        /// </summary>
        public void UpdateFieldReferenceForExistingRecognitionResult(int oldFieldId, int newFieldId,
            string newFieldName)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IResultRepository>(uow);
                    repo.UpdateFieldReferenceForExistingRecognitionResult(oldFieldId, newFieldId, newFieldName);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        #endregion Methods

        #region Logging

        /// <summary>
        /// Static logger shared by every method; the catch blocks write to it before rethrowing.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ResultService));

        #endregion Logging
    }
}

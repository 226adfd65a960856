/*
 * Imports captured field values ("completion values") for archived documents into the result store
 * through IResultService. The two bulk overloads of ImportCompletionData obtain values from an
 * IGetCompletionData implementation chosen per profile (GetCompletionValues) and keep only fields
 * active for the profile. The profile-wide overload also parses each value with IFieldFormatParser
 * and swaps doctype names for ids before writing. The single-archive overload instead queries the
 * profile's header-config table directly (GetCompletionValue) and tidies date and amount text with
 * CorrectCompVal. Each public method works in its own unit of work, commits it at the end, and
 * logs and rethrows any exception; a header-config connection is closed afterwards only if the
 * method itself opened it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Profiles;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.Services.Statistic;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Profiles;

using Ninject;

namespace valreza.Learning.Core.Services
{
    public partial class StatisticService : ServiceBase.ServiceBase,
                                            IStatisticService
    {
        /// <summary>
        /// Static, so one flag is shared by every instance; volatile so that a thread reading it
        /// sees the latest write from other threads.
        /// </summary>
        private static volatile Boolean IsInIdleMode;

        #region Implementation of IStatisticService
        /// <summary>
        /// Imports only when the repository reports that an import is needed for these ids. Values
        /// are written as delivered, with no format parsing or doctype mapping. Every document key
        /// returned is then marked completed, even one whose field dictionary ended up empty.
        /// </summary>
        [Obsolete("Im aktuellen Produkt nicht mehr relevant")]
        public void ImportCompletionData(List<String> archiveIds, Profile profile)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");
            if (archiveIds == null)
                throw new ArgumentNullException("archiveIds");
            // Set only when this method opened the connection, so the finally block closes that
            // connection and leaves a connection opened by the caller untouched.
            Boolean wasOpened = false;
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    IStatisticRepository statisticRepository = RepositoryFactory.Get<IStatisticRepository>(unitOfWork);
                    IResultService resultManager = ServiceFactory.Get<IResultService>(unitOfWork);
                    if (statisticRepository.CompletionImportNecessary(archiveIds))
                    {
                        if (profile.QsConfig != null && profile.QsConfig.HeaderConfig != null)
                        {
                            if (profile.QsConfig.HeaderConfig.Connection.Connection == null)
                            {
                                profile.QsConfig.HeaderConfig.Connection.OpenConnection();
                                wasOpened = true;
                            }


                            // Narrows the ids to those still lacking data. With none left, nothing
                            // is written, but the unit of work is still committed below.
                            List<String> archiveIdsWithCompleteData = statisticRepository.GetDocumentsNeedingCompletionData(archiveIds);
                            if (archiveIdsWithCompleteData.Count > 0)
                            {
                                Dictionary<String, Dictionary<String, CompletionV2.Common.CompletionValue>> completionValues = GetCompletionValues(archiveIdsWithCompleteData, profile);
                                foreach (KeyValuePair<String, Dictionary<String, CompletionV2.Common.CompletionValue>> pair in completionValues)
                                {
                                    var completionValuePairList = pair.Value;
                                    // The client id is looked up separately for each document
                                    // inside the same unit of work.
                                    resultManager.SetCompletionValues(pair.Key, completionValuePairList, profile.Id, GetClientIdOfDocument(unitOfWork, pair.Key));
                                }

                                resultManager.SetCompleted(completionValues.Keys.ToList());
                            }
                        }
                    }
                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                // The bare throw keeps the original stack trace; the finally block still closes a
                // connection opened here.
                _log.Error(ex);
                throw;
            }
            finally
            {
                if (wasOpened)
                    profile.QsConfig.HeaderConfig.Connection.Close();
            }
        }

        /// <summary>
        /// Runs when importAllArchiveIds is true or the repository reports pending data. Progress
        /// is reported through EventManager. The returned result collects parse error messages and
        /// the archive ids that had them, and those ids are left out of SetCompleted. Their values
        /// are still written.
        /// </summary>
        [Obsolete("Im aktuellen Produkt nicht mehr relevant")]
        public CompletionImportResult ImportCompletionData(Profile profile, Boolean importAllArchiveIds)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");
            _log.DebugFormat("ImportCompletionData for '{0}'", profile.Name);

            Boolean wasOpened = false;
            var result = new CompletionImportResult();

            try
            {
                // st times individual phases and is reset after each one. st2 times the whole run
                // and is logged at the end.
                Stopwatch st = new Stopwatch();
                Stopwatch st2 = new Stopwatch();
                st2.Start();
                st.Start();
                using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.DataImport))
                {
                    IStatisticRepository statisticRepository = RepositoryFactory.Get<IStatisticRepository>(unitOfWork);
                    // When importAllArchiveIds is true, the short-circuit skips the repository
                    // check entirely.
                    if (importAllArchiveIds || statisticRepository.CompletionImportNecessary())
                    {
                        st.Stop();
                        _log.Debug("Zeit für Import Necessary: " + st.ElapsedMilliseconds);
                        st.Reset();
                        EventManager.OnProgressStarts("Erfassungsergebnisse werden importiert", true, false);
                        if (profile.QsConfig != null && profile.QsConfig.HeaderConfig != null)
                        {
                            // Opens the connection when the wrapper exists but its inner
                            // connection is missing or not in the Open state.
                            if (profile.QsConfig.HeaderConfig.Connection != null && (profile.QsConfig.HeaderConfig.Connection.Connection == null || profile.QsConfig.HeaderConfig.Connection.Connection.State != ConnectionState.Open))
                            {
                                profile.QsConfig.HeaderConfig.Connection.OpenConnection();
                                wasOpened = true;
                            }

                            var fieldService = ServiceFactory.Get<IFieldService>(unitOfWork);
                            var doctypeService = ServiceFactory.Get<IDoctypeService>(unitOfWork);

                            // Select is deferred, so the id sequence is re-enumerated for each
                            // relation that FirstOrDefault tests on the next line.
                            var doctypeFieldIds = fieldService.GetDoctypeFields().Select(c => c.Id);
                            // The first column relation whose field is a doctype field. When it is
                            // null, the doctype-name-to-id mapping below is skipped for every
                            // document.
                            ColumnFieldRelation doctypeRelation = profile.QsConfig.HeaderConfig.ColumnFieldRelations.FirstOrDefault(c => doctypeFieldIds.Contains(c.FieldId));
                            var doctypes = GetDoctypes(doctypeService, profile);
                            // Dokumente die Erfasst wurden sammeln
                            EventManager.OnReportProgress("Dokumente die Erfasst wurden werden gesammelt", 0);
                            st.Start();
                            // GetArchiveIds uses its own short-lived unit of work, which is
                            // committed before the ids come back.
                            var archiveIds = GetArchiveIds(importAllArchiveIds);
                            st.Stop();
                            _log.DebugFormat("Zeit um Dokumente abzufragen : {0}ms", st.ElapsedMilliseconds);
                            st.Reset();

                            // Erfasste Werte holen
                            EventManager.OnReportProgress("Erfasste Werte werden aus der Statistik Tabelle abgerufen", 0);
                            st.Start();
                            // Returns an empty dictionary if the data source throws, which leads
                            // to the "no values" branch at the else below.
                            Dictionary<String, Dictionary<String, CompletionV2.Common.CompletionValue>> completionValues = GetCompletionValues(archiveIds, profile);
                            st.Stop();
                            _log.DebugFormat("Zeit um Werte abzuholen: {0}ms", st.ElapsedMilliseconds);
                            st.Reset();

                            if (completionValues.Count > 0)
                            {
                                _log.DebugFormat("{0} Dokumente mit Werten erhalten", completionValues.Count);

                                // Nach Doctypen suchen, da die Erfassung auf den Namen zugreift und konvertiert auf IDs
                                List<Field> fields = fieldService.GetFields();
                                var currentCountDocs = 0;
                                result.ArchiveIdsWithError.Clear();

                                // Nun die Werte in die DB schreiben
                                var resultService = ServiceFactory.Get<IResultService>(unitOfWork);
                                foreach (KeyValuePair<String, Dictionary<String, CompletionV2.Common.CompletionValue>> completionValuePair in completionValues)
                                {
                                    _log.DebugFormat("Starte mit ArchiveId: {0}", completionValuePair.Key);
                                    var stdok = new Stopwatch();
                                    stdok.Start();
                                    currentCountDocs++;
                                    // The division is done in Decimal to avoid integer division.
                                    // For example, document 1 of 3 gives 1/3*100 = 33.33…, which
                                    // is rounded by the Round extension and cast to 33.
                                    EventManager.OnReportProgress("Erfasste Werte werden aus der Statistik Tabelle abgerufen. Dokument: " + completionValuePair.Key, (int)((Decimal)currentCountDocs / completionValues.Count * 100).Round(0));

                                    var stFormat = new Stopwatch();
                                    stFormat.Start();
                                    // The parser is resolved from the IoC kernel once per document
                                    // and reused for all of that document's fields.
                                    IFieldFormatParser fieldParser = IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();
                                    foreach (KeyValuePair<String, CompletionV2.Common.CompletionValue> completionVPair in completionValuePair.Value)
                                    {
                                        // Matching is by exact field name. A value with no
                                        // matching field is neither parsed nor flagged as an
                                        // error.
                                        var correspondingField = fields.FirstOrDefault(c => c.Name == completionVPair.Key);
                                        if (correspondingField != null)
                                        {
                                            // Null or empty text and whitespace-only text (empty
                                            // after Trim) are skipped, so they can never produce
                                            // an error.
                                            if (!String.IsNullOrEmpty(completionVPair.Value.Text))
                                            {
                                                String fieldValue = completionVPair.Value.Text.Trim();
                                                if (!String.IsNullOrEmpty(fieldValue))
                                                {
                                                    var parseResult = fieldParser.Parse(correspondingField, fieldValue);
                                                    if (parseResult.Matched)
                                                    {
                                                        // Both the display text and the internal value are
                                                        // replaced only when the parser matched. Otherwise
                                                        // the untrimmed original text stays.
                                                        completionVPair.Value.Text = parseResult.ParsedText;
                                                        completionVPair.Value.InternalValue = parseResult.ParsedValue;
                                                    }

                                                    // A value that still has no InternalValue after
                                                    // parsing counts as failed. Its document id is
                                                    // recorded so that it is excluded from SetCompleted
                                                    // further down, yet SetCompletionValues still writes
                                                    // it.
                                                    if (completionVPair.Value.InternalValue == null)
                                                    {
                                                        String errorMessage = String.Format("Fehler beim Feld {0}. Erfasster Wert ({1}) konnte nicht übersetzt werden. Err: {2}", correspondingField.Name, fieldValue,
                                                                                            parseResult.Message);
                                                        _log.Error(errorMessage);
                                                        result.ErrorMessages.Add(errorMessage);
                                                        result.ArchiveIdsWithError.Add(completionValuePair.Key);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    stFormat.Stop();

                                    // Dokumenttyp checken und gegebenfalls mit ID austauschen
                                    var stDT = new Stopwatch();
                                    stDT.Start();
                                    // Replaces the doctype field's name text with the doctype id.
                                    // For example, text equal to a doctype named with Id 4 becomes
                                    // "4". When no name matches and the profile has exactly one
                                    // doctype, that doctype's id is used whatever the text was.
                                    // When no name matches and there are several doctypes, only an
                                    // error is logged and the name is kept.
                                    if (doctypeRelation != null)
                                    {
                                        foreach (var item in completionValuePair.Value)
                                        {
                                            if (item.Key == doctypeRelation.Fieldname)
                                            {
                                                item.Value.IsDoctypeField = true;
                                                Boolean doctypeIDOK = false;
                                                if (!String.IsNullOrEmpty(item.Value.Text))
                                                {
                                                    var doctypeToEvaluate = doctypes.FirstOrDefault(c => c.Name == item.Value.Text);
                                                    if (doctypeToEvaluate != null)
                                                    {
                                                        item.Value.Text = doctypeToEvaluate.Id.ToString();
                                                        doctypeIDOK = true;
                                                    }
                                                }

                                                if (!doctypeIDOK && doctypes.Count == 1)
                                                    item.Value.Text = doctypes[0].Id.ToString();
                                                else if (!doctypeIDOK)
                                                {
                                                    _log.ErrorFormat("Dokumenttyp konnte nicht ermittelt werden: {0}", item.Value.Text);
                                                }
                                            }
                                        }
                                    }

                                    stDT.Stop();


                                    var stOther = new Stopwatch();
                                    stOther.Start();
                                    // Dokument und dessen Ergebnis auf Erfasst setzen
                                    resultService.SetCompletionValues(completionValuePair.Key, completionValuePair.Value, profile.Id, GetClientIdOfDocument(unitOfWork, completionValuePair.Key));

                                    stOther.Stop();

                                    stdok.Stop();
                                    _log.Debug("Zeit für Dokument: " + stdok.ElapsedMilliseconds + "ms  Format: " + stFormat.ElapsedMilliseconds + "ms  DT: " + stDT.ElapsedMilliseconds + "ms  Set Values: " +
                                               stOther.ElapsedMilliseconds + "ms");
                                    stdok.Reset();
                                }

                                Stopwatch sTf = new Stopwatch();
                                // Alle Dokumente auf Erfasst setzen
                                EventManager.OnReportProgress(@"Erfasste Werte wurden importiert. Setze Dokument auf Status ""Erfasst""", 100);
                                // Only documents whose values all parsed are marked completed.
                                var completedArchiveIDs = completionValues.Keys.Where(c => !result.ArchiveIdsWithError.Contains(c)).ToList();
                                resultService.SetCompleted(completedArchiveIDs);
                                EventManager.OnProgressEnds("Erfasste Werte wurden importiert");
                                sTf.Stop();
                                _log.Debug("Set Completed : " + sTf.ElapsedMilliseconds + "ms");
                            }
                            else
                            {
                                // Reached when the source returned no documents, including the
                                // case where GetCompletionValues swallowed an exception.
                                EventManager.OnProgressEnds("Keine Erfassten Werte vorhanden");
                            }
                            st2.Stop();
                            _log.Debug("Komplette Zeit : " + st2.ElapsedMilliseconds + "ms");
                        }
                    }

                    // Commit runs even when no import was needed; in that case the result is
                    // returned unchanged.
                    unitOfWork.Commit();
                }


                return result;
            }
            catch (Exception ex)
            {
                // Ends the progress display before rethrowing, so listeners that saw a start event
                // also get an end event.
                EventManager.OnProgressEnds("Keine Erfassten Werte vorhanden");
                _log.Error(ex);
                throw;
            }
            finally
            {
                if (wasOpened)
                    profile.QsConfig.HeaderConfig.Connection.Close();
            }
        }


        /// <summary>
        /// Chooses between every document and only those still needing completion data. The query
        /// runs in a separate DataImport unit of work that is committed before returning.
        /// </summary>
        private List<String> GetArchiveIds(Boolean importAllArchiveIds)
        {
            List<String> archiveIds = null;
            using (IUnitOfWork tempUnitOfWork = CreateUnitOfWork(UnitOfWorkType.DataImport))
            {
                IStatisticRepository statisticRepository = RepositoryFactory.Get<IStatisticRepository>(tempUnitOfWork);
                if (importAllArchiveIds)
                    archiveIds = statisticRepository.GetAllDocuments();
                else
                    archiveIds = statisticRepository.GetDocumentsNeedingCompletionData();

                tempUnitOfWork.Commit();
            }

            return archiveIds;
        }

        /// <summary>
        /// Looks up each id in profile.DoctypeIds in order, one service call per id. With a single
        /// id, the single-doctype fallback in the import applies.
        /// </summary>
        private List<Doctype> GetDoctypes(IDoctypeService doctypeManager, Profile profile)
        {
            List<Doctype> doctypes = new List<Doctype>();
            foreach (Int32 doctypeId in profile.DoctypeIds)
            {
                Doctype doctype = doctypeManager.GetDoctype(doctypeId);
                doctypes.Add(doctype);
            }

            return doctypes;
        }

        /// <summary>
        /// Reads one document straight from the header-config completion table, with no format
        /// parser and no doctype mapping. The document is marked completed only when at least one
        /// value came back. A null or empty archiveId is rejected with ArgumentNullException.
        /// </summary>
        public void ImportCompletionData(String archiveId, Profile profile)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");

            if (String.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException("archiveId");


            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.DataImport))
                {
                    IStatisticRepository statisticRepository = RepositoryFactory.Get<IStatisticRepository>(unitOfWork);
                    if (statisticRepository.CompletionImportNecessary(archiveId))
                    {
                        _log.InfoFormatOrConsole("Starte Completion Import für {0}", archiveId);
                        if (profile.QsConfig != null && profile.QsConfig.HeaderConfig != null && profile.QsConfig.HeaderConfig.Connection != null)
                        {
                            // The inner try/finally closes the connection it opened even when
                            // reading or writing throws; the outer catch then logs and rethrows.
                            DBConnection conn = profile.QsConfig.HeaderConfig.Connection;
                            Boolean wasOpened = false;
                            try
                            {
                                if (conn.Connection == null || conn.Connection.State != ConnectionState.Open)
                                {
                                    conn.Open();
                                    wasOpened = true;
                                }

                                Dictionary<String, CompletionV2.Common.CompletionValue> completionValuePairList = GetCompletionValue(archiveId, profile.QsConfig.HeaderConfig);

                                // With no matching row, or with no column relations configured,
                                // nothing is written and the document stays not completed, though
                                // the unit of work is still committed.
                                if (completionValuePairList != null && completionValuePairList.Count > 0)
                                {
                                    var resultService = ServiceFactory.Get<IResultService>(unitOfWork);
                                    resultService.SetCompletionValues(archiveId, completionValuePairList, profile.Id, GetClientIdOfDocument(unitOfWork, archiveId));
                                    resultService.SetCompleted(archiveId);
                                }
                            }
                            finally
                            {
                                if (wasOpened)
                                    conn.Close();
                            }
                        }
                    }

                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                // Debug.Assert fires only in debug builds; in release the next line runs directly.
                Debug.Assert(_log != null, "Logger is null!?!?!? For ERROR: " + ex.Message);
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Each CompletionImportNecessary overload wraps one repository query in its own DataImport
        /// unit of work, commits it, and returns the repository's answer.
        /// </summary>
        public Boolean CompletionImportNecessary()
        {
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.DataImport))
                {
                    IStatisticRepository repository = RepositoryFactory.Get<IStatisticRepository>(unitOfWork);
                    Boolean result = repository.CompletionImportNecessary();
                    unitOfWork.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
            }
        }

        /// <summary>
        /// A null list throws; an empty list is passed through to the repository as is.
        /// </summary>
        public Boolean CompletionImportNecessary(List<String> archiveIds)
        {
            if (archiveIds == null)
                throw new ArgumentNullException("archiveIds");
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.DataImport))
                {
                    IStatisticRepository repository = RepositoryFactory.Get<IStatisticRepository>(unitOfWork);
                    Boolean result = repository.CompletionImportNecessary(archiveIds);
                    unitOfWork.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// An empty string is rejected the same way as null.
        /// </summary>
        public Boolean CompletionImportNecessary(String archiveId)
        {
            if (String.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException("archiveId");

            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.DataImport))
                {
                    IStatisticRepository repository = RepositoryFactory.Get<IStatisticRepository>(unitOfWork);
                    Boolean result = repository.CompletionImportNecessary(archiveId);
                    unitOfWork.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        //Also liest aus TC die erfassten Ergebnisse aus und gibt sie zurück
        private Dictionary<String, CompletionV2.Common.CompletionValue> GetCompletionValue(String archiveId, HeaderConfig headerConfig)
        {
            if (headerConfig == null)
                throw new ArgumentNullException("headerConfig");

            if (String.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException("archiveId");

            // The result is keyed by field name. A second matching row would repeat every key and
            // hit the InvalidOperationException below, so in practice at most one row per archive
            // id can be read.
            var retVal = new Dictionary<String, CompletionV2.Common.CompletionValue>();
            // Table and column names come from the header config, and the archive id is bound as
            // @archid. For example, table T, id column ID and check-out column C give "SELECT *
            // FROM T WHERE ID=@archid AND C=1;". Without a check-out column, the AND clause is
            // omitted.
            String sql = "SELECT * FROM " + headerConfig.CompletionTable + " WHERE " + headerConfig.IdColumnName + "=@archid";
            if (!String.IsNullOrEmpty(headerConfig.CheckOutColumn))
                sql = sql + " AND " + headerConfig.CheckOutColumn + "=1";

            sql += ";";
            sql = Database.AdjustSqlCommandForOracle(sql, headerConfig.Connection.Connection);
            using (IDbCommand cmd = Statics.GetCommand(sql, headerConfig.Connection))
            {
                var p = Database.GetDbParameter("archid", archiveId, headerConfig.Connection.Connection);
                cmd.Parameters.Add(p);
                using (IDataReader r = cmd.ExecuteReaderWithRetry())
                {
                    while (r.Read())
                    {
                        foreach (ColumnFieldRelation rel in headerConfig.ColumnFieldRelations)
                        {
                            // [columnName] wird für den SQL Query verlangt. Ohne eckige Klammern sagt CaptureThis, die Spalte gibt's nicht.
                            object ordinalVal = r[rel.ColumnName.Trim('[', ']')];

                            // Null and DBNull both become an empty string before the date and
                            // amount correction.
                            String text = CorrectCompVal(ordinalVal != null ? (ordinalVal != DBNull.Value ? ordinalVal.ToString() : "") : "", rel);
                            // Also reached when two relations name the same field, or when a
                            // second row arrives for the same archive id.
                            if (retVal.ContainsKey(rel.Fieldname))
                                throw new InvalidOperationException("QS Konfiguration falsch: Datenbankspalte verweist auf mehrere Felder");

                            // Text and InternalValue both receive the corrected raw text; no
                            // format parsing happens on this path.
                            var resTemp = new CompletionV2.Common.CompletionValue {Text = text, InternalValue = text, IsDoctypeField = false,FieldName = rel.Fieldname};
                            
                            retVal.Add(resTemp.FieldName, resTemp);
                        }
                        // The supplier column is used without bracket trimming and stored under
                        // the fixed key "SupplierRefId". Dictionary.Add throws if a relation
                        // already used that field name.
                        if (headerConfig.SupplierColumn != null)
                        {
                            object ordinalVal = r[headerConfig.SupplierColumn];
                            String text = ordinalVal != null ? (ordinalVal != DBNull.Value ? ordinalVal.ToString() : "") : "";
                            var resTemp = new CompletionV2.Common.CompletionValue {Text = text, InternalValue = text, IsDoctypeField = false,FieldName = "SupplierRefId"};
                            retVal.Add(resTemp.FieldName, resTemp);
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// The filenames are the archive ids. The result maps archive id to a dictionary of field
        /// name to value, holding only fields active for the profile. Only Text and FieldName are
        /// set on each value; parsing is left to the caller.
        /// </summary>
        private Dictionary<String, Dictionary<String, CompletionV2.Common.CompletionValue>> GetCompletionValues(IEnumerable<String> filenames, Profile profile)
        {
            if (filenames == null)
                throw new ArgumentNullException("filenames");

            if (profile == null)
                throw new ArgumentNullException("profile");

            // Uses the profile's configured implementation, or the standard statistic import when
            // none is named.
            var theLogic = CreateIGetCompletionDataLogic(profile);
            var result = new Dictionary<String, Dictionary<String, CompletionV2.Common.CompletionValue>>();
            var relevantFields = GetActiveFieldNamesForProfile(profile);
            // Duplicates are removed before the data source is queried. For example, ["A","A","B"]
            // becomes two files.
            List<String> filenameList = filenames.Distinct().ToList();
            _log.DebugFormat("GetCompletionValues for {0} Files", filenameList.Count);
            var dictTemp = new Dictionary<String, Dictionary<String, String>>();
            Boolean hadError = false;
            try
            {
                // The source returns a dictionary of archive id to a dictionary of field name to
                // raw text.
                dictTemp = theLogic.GetData(filenameList, profile);
            }
            catch (Exception)
            {
                _log.Fatal("GetData of CompletionValues threw exception!");
                hadError = true;
            }

            // Wenn ein fehler auftritt (siehe atr. 7169) dann keine Werte zurückgeben.
            if (!hadError)
            {
                // wir bekommen ein Dictionary <ArchivId, <Fieldname, Ergebnis>>
                foreach (KeyValuePair<String, Dictionary<String, String>> first in dictTemp)
                {
                    String key = first.Key;
                    // Every returned archive id gets an entry, even when none of its fields
                    // survive the filter below.
                    result.Add(key, new Dictionary<String, CompletionV2.Common.CompletionValue>());
                    foreach (KeyValuePair<String, String> second in first.Value)
                    {
                        // nur Felder zulassen, die nicht QS only sind
                        if (relevantFields.Contains(second.Key))
                        {
                            var textVal = second.Value;
                            var resTemp = new CompletionV2.Common.CompletionValue {Text = textVal,FieldName = second.Key};
                            
                            result[key].Add(resTemp.FieldName,resTemp
                                );
                            _log.DebugFormat("Feld {0} mit Wert {1} erhalten! ({2})", second.Key, textVal, key);
                        }
                        else
                        {
                            _log.WarnFormat("Feld nicht auf Profil enthalten: {0}", second.Key);
                        }
                    }
                }
            }

            var thePositionLogic = theLogic as IGetCompletionDataV2;
            if (thePositionLogic != null)
            {
                Dictionary<String, Dictionary<Int32, Dictionary<String, String>>> dictTemp2 = thePositionLogic.GetPositionData(filenameList, profile);

                // wir bekommen ein Dictionary <ArchivId, <FieldId, <Name,Wert>  >>
                foreach (KeyValuePair<String, Dictionary<Int32, Dictionary<String, String>>> first in dictTemp2)
                {
                    String key = first.Key;
                }
            }


            return result;
        }

        /// <summary>
        /// A field is imported when none of its doctype settings has a DisplayFormat, or when the
        /// first DisplayFormat found has a FormatProvider. For example, a field whose first format
        /// has no provider is skipped with a warning.
        /// </summary>
        private List<String> GetActiveFieldNamesForProfile(Profile profile)
        {
            // This profile service is obtained without a unit of work argument, unlike the
            // services in the import methods.
            IProfileService profileService = ServiceFactory.Get<IProfileService>();
            List<Field> relevantFields = profileService.GetRelevantFieldsForProfile(profile);
            var resultFields = new List<String>();
            var fieldBehaviourService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            foreach (Field field in relevantFields)
            {
                DoctypeDisplaySettingContainer fieldBehaviour = fieldBehaviourService.GetSettingContainer(field.Id);
                List<Format> formats = fieldBehaviour.DoctypeSettings.Where(v => v.DisplayFormat != null).Select(v => v.DisplayFormat).ToList();
                if (formats.Count == 0 || formats[0].FormatProvider != null)
                    resultFields.Add(field.Name);
                else
                    _log.WarnFormat("Feld '{0}' wird nicht importiert, da es nicht für die Erfassung markiert ist.", field.Name);
            }

            return resultFields;
        }

        /// <summary>
        /// A non-empty GetCompletionDataTypeName is resolved to an IGetCompletionData instance
        /// through IAssemblyService. Otherwise StandardStatisticImport is built with a field
        /// service.
        /// </summary>
        private IGetCompletionData CreateIGetCompletionDataLogic(Profile profile)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");

            IGetCompletionData retVal;
            if (!String.IsNullOrEmpty(profile.GetCompletionDataTypeName))
            {
                IAssemblyService assemblyService = ServiceFactory.Get<IAssemblyService>();
                retVal = assemblyService.GetInterfaceObject<IGetCompletionData>(profile.GetCompletionDataTypeName);
            }
            else
                retVal = new StandardStatisticImport(ServiceFactory.Get<IFieldService>());

            return retVal;
        }


        /// <summary>
        /// The field is resolved by FieldId when that is positive, and falls back to Fieldname if
        /// the id gave nothing. A new field service is fetched on every call, once per column per
        /// row. When no field is found, the text is returned unchanged.
        /// </summary>
        private String CorrectCompVal(String compVal, ColumnFieldRelation rel)
        {
            if (compVal != null)
            {
                Field typ = null;
                IFieldService fservice = ServiceFactory.Get<IFieldService>();
                if (rel.FieldId > 0)
                {
                    typ = fservice.GetField(rel.FieldId);
                }

                if (typ == null && !String.IsNullOrWhiteSpace(rel.Fieldname))
                {
                    typ = fservice.GetField(rel.Fieldname);
                }

                if (typ != null)
                {
                    // For date fields, the placeholder date string shown here is removed and a
                    // trailing " 00:00:00" is dropped, so a midnight timestamp keeps only its date
                    // part.
                    if (typ.IsDateType())
                    {
                        compVal = compVal.Replace("01.01.1900", "");
                        compVal = compVal.Replace(" 00:00:00", "");
                    }
                    if (typ.IsAmountType())
                    {
                        // The pattern may match anywhere in the text, but the last two characters
                        // are always the ones removed. For example, "12,5000" becomes "12,50" and
                        // "1,2300" becomes "1,23".
                        if (System.Text.RegularExpressions.Regex.IsMatch(compVal, @"\,\d{2}00"))
                        {
                            compVal = compVal.Substring(0, compVal.Length - 2);
                        }
                    }
                }
            }

            return compVal;
        }

        #endregion
    }
}
